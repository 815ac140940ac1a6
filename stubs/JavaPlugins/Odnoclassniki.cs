// Stand-in for the Java plugin com.torvazo.plugins.Odnoclassniki (Odnoklassniki sign-in and friends): the account cannot sign in, so every request fails (only a test's own answerForTest signs it in).
using UnityEngine;

namespace com.torvazo.plugins
{
	public class Odnoclassniki
	{
		static string friends;
		static E_RESULT inviteAnswer;
		
		// for tests only (nothing in the game calls it): the account signs in and has these friends (the plugin's list), the invite
		// dialog ends with that answer; null signs it out again
		public static void answerForTest( string friendsList, E_RESULT invite ){ friends = friendsList; inviteAnswer = invite; }
		
		int result;
		
		public int getResult(){ return result; }
		
		public void checkConnection(){ answer( "checkConnection", E_RESULT.SUCCESS ); }
		
		public void sendGetFriendsRequest( int count ){ answer( "sendGetFriendsRequest", E_RESULT.SUCCESS ); }
		
		public string unloadFriendsInfo(){ return friends ?? string.Empty; }
		
		public void inviteFriends( string ids, string text ){ answer( "inviteFriends " + ids, inviteAnswer ); }
		
		public bool isEndOfFriendsList(){ return true; }
		
		public void release(){}
		
		void answer( string request, E_RESULT res )
		{
			result = (int)( friends == null ? E_RESULT.FAIL : res );
			Debug.Log( "Odnoclassniki: " + request + " -> " + ( friends == null ? "FAIL (not signed in)" : res.ToString() ) );
		}
	}
}
