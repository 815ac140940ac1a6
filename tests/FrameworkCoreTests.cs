using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// The core framework's rules: Ini, Crypt, the user config, the console, Pather.
public class FrameworkCoreTests
{
	[Fact]
	public void IniTextFillsDataAndAMissingKeyRaisesTheDataError()
	{
		var ini = Ini.parseEx( Encoding.UTF8.GetBytes( "\uFEFF; creeps\n[fast_creep]\nspeed = 2.5\nhp=40\r\ngold = 3\ncolor = 255,0,51\n\n[slow_creep]\nspeed = 1\nhp = 10\n" ) );
		var data = new CCreepData();
		data.update( ini["fast_creep"] );
		Assert.Equal( 2.5f, data.speed );
		Assert.Equal( 40f, data.hp );
		Assert.Equal( 3, data.gold );
		Assert.Equal( 0.2f, data.color.b, 3 );
		var e = Assert.Throws<Exception>( () => new CCreepData().update( ini["slow_creep"] ) );
		Assert.Contains( "key='gold' not found", e.Message );
		Assert.Equal( "10", Ini.parse( Encoding.UTF8.GetBytes( "[a]\nhp = 10\n" ) )["hp"] );
	}

	[Fact]
	public void StoreBlockRoundTripsThroughRc6AndAWrongKeyDoesNotGiveItBack()
	{
		var plain = new byte[4 + 40 * 21 + 37];
		new System.Random( 7 ).NextBytes( plain );
		byte[] key = Encoding.ASCII.GetBytes( "0123456789abcdef" ), iv = Encoding.ASCII.GetBytes( "fedcba9876543210" );
		var mem = new MemoryStream();
		mem.Write( plain, 0, plain.Length );
		mem.Position = 4;
		Crypt.encrypt( mem, E_CRYPT.RC6, key, iv );
		byte[] secret = mem.ToArray();
		Assert.Equal( plain[0..4], secret[0..4] );
		Assert.NotEqual( plain, secret );

		var back = new MemoryStream( (byte[])secret.Clone(), 0, secret.Length, true, true ) { Position = 4 };
		Crypt.decrypt( back, E_CRYPT.RC6, key, iv );
		Assert.Equal( 4, back.Position );
		Assert.Equal( plain, back.ToArray() );

		var wrong = new MemoryStream( (byte[])secret.Clone(), 0, secret.Length, true, true ) { Position = 4 };
		Crypt.decrypt( wrong, E_CRYPT.RC6, Encoding.ASCII.GetBytes( "0123456789abcdeX" ), iv );
		Assert.NotEqual( plain, wrong.ToArray() );
	}

	[Fact]
	public void UserConfigRoundTrips()
	{
		var config = new CUserConfig();
		foreach ( var field in typeof( CUserConfig ).GetFields() )
			if ( field.FieldType == typeof( string ) )
				field.SetValue( config, field.Name );
		config.buildDate = new DateTime( 2013, 5, 1 );
		config.languages = new[] { "en", "ru" };
		config.purchases = new[] { new CUserConfig.SPurchase( "specs1", 0.99f, 100, "$", "popular" ) };
		config.tryAndBuyPurchase = "full_version";
		config.bannerRequestAddress = "file:///banners";
		var mem = new MemoryStream();
		config.saveToStream( new BinaryWriter( mem ) );
		mem.Position = 0;
		var read = new CUserConfig();
		read.loadFromStream( new BinaryReader( mem ) );
		Assert.Equal( config.buildDate, read.buildDate );
		Assert.Equal( config.languages, read.languages );
		Assert.Equal( 100, read.purchases[0].specs );
		Assert.Equal( "popular", read.purchases[0].popup );
		Assert.Equal( "full_version", read.tryAndBuyPurchase );
		Assert.Equal( "file:///banners", read.bannerRequestAddress );
		Assert.Equal( "admobAppId", read.admobAppId );
		Assert.Equal( mem.Length, mem.Position );
	}

	class CEcho : CObject
	{
		public int calls;
		public override bool onConsole( CCommand cmd )
		{
			bool result = base.onConsole( cmd );
			if ( !cmd.isEqual( "echo" ) )
				return result;
			++calls;
			message( "echo " + cmd.get( 1 ) );
			return true;
		}
		public override void onConsoleHelp( LinkedList<string> helps ){ addHelp( helps, "echo", "repeats a word" ); }
	}

	[Fact]
	public void ConsoleLineReachesLiveObjectsAndHelpCollectsTheirLines()
	{
		var echo = new CEcho();
		Fwk.getLogger().robLog();
		Fwk.getConsole().execute( "ECHO Goal" );
		Assert.Contains( Fwk.getLogger().robLog(), r => r.str == "CEcho: echo goal" );
		Fwk.getConsole().execute( "help" );
		var help = Fwk.getLogger().robLog();
		Assert.Contains( help, r => r.str == "echo - repeats a word" );
		echo.release();
		Fwk.getConsole().execute( "echo again" );
		Assert.Equal( 1, echo.calls );
		Assert.Contains( Fwk.getLogger().robLog(), r => r.type == E_RECORD.ERROR && r.str.Contains( "echo again" ) );
	}

	[Fact]
	public void PatherReplacesScreenThenGameplayFolderAndSceneKeys()
	{
		Pather.addReplace( "theme@", "theme2" );
		try
		{
			string back = Pather.getReplaceFileName( "@x@/back.jpg" );
			string field = Pather.getReplaceFileName( "@x/theme@/field.png -readable" );
			Assert.DoesNotContain( "@", back + field );
			Assert.NotEqual( Path.GetDirectoryName( back ), Path.GetDirectoryName( Pather.getReplaceFileName( "@x/back.jpg" ) ) );
			Assert.EndsWith( "/theme2/field.png -readable", field );
		}
		finally
		{
			Pather.removeReplace( "theme@" );
		}
		Assert.Contains( "theme@", Pather.getReplaceFileName( "@x/theme@/field.png" ) );
	}
}
