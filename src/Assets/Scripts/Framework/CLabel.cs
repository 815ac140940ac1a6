using UnityEngine;

// a sprite frame with a text on it; the text follows the sprite's posite, camera, graphics and alpha
public class CLabel : CSprite
{
	CText text;
	Vector2 textDelta;
	bool textDeltaSet = false;
	
	public CLabel( string spriteName, string texName, CFont font, bool staticText ) : base( spriteName, texName )
	{
		if ( staticText )
			text = new CStaticText( font );
		else
			text = new CDynamicText( font );
		text.setCamera( getCamera() );
		text.setGraphics( getGraphics() );
		placeText();
	}
	
	public override void release()
	{
		if ( isReleased() )
			return;
		base.release();
		text.release();
	}
	
	public CText getText(){ return text; }
	
	// text place relative to the label posite; until set, the left middle of the current frame (prices before an icon)
	public void setTextDelta( Vector2 posite, float width )
	{
		textDelta = posite;
		textDeltaSet = true;
		text.setLineWidth( width );
		placeText();
	}
	
	public override void draw()
	{
		base.draw();
		placeText();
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
		if ( text != null )
			placeText();
	}
	
	protected override void onChangeCamera()
	{
		base.onChangeCamera();
		if ( text != null )
			text.setCamera( getCamera() );
	}
	
	protected override void onChangeGraphics()
	{
		base.onChangeGraphics();
		if ( text != null )
			text.setGraphics( getGraphics() );
	}
	
	void placeText()
	{
		Vector2 delta = textDeltaSet ? textDelta : new Vector2( getMinX(), getCenterY() );
		text.setPosite( getPositeX() + delta.x, getPositeY() + delta.y, getPositeZ() - 0.01f );
	}
}
