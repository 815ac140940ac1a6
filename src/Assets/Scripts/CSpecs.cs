/*
 * A sprite (frame 83) showing the spectacles count in a right-aligned label (frame 80) that reads
 * the localized "current_specs" text, a colon and the number. The onChangePosite and
 * onChangeCamera overrides keep the label centered on the sprite, 0.01 lower in z, and on the same
 * camera. setSpecs rewrites the text and calls repeatPosite so the label is placed again for the
 * new text.
 */
using UnityEngine;

public class CSpecs : CSprite
{
	//========================
	// Public methods
	//========================
	
	public CSpecs(CScene _scene) :
		base ("@x/gui/interface@small.bin", "@x/gui/interface@small.png")
	{
		scene = _scene;
		
		setFrame(83);
		
		label = new CLabel("@x/gui/interface@small.bin", "@x/gui/interface@small.png", _scene.getFont1(), true);
		label.setFrame(80);
		label.getText().setHorAlign(E_HALIGN.RIGHT);
		
		repeatPosite();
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
	
	public void setSpecs(int count)
	{
		label.getText().setText(scene.getMgr().getLoc().getText("current_specs") + 
			": " + count);
		
		repeatPosite();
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

		label.setPosite(newPosite.x + getCenterX() - label.getCenterX(), newPosite.y + getCenterY(), newPosite.z - 0.01f);
	}

	//========================
	// Components
	//========================
	
	private CLabel label;
	
	//========================
	// Variables
	//========================
	
	private CScene scene;
} // public class CSpecs : CSprite
