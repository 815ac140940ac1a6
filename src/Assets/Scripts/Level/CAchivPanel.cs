using UnityEngine;

// the notice of a completed achievement: its icon and name; goes away on a touch or after a few seconds
public class CAchivPanel : CPanel
{
	const float SHOW_TIME = 3.0f;
	CSprite icon;
	CStaticText text;
	float leftTime;
	
	public CAchivPanel( CLevelScene scene ) : base( scene, E_VALIGN.TOP )
	{
		icon = new CSprite( "@x/gui/gc.bin", "@x/gui/gc.png" );
		icon.setCamera( scene.getGuiCamera() );
		text = new CStaticText( scene.getFont2() );
		text.setCamera( scene.getGuiCamera() );
		leftTime = SHOW_TIME;
	}
	
	// achivIndex: E_ACHIV (the icon's frame), locKey: the text of its name
	public void prepare( int achivIndex, string locKey )
	{
		icon.setFrame( achivIndex );
		text.setText( getScene().getMgr().getText( locKey ) );
		repeatPosite();
	}
	
	public override void release()
	{
		base.release();
		icon.release();
		text.release();
	}
	
	public override void draw()
	{
		base.draw();
		icon.draw();
		text.draw();
	}
	
	public override void process()
	{
		base.process();
		if ( !isShowed() )
			return;
		leftTime -= Timer.delta;
		if ( leftTime <= 0.0f || Fwk.getTouch().isDown() )
			getScene().removePanel( this );
	}
	
	public override bool isDark()
	{
		return false;
	}
	
	// the icon, then the name on its right, centred on the posite in x, above it in y
	public override Vector3 getSize()
	{
		return new Vector3( icon.getSizeX() + text.getSizeX(), Mathf.Max( icon.getSizeY(), text.getSizeY() ), 0.0f );
	}
	
	public override Vector3 getMin()
	{
		return new Vector3( -getSizeX() * 0.5f, 0.0f, 0.0f );
	}
	
	protected override void onChangePosite( ref Vector3 newPosite )
	{
		base.onChangePosite( ref newPosite );
		if ( text == null )
			return;
		float x = newPosite.x + getMinX();
		float y = newPosite.y + getSizeY() * 0.5f;
		icon.setPosite( x - icon.getMinX(), y - icon.getCenterY(), newPosite.z - 0.01f );
		text.setPosite( x + icon.getSizeX() - text.getMinX(), y - text.getCenterY(), newPosite.z - 0.01f );
	}
}
