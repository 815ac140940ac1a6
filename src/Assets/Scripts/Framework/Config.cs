using UnityEngine;
using System.IO;

public static class Config
{
	// the framework's own parameters of the build
	public struct SParams
	{
		public E_PLATFORM platform;		// target platform, UNKNOWN = the running one
		public E_PLUGINS plugins;
		public bool debug;
		public E_PURCHASES purchasesType;
	}
	
	static SParams parameters;
	static IUserConfig userConfig;
	static bool fastCpu = true;
	
	// config.dat (BinaryWriter, little-endian): Int32 platform (E_PLATFORM), Int32 plugins (E_PLUGINS),
	// Boolean debug, Int32 purchasesType (E_PURCHASES), then the user config as its saveToStream writes it
	// (CUserConfig: Int64 buildDate ticks, Boolean editorEnabled, Int32 n + n strings languages,
	// Int32 n + n purchases {string id, Single dollars, Int32 specs, string currency, string popup}, 17 strings)
	public static void load( Stream stream, System.Type userConfigType )
	{
		BinaryReader reader = new BinaryReader( stream );
		SParams p;
		p.platform = (E_PLATFORM)reader.ReadInt32();
		p.plugins = (E_PLUGINS)reader.ReadInt32();
		p.debug = reader.ReadBoolean();
		p.purchasesType = (E_PURCHASES)reader.ReadInt32();
		IUserConfig config = (IUserConfig)System.Activator.CreateInstance( userConfigType );
		config.loadFromStream( reader );
		parameters = p;
		userConfig = config;
	}
	
	public static CUserConfig getUserConfig(){ return userConfig as CUserConfig; }
	public static SParams getParams(){ return parameters; }
	
	public static E_PLATFORM getPlatform()
	{
		return parameters.platform != E_PLATFORM.UNKNOWN ? parameters.platform : Platform.getCurrent();
	}
	
	public static bool isDebugEnabled(){ return parameters.debug; }
	
	public static void setFastCpu( bool fast ){ fastCpu = fast; }
}
