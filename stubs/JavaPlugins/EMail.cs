// Stand-in for the Java plugin com.torvazo.plugins.EMail (the device's mail client): the message goes as a text file to <save>/outbox.
using System.IO;
using UnityEngine;

namespace com.torvazo.plugins
{
	public static class EMail
	{
		// true when the mail client took the message
		public static bool sendImage( string title, string theme, string text, string fileName, string fileMark )
		{
			string outbox = Path.Combine( Application.persistentDataPath, "outbox" );
			try
			{
				Directory.CreateDirectory( outbox );
				string path = Path.Combine( outbox, "mail" + ( Directory.GetFiles( outbox ).Length + 1 ) + ".txt" );
				File.WriteAllText( path, "To: " + title + "\nSubject: " + theme + "\nAttachment: " + fileMark + " (" + fileName + ")\n\n" + text + "\n" );
				Debug.Log( "EMail: message '" + theme + "' written to " + path );
				return true;
			}
			catch ( IOException e )
			{
				Debug.Log( "EMail: can't write to " + outbox + ": " + e.Message );
				return false;
			}
		}
	}
}
