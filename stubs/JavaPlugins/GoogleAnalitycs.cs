// Stand-in for the Java plugin com.torvazo.plugins.GoogleAnalitycs (Google Analytics): every event and custom dimension is kept in a log and printed.
using System.Collections.Generic;
using UnityEngine;

namespace com.torvazo.plugins
{
	public class GoogleAnalitycs
	{
		// what was sent, oldest first: "event <category> <action> <label> <value>", "dimension <index> <value>"
		public static List<string> log = new List<string>();
		
		public void trackEvent( string category, string action, string label, int value ){ add( "event " + category + " " + action + " " + label + " " + value ); }
		
		public void setCustomDimension( int index, string value ){ add( "dimension " + index + " " + value ); }
		
		static void add( string line )
		{
			log.Add( line );
			Debug.Log( "GoogleAnalitycs: " + line );
		}
	}
}
