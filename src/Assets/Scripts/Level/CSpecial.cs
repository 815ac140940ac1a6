using System.IO;
using UnityEngine;

// one-off flags of the player (rate-me, facebook, reset); saved in settings.dat after CTutors
public class CSpecial
{
	public bool progressReseted;
	public int ratemeShows;			// -1: never ask again
	public int ratemeWins;
	public bool facebookShareByBoss;
	public bool facebookShareByAllStars;
	public string facebookAccessToken;
	public string facebookTimeInterval;
	
	public CSpecial(){}
	
	// nothing here runs by time
	public void process(){}
	public void restart(){}
	
	public void save( BinaryWriter bin )
	{
		try
		{
			bin.Write( progressReseted );
			bin.Write( ratemeShows );
			bin.Write( ratemeWins );
			bin.Write( facebookShareByBoss );
			bin.Write( facebookShareByAllStars );
			bin.Write( facebookAccessToken ?? string.Empty );
			bin.Write( facebookTimeInterval ?? string.Empty );
		}
		catch
		{
			Fwk.error( "Can't save Special to file" );
		}
	}
	
	// never throws: CGame.load would drop the whole settings file
	public void load( BinaryReader bin, int version )
	{
		try
		{
			progressReseted = bin.ReadBoolean();
			ratemeShows = bin.ReadInt32();
			ratemeWins = bin.ReadInt32();
			facebookShareByBoss = bin.ReadBoolean();
			facebookShareByAllStars = bin.ReadBoolean();
			facebookAccessToken = bin.ReadString();
			facebookTimeInterval = bin.ReadString();
		}
		catch
		{
			Fwk.error( "Can't load Special from file" );
		}
	}
}
