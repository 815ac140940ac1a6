/*
 * Parses INI text into sections with Ini.parseEx, fills CCreepData from one section, and checks
 * its numbers, its colour, and the error for a missing key. Ini.parse on a single section gives
 * its keys directly.
 */
using System;
using System.Globalization;
using System.Text;
using Xunit;

// The core framework's rules: Ini.
public class FrameworkCoreTests
{
	[Fact]
	public void IniTextFillsDataAndAMissingKeyRaisesTheDataError()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;	// as the host example runs the game (CPlay.start too)
		// The text has a BOM, a comment line, a CRLF line end and spaces around '=', and all of
		// them must still parse.
		var ini = Ini.parseEx( Encoding.UTF8.GetBytes( "\uFEFF; creeps\n[fast_creep]\nspeed = 2.5\nhp=40\r\ngold = 3\ncolor = 255,0,51\n\n[slow_creep]\nspeed = 1\nhp = 10\n" ) );
		var data = new CCreepData();
		data.update( ini["fast_creep"] );
		Assert.Equal( 2.5f, data.speed );
		Assert.Equal( 40f, data.hp );
		Assert.Equal( 3, data.gold );
		// Colour bytes are scaled to 0..1: 51 / 255 = 0.2.
		Assert.Equal( 0.2f, data.color.b, 3 );
		// slow_creep has no gold key, so update throws with a message that names it.
		var e = Assert.Throws<Exception>( () => new CCreepData().update( ini["slow_creep"] ) );
		Assert.Contains( "key='gold' not found", e.Message );
		Assert.Equal( "10", Ini.parse( Encoding.UTF8.GetBytes( "[a]\nhp = 10\n" ) )["hp"] );
	}
}
