// Stand-in for the Java plugin com.torvazo.plugins.Facebook (Facebook sign-in and posting): the account cannot sign in, so every request fails.
using UnityEngine;

namespace com.torvazo.plugins
{
	public class Facebook
	{
		int result;
		
		public int getResult(){ return result; }
		
		public void authorize( string accessToken, string timeInterval ){ fail( "authorize" ); }
		
		public void upload( string imageLink, string message, string linkName, string link ){ fail( "upload " + link ); }
		
		public string getAccessToken(){ return string.Empty; }
		
		public string getTimeInterval(){ return string.Empty; }
		
		void fail( string request )
		{
			result = (int)E_RESULT.FAIL;
			Debug.Log( "Facebook: " + request + " -> FAIL (not signed in)" );
		}
	}
}
