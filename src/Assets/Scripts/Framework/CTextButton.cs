/*
 * Carries a CStaticText that follows the button: it sits at the button's posite plus textDelta,
 * 0.01 lower in z, shares its camera and alpha, and is drawn after it.
 */
using UnityEngine;

public class CTextButton : CButton, ITextButton
{
	CStaticText text;
	Vector2 textDelta;
	
	public CTextButton( string sprite, string tex, string sound, string unactiveSound, CFont font, IActionsReceiver receiver,
		int actionId, int unactiveActionId, int upFrame, int downFrame, int unactiveFrame )
		: base( sprite, tex, sound, unactiveSound, receiver, actionId, unactiveActionId, upFrame, downFrame, unactiveFrame )
	{
		text = new CStaticText( font );
		text.setCamera( getCamera() );
		// The text starts at the button's center until setTextDelta moves it.
		textDelta = getCenter2();
		placeText();
	}
	
	public CTextButton( string sprite, string tex, string sound, string unactiveSound, CFont font, IActionsReceiver receiver,
		int actionId, int unactiveActionId, int upFrame, int downFrame )
		: this( sprite, tex, sound, unactiveSound, font, receiver, actionId, unactiveActionId, upFrame, downFrame, upFrame )
	{}
	
	public override void release()
	{
		// The text is released with the button, so it can't be used after.
		base.release();
		text.release();
	}
	
	public CText getText(){ return text; }
	
	// text place relative to the button posite
	public void setTextDelta( float x, float y, float width )
	{
		textDelta = new Vector2( x, y );
		text.setLineWidth( width );
		placeText();
	}
	
	public void setTextDelta( Vector2 posite, float width ){ setTextDelta( posite.x, posite.y, width ); }
	
	public override void draw()
	{
		base.draw();
		text.draw();
	}
	
	public override void setAlpha( float alpha )
	{
		base.setAlpha( alpha );
		text.setAlpha( alpha );
	}
	
	protected override void onChangePosite( ref Vector3 p )
	{
		base.onChangePosite( ref p );
		// text is still null while the base constructor runs, so placing is skipped then; the
		// constructor places it afterwards.
		if ( text != null )
			placeText();
	}
	
	protected override void onChangeCamera()
	{
		base.onChangeCamera();
		if ( text != null )
			text.setCamera( getCamera() );
	}
	
	void placeText()
	{
		// The 0.01 offset in z separates the text from the button's own depth.
		text.setPosite( getPositeX() + textDelta.x, getPositeY() + textDelta.y, getPositeZ() - 0.01f );
	}
}
