/*
 * A price tag sprite, using frame 84 when small and frame 42 otherwise, with a right-aligned black
 * numeric label (frame 81) showing the price. The label follows the sprite's camera and position.
 * Its center sits at 55% of the sprite's width from its left edge, at the sprite's vertical center
 * and 0.01 lower in z.
 */
using UnityEngine;

public class CTicket : CSprite
{
	//========================
	// Public methods
	//========================
	
	public CTicket(CScene scene, int price, bool small) : 
		base("@x/gui/interface@small.bin", "@x/gui/interface@small.png")
	{
		create(scene, price, small);
	}
	
	public CTicket(CScene scene, int price) : 
		base("@x/gui/interface@small.bin", "@x/gui/interface@small.png")
	{
		create(scene, price, false);
	}
	
	public override void release()
	{
		base.release();
		
		label.release();
	}
	
	public override void draw()
	{
		base.draw();
		label.draw();
	}
	
	//========================
	// Protected methods
	//========================
	
	protected override void onChangeCamera()
	{
		base.onChangeCamera();
		label.setCamera(getCamera());
	}

	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);
		
		// The label is null until create runs, after the base constructor, so earlier position
		// changes are skipped. The repeatPosite call at the end of create places it.
		if (label != null)
			label.setPosite(newPosite.x + getMinX() + getSizeX()*0.55f - label.getCenterX(), newPosite.y + getCenterY(), newPosite.z - 0.01f);
	}
	
	//========================
	// Private methods
	//========================
	
	private void create(CScene scene, int price, bool small)
	{
		if (small)
			setFrame(84);
		else
			setFrame(42);
		
		label = new CLabel("@x/gui/interface@small.bin", "@x/gui/interface@small.png", scene.getNumsFont1(), true);
		label.setFrame(81);
		label.getText().setHorAlign(E_HALIGN.RIGHT);
		label.getText().setColor(Color.black);
		label.getText().setText(price.ToString());
		
		repeatPosite();
	}
	
	//========================
	// Components
	//========================
	
	private CLabel label;
} // public class CTicket : CSprite
