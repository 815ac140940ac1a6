// Stand-in for UnityEngine.SystemInfo (Unity 4 API): a Linux machine with an identifier stable per machine.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		static string id;

		/// <summary>
		/// Always "Linux" here, unlike Unity, which also gives the version.
		/// </summary>
		public static string operatingSystem { get { return "Linux"; } }

		public static string deviceUniqueIdentifier
		{
			get
			{
				if ( id == null )
				{
					string seed = File.Exists( "/etc/machine-id" ) ? File.ReadAllText( "/etc/machine-id" ).Trim() : Environment.MachineName;
					id = Convert.ToHexString( SHA1.HashData( Encoding.UTF8.GetBytes( seed ) ) ).ToLowerInvariant();
				}
				return id;
			}
		}
	}
}
