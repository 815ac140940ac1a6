/*
 * The shop page of the menu scene: a two-page CScroll of CItems with a back button, a purse
 * button, a spectacles counter, a page indicator and a translucent full-screen overlay.
 * Sub-screens are kept as a stack in screens. addScreen pushes one and disables touch on the
 * previous top. removeScreen takes one out by type, then re-enables and re-shows the new top.
 * While any sub-screen exists, only the topmost one is processed and drawn, over the scroll
 * background, and page scrolling, the buttons and Escape are suspended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CShop : CScroll, IActionsReceiver, ITouchHierarchi
{
	//========================
	// Public methods
	//========================
	
	public CShop(CMenuScene _menuScene, int _lastEpisode) :
		base(_menuScene, 0, typeof(CItems), 2)
	{
		lastEpisode = _lastEpisode;
		
		specs = new CSpecs(getScene());
		updateSpecs();

		btnBack = new CButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_BACK, -1, 22, 23, 22);
		btnBack.enableTouch();
		btnBack.setPosite(btnBack.getSizeX()*0.6f - btnBack.getCenterX(), btnBack.getSizeY()*0.6f - btnBack.getCenterY(), -1.0f);
		
		btnPurse = new CButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_PURSE, -1, 20, 21, 20);
		btnPurse.enableTouch();
		btnPurse.setPosite(Render.getWidth() - btnPurse.getSizeX()*0.6f - btnPurse.getCenterX(),
							btnPurse.getSizeY()*0.6f - btnPurse.getCenterY(), -1.0f);
					
		itemsBack = new CSprite("@x/gui/levels.bin", "@x/gui/levels.png");
		itemsBack.setFrame(22);
		// The page indicator is centered vertically on the back button.
		itemsBack.setPosite(Render.getHalfWidth(), btnBack.getPositeY() + btnBack.getCenterY(), -1.0f);
		
		itemsCur = new CSprite("@x/gui/levels.bin", "@x/gui/levels.png");
		itemsCur.setFrame(23);
		itemsCur.setPosite(Render.getHalfWidth(), itemsBack.getPositeY(), -1.01f);
		
				// A 1x1 white texture with alpha 0.4, stretched over the whole screen as the
				// overlay. release destroys it with DestroyImmediate.
				pixelTex = new CTexture();
		pixelTex.width = 1;
		pixelTex.height = 1;
		pixelTex.orignTex = new Texture2D(pixelTex.width, 
				pixelTex.height, TextureFormat.ARGB32, false);
		(pixelTex.orignTex as Texture2D).SetPixel(0, 0, 
				new Color(1.0f, 1.0f, 1.0f, 0.4f));
		(pixelTex.orignTex as Texture2D).Apply();
		
		back = new CImage(pixelTex);
		back.setPositeZ(-0.5f);
		back.setScale2(Render.getWidth(), Render.getHeight());
		
		foreach (IScrolled itm in getScrolleds())
			itm.repeatPosite();
		
		screens = new LinkedList<CShopScreen>();
		
		getScene().getMgr().getGame().getCollector().onShopEnterByMenu();
		
		// Moves the arrows to z -2 from the z of 2 that the base class gives them.
		getArrows().setPositeZ(-2.0f);
	}
	
	public override void release()
	{
		base.release();
		
		btnBack.release();
		btnPurse.release();
		specs.release();
		itemsBack.release();
		itemsCur.release();
		back.release();
		
		GameObject.DestroyImmediate(pixelTex.orignTex as Texture2D);
		
		// Sub-screens are released from the bottom of the stack to the top.
		while (screens.Count > 0)
		{
			screens.First.Value.release();
			screens.RemoveFirst();
		}
	}
	
	public override void process()
	{
		if (screens.Count > 0)
		{
			screens.Last.Value.process();
		}
		else
		{
			base.process();
			
			if (Input.GetKeyDown(KeyCode.Escape) &&
				isTouchEnabled())
			{
				onAction(ACTION_BACK);
			}
		}
	}
	
	public override void draw()
	{
		specs.draw();
		back.draw();
		
		if (screens.Count > 0)
		{
			// With a sub-screen open, only the scroll background layers and arrows are drawn
			// beneath it, not the pages or the shop buttons.
			drawBack();
			
			screens.Last.Value.draw();
		}
		else
		{
			btnBack.draw();
			btnPurse.draw();
			base.draw();
			
			itemsBack.draw();
			itemsCur.draw();
		}
	}
	
	public void updateSpecs()
	{
		specs.setSpecs(getScene().getMgr().getStore().spectacles);
		// Re-centered horizontally on each update, because the text width can change. Y is the
		// screen height minus 1.3 times the sprite's max Y.
		specs.setPosite(Render.getHalfWidth() - specs.getCenterX(), 
			Render.getHeight() - specs.getMaxY()*1.3f, -1.0f);
	}
	
	//========================
	// Public CScroll implementation
	//========================
	
	public override bool isTouchEnabled()
	{
		return base.isTouchEnabled() && screens.Count == 0;
	}

	//========================
	// Public IActionsReceiver implementation
	//========================
	
	public void onAction(int actId)
	{
		if (actId == ACTION_BACK) {
			// A non-negative lastEpisode returns to that episode list. Otherwise the player goes
			// to the main menu.
			if (lastEpisode >= 0)
				getScene().modeEpisodes(lastEpisode);
			else
				getScene().modeMenu();
		}
		else if (actId == ACTION_PURSE) {
			addScreen(typeof(CPurseScreen));
			// Drops any drag or pending flick and hides the arrows before the purse screen takes
			// input.
			resetScroll();
		}
	}
	
	//========================
	// Public CShop methods
	//========================
	
	public CShopScreen addScreen(Type screenType)
	{
		if (screens.Count > 0)
		{
			screens.Last.Value.disableTouch();
		}
		
		// screenType must derive from CShopScreen and have a constructor taking a CShop, or
		// Activator or the cast throws.
		CShopScreen screen = (CShopScreen)Activator.CreateInstance(screenType, this);
		screens.AddLast(screen);
		screen.onShow();
		
		return screen;
	}
	
	public void removeScreen(Type screenType)
	{
		// Removes only the first screen whose exact runtime type matches, so subclasses don't
		// count. If none matches, nothing is removed, but the top screen is still re-enabled and
		// re-shown.
		for (LinkedListNode<CShopScreen> node = screens.First; node != null; node = node.Next)
		{
			if (node.Value.GetType() == screenType)
			{
				node.Value.release();
				screens.Remove(node);
				break;
			}
		}
		
		if (screens.Count > 0)
		{
			screens.Last.Value.enableTouch();
			screens.Last.Value.onShow();
		}
		else
		{
			// When the last sub-screen closes, every page is rebuilt through CItems.recreate.
			foreach (var itm in getScrolleds())
				(itm as CItems).recreate();
		}
	}
	
	//========================
	// Public properties
	//========================
	
	public float getUpLine()
	{
		// These layout helpers return 0 while specs or btnBack is unassigned, as during the base
		// CScroll constructor, which runs before these fields are set.
		if (specs == null)
			return 0.0f;
		
		return specs.getPositeY() + specs.getMinY();
	}
	
	public float getDownLine()
	{
		if (btnBack == null)
			return 0.0f;
			
		return btnBack.getPositeY() + btnBack.getMaxY();
	}
	
	public float getDownCenter()
	{
		if (btnBack == null)
			return 0.0f;
		
		return btnBack.getPositeY() + btnBack.getCenterY();
	}
	
	//========================
	// override CScroll methods
	//========================
	
	protected override void onChangeScrolled(IScrolled scrolled)
	{
		base.onChangeScrolled(scrolled);
		
		// Indicator frames start at 23, so page 0 shows 23 and page 1 shows 24. Frame 22 is the
		// indicator background.
		itemsCur.setFrame(((CItems)scrolled).getNumber() + 23);
	}
	
	//========================
	// Components
	//========================
	
	private CSpecs specs;
	
	//========================
	// Variables
	//========================
	
	private CMenuScene scene;
	private LinkedList<CShopScreen> screens;
	
	private CSprite itemsBack;
	private CSprite itemsCur;
	private int lastEpisode;
	private CImage back;
	private CTexture pixelTex;
	
	private CButton btnBack;
	private CButton btnPurse;
	
	private const int ACTION_BACK = 1;
	private const int ACTION_PURSE = 2;

} // public class CShop : CScroll, IActionsReceiver, ITouchHierarchi
