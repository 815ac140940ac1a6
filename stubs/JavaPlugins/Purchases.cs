// Stand-in for the Java billing plugin com.torvazo.plugins.Purchases (the app store): this account has bought nothing, so a purchase ends unpaid.
using System.Collections.Generic;
using UnityEngine;

namespace com.torvazo.plugins
{
	public class Purchases
	{
		static bool paid;
		
		// for tests only (nothing in the game calls it): the store takes the payment of every buy after this
		public static void answerPaidForTest( bool answer ){ paid = answer; }
		
		int result;
		List<string> bought = new List<string>();
		Queue<string> restored = new Queue<string>();
		
		// the answer of the last request, as E_RESULT
		public int getResult(){ return result; }
		
		public void checkSupported(){ answer( "checkSupported", E_RESULT.SUCCESS ); }
		
		// the store lists no products, so the game keeps its default buttons
		public void checkPurchases(){ answer( "checkPurchases", E_RESULT.SUCCESS ); }
		public string robPurchases(){ return string.Empty; }
		
		public bool isNeedPopup(){ return false; }
		
		public void buy( string id )
		{
			if ( paid )
				bought.Add( id );
			answer( "buy " + id, paid ? E_RESULT.SUCCESS : E_RESULT.FAIL );
		}
		
		public void restore()
		{
			restored = new Queue<string>( bought );
			answer( "restore (" + bought.Count + " found)", E_RESULT.SUCCESS );
		}
		
		public string robRestored(){ return restored.Count > 0 ? restored.Dequeue() : string.Empty; }
		
		void answer( string request, E_RESULT res )
		{
			result = (int)res;
			Debug.Log( "Purchases: " + request + " -> " + res );
		}
	}
}
