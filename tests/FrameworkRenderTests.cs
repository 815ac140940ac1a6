using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

// The render layer's rules: sprites from .bin/.png, buttons, text metrics, the resource cache, touch dispatch.
public class FrameworkRenderTests
{
	const string BIN = "../tests/data/box.bin", PNG = "../tests/data/box.png", FNT = "../tests/data/font.fnt";

	/// <summary>
	/// Records every action id and every empty-touch press position, so the tests can assert on
	/// exactly what was dispatched.
	/// </summary>
	class CReceiver : IActionsReceiver, IEmptyTouched
	{
		public List<int> actions = new List<int>();
		public List<Vector2> empties = new List<Vector2>();
		public void onAction( int actionId ){ actions.Add( actionId ); }
		public bool isTouchEnabled(){ return true; }
		public void onTouchBeginEmpty( Vector2 posite ){ empties.Add( posite ); }
		public void onTouchEndEmpty( Vector2 posite ){}
		public bool isEmptyTouchEnabled(){ return true; }
	}

	static void cache( params string[] names )
	{
		Fwk.getResMgr().cacheFiles( new LinkedList<string>( names ) );
		// Pumps the cache at most ten times and then stops quietly, so a cache that is still
		// unfinished shows up only where a test asserts isCacheDone.
		for ( int i = 0; i < 10 && !Fwk.getResMgr().isCacheDone(); ++i )
			Fwk.getResMgr().process();
	}

	/// <summary>
	/// One call makes one frame with one pointer state, so a press and a release take two calls.
	/// </summary>
	static void touch( float x, float y, bool pressed )
	{
		Engine.setPointer( x, y, pressed );
		Engine.frame();
		Fwk.getTouch().process();
	}

	[Fact]
	public void SpritePlayAnimAdvancesWithTimeTillItsAnimEnds()
	{
		cache( BIN, PNG );
		var sprite = new CSprite( BIN, PNG );
		sprite.setAnim( 0 );
		sprite.playAnim( false );
		// The time adds up: 0.15 s gives frame 1, 0.25 s gives frame 2 with the anim still
		// running, and 0.45 s ends a non-looping anim.
		sprite.process( 0.15f );
		Assert.Equal( 1, sprite.getCurFrame() );
		sprite.process( 0.1f );
		Assert.Equal( 2, sprite.getCurFrame() );
		Assert.False( sprite.isAnimEnded() );
		sprite.process( 0.2f );
		Assert.True( sprite.isAnimEnded() );
		sprite.setAnim( 1 );
		// Switching to another anim is expected to keep the current frame index at 2.
		Assert.Equal( 2, sprite.getCurFrame() );
		sprite.release();
	}

	[Fact]
	public void ButtonActsOnReleaseInsideOnlyAndSendsItsUnactiveActionWhenDisabled()
	{
		Engine.reset();
		cache( BIN, PNG );
		var receiver = new CReceiver();
		var button = new CButton( BIN, PNG, null, null, receiver, 7, 8, 0, 1, 2 );
		button.setPosite( 100, 100, 0 );
		button.enableTouch();
		touch( 104, 104, true );
		Assert.Equal( 1, button.getCurFrame() );
		touch( 104, 104, false );
		touch( 104, 104, true );
		// Pressing inside and releasing at (400,400), outside the button, must add no action, so
		// the list stays {7}.
		touch( 400, 400, false );
		Assert.Equal( new List<int> { 7 }, receiver.actions );
		button.disableActive();
		touch( 104, 104, true );
		touch( 104, 104, false );
		Assert.Equal( new List<int> { 7, 8 }, receiver.actions );
		// Once disabled, a release inside sends the second id (8), and the test expects frame 2 to
		// be shown.
		Assert.Equal( 2, button.getCurFrame() );
		button.release();
	}

	[Fact]
	public void StaticTextWidthFollowsTheGlyphWidths()
	{
		cache( FNT );
		var font = new CFont( Fwk.getResMgr().getResource( FNT ).getFont() );
		var text = new CStaticText( font );
		text.setText( "Hi" );
		float hi = text.getSizeX();
		text.setText( "HHi" );
		// "HHi" minus "Hi" leaves one H, so H advances 7; "H i" minus "Hi" leaves a space, so a
		// space advances 4.
		Assert.Equal( 7f, text.getSizeX() - hi, 3 );
		text.setText( "H i" );
		Assert.Equal( 4f, text.getSizeX() - hi, 3 );
		// wrapped at a line width: a first word as wide as the line stays on the first line; spaces alone make no glyph
		text.setText( "HHi" );
		float minY = text.getMinY();
		// A width of 10 is narrower than "HH" (14), yet the single word stays on its line, so minY
		// does not change.
		text.setLineWidth( 10 );
		Assert.Equal( minY, text.getMinY() );
		text.setText( "  " );
		Assert.Equal( 0f, text.getSizeX() );
		text.release();
		font.release();
	}

	[Fact]
	public void CacheCompletesWithEachKindAndAMissingFileIsLogged()
	{
		// Draining the log first leaves only this cache's records for the check below.
		Fwk.getLogger().robLog();
		cache( BIN, PNG, FNT, "../tests/data/missing.txt" );
		Assert.True( Fwk.getResMgr().isCacheDone() );
		Assert.NotNull( Fwk.getResMgr().getResource( FNT ).getFont().findChar( 'H' ) );
		Assert.Contains( Fwk.getLogger().robLog(), r => r.type == E_RECORD.ERROR && r.str.Contains( "missing.txt" ) );
	}

	[Fact]
	public void PressGoesToTheNearestTouchedUnderItElseToEmptyTouched()
	{
		Engine.reset();
		cache( BIN, PNG );
		var receiver = new CReceiver();
		var back = new CButton( BIN, PNG, null, null, receiver, 1, -1, 0, 1 );
		var front = new CButton( BIN, PNG, null, null, receiver, 2, -1, 0, 1 );
		back.setPosite( 200, 200, 5 );
		// Both buttons share one spot; the test expects the one with z -5 to get the press (action
		// 2).
		front.setPosite( 200, 200, -5 );
		back.enableTouch();
		front.enableTouch();
		Fwk.getTouch().reg( (IEmptyTouched)receiver );
		touch( 203, 203, true );
		touch( 203, 203, false );
		Assert.Equal( new List<int> { 2 }, receiver.actions );
		Assert.Empty( receiver.empties );
		touch( 800, 500, true );
		touch( 800, 500, false );
		Assert.Equal( new Vector2( 800, 500 ), Assert.Single( receiver.empties ) );
		// The touch manager is shared, so the receiver is unregistered before the next test.
		Fwk.getTouch().unreg( (IEmptyTouched)receiver );
		back.release();
		front.release();
	}
}
