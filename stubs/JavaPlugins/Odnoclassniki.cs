// Stand-in for the Java plugin com.torvazo.plugins.Odnoclassniki (Odnoklassniki sign-in and friends): the account cannot sign in, so every request fails.
using UnityEngine;

namespace com.torvazo.plugins
{
	public class Odnoclassniki
	{
		int result;
		
		public int getResult(){ return result; }
		
		public void checkConnection(){ fail( "checkConnection" ); }
		
		public void sendGetFriendsRequest( int count ){ fail( "sendGetFriendsRequest" ); }
		
		public string unloadFriendsInfo(){ return string.Empty; }
		
		public void inviteFriends( string ids, string text ){ fail( "inviteFriends" ); }
		
		public bool isEndOfFriendsList(){ return true; }
		
		public void release(){}
		
		void fail( string request )
		{
			result = (int)E_RESULT.FAIL;
			Debug.Log( "Odnoclassniki: " + request + " -> FAIL (not signed in)" );
		}
	}
}
