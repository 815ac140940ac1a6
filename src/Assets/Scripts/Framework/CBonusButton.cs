using UnityEngine;

// a bonus icon of the level with its price in specs; greyed while the specs don't suffice (a tap then asks for specs)
// or while the bonus reloads (CModesMgr; a tap then does nothing)
public class CBonusButton : CTapButton
{
	CTicket ticket;
	CLevel level;
	System.Type type;
	
	public CBonusButton( CLevel _level, System.Type bonusType, int price, IActionsReceiver receiver, int actionId, int unactiveActionId, int iconFrame )
		: base( "@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, DB.CLICK_FAIL_SND, receiver,
			actionId, unactiveActionId, iconFrame, iconFrame )
	{
		level = _level;
		type = bonusType;
		ticket = new CTicket( level.getScene(), price, true );
		if ( !level.isHaveSpecs( price ) )
			disableActive();
		repeatPosite();
	}
	
	public override void release()
	{
		base.release();
		ticket.release();
	}
	
	public override void draw()
	{
		base.draw();
		ticket.draw();
	}
	
	bool isReloading(){ return level != null && level.getModesMgr().isBonusReloaded( type ); }
	
	public override void process()
	{
		base.process();
		updateState();
	}
	
	protected override void updateState()
	{
		base.updateState();
		setColor( isActiveEnabled() && !isReloading() ? Color.white : Color.gray );
	}
	
	public override void onTouchBegin( Vector2 posite )
	{
		if ( !isReloading() )
			base.onTouchBegin( posite );
	}
	
	protected override void onChangeCamera()
	{
		base.onChangeCamera();
		if ( ticket != null )
			ticket.setCamera( getCamera() );
	}
	
	// the price on the icon's bottom, centred at three quarters of its width as CSelPanel places a CTicket on an icon
	protected override void onChangePosite( ref Vector3 newPosite )
	{
		base.onChangePosite( ref newPosite );
		if ( ticket != null )
			ticket.setPosite( newPosite.x + getMinX() + getSizeX() * 0.75f, newPosite.y + getMinY() - ticket.getMinY(), newPosite.z - 0.01f );
	}
}
