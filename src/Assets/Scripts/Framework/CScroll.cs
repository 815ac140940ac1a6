/*
 * A horizontal pager. It creates scrolledsCount pages of scrolledType, each built with (this,
 * index) and spaced one screen width apart, and moves them together through its own X offset.
 * Three background layers follow at parallax factors 1, 0.75 and 0.5. process runs a touch state
 * machine: a press enters PRETOUCH, moving half a finger width enters TOUCH where the offset
 * follows the finger, and release may flick one page depending on recent finger speed. With no
 * touch, the offset glides to the nearest page plus any flick, and onChangeScrolled and the arrows
 * update when that page changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CScroll : CObject3D
{
	//========================
	// Public methods
	//========================
	
	public CScroll(CMenuScene _scene, int _episode, Type scrolledType, int scrolledsCount)
	{
		scene = _scene;
		lastEpisode = _episode;
		
		// A negative start page is clamped to 0. The constructor ends by setting the offset so
		// this page is on screen.
		if (lastEpisode < 0)
			lastEpisode = 0;
		
		episodes = new IScrolled[scrolledsCount];
		
		for (int i = 0; i < episodes.Length; ++i) {
			episodes[i] = (IScrolled)Activator.CreateInstance(scrolledType, this, i);
			episodes[i].setPositeX(i*Render.getWidth());
		}
		
		touches = new LinkedList<float>();
		
		// A 1x1 white texture stretched full-screen at z 5 as a plain background. release destroys
		// it.
		pixelTex = new CTexture();
		pixelTex.width = 1;
		pixelTex.height = 1;
		pixelTex.orignTex = new Texture2D(pixelTex.width, 
				pixelTex.height, TextureFormat.ARGB32, false);
		(pixelTex.orignTex as Texture2D).SetPixel(0, 0, Color.white);
		(pixelTex.orignTex as Texture2D).Apply();
		
		back = new CImage(pixelTex);
		back.setPositeZ(5.0f);
		back.setScale2(Render.getWidth(), Render.getHeight());
		
		layer1 = new CSprite("@x@/country_back.bin", "@x@/country_back.png");
		layer1.setFrame(0);
		layer1.setPositeZ(2.0f);
		
		layer2 = new CSprite("@x@/country_back.bin", "@x@/country_back.png");
		layer2.setFrame(1);
		layer2.setPositeZ(3.0f);
		
		layer3 = new CSprite("@x@/country_back.bin", "@x@/country_back.png");
		layer3.setFrame(2);
		layer3.setPositeZ(4.0f);

		arrows = new CScrollArrows();
		arrows.setPositeZ(2f);
		
		checkArrows();
		
		setPositeX(-lastEpisode*Render.getWidth());
	}
	
	public override void release()
	{
		base.release();
		
		for (int i = 0; i < episodes.Length; i++)
			episodes[i].release();
		
		back.release();
		layer1.release();
		layer2.release();
		layer3.release();
		arrows.release();
		
		GameObject.DestroyImmediate(pixelTex.orignTex);
	}

	public CScrollArrows getArrows()
	{
		return arrows;
	}

	public virtual void draw()
	{
		for (int i = 0; i < episodes.Length; i++)
			episodes[i].draw();
		
		drawBack();
	}
	
	public void drawBack()
	{
		back.draw();
		layer1.draw();
		layer2.draw();
		layer3.draw();
		arrows.draw();
	}
	
	public IScrolled[] getScrolleds()
	{
		// Returns the internal array itself, not a copy.
		return episodes;
	}

	public virtual void process()
	{
		for (int i = 0; i < episodes.Length; i++)
			episodes[i].process();
		
		arrows.process();
		
		if (scene.isTouchEnabled())
		{	
			if (state == E_STATE.NONE)
			{
				if (Fwk.getTouch().isDown())
				{
					state = E_STATE.PRETOUCH;
					startX = Fwk.getTouch().getPositeX();
					// lastX starts one below startX so the first check in the touch branch sees a
					// change and takes the current finger X.
					lastX = startX - 1;
					episodeX = episodes[0].getPositeX();
					touches.Clear();
					// The sample list is seeded with the press position, and sampling timing
					// starts now.
					touches.AddLast(0);
					touches.Last.Value = startX;
					lastScan = Timer.time;
				}
				else
				{
					// Nearest page from the offset. For example, X = -1.4W gives 1.9, which
					// truncates to page 1, and X = -1.6W gives 2.1, which becomes page 2. The
					// result is clamped to valid pages.
					int cur = (int)-(getPositeX()/Render.getWidth() - 0.5f);
					if (cur > episodes.Length - 1)
						cur = episodes.Length - 1;
					if (cur < 0)
						cur = 0;
					
					// When the offset settles nearer a different page, any pending flick is
					// consumed, the subclass is notified and the arrows are updated.
					if (lastEpisode != cur)
					{
						lastEpisode = cur;
						deltaEpisode = 0;
						onChangeScrolled(episodes[lastEpisode]);
						checkArrows();
					}
					
					// The target page is the nearest page plus the flick, clamped to valid pages.
					cur += deltaEpisode;
					
					if (cur > episodes.Length - 1)
						cur = episodes.Length - 1;
					
					if (cur < 0)
						cur = 0;
					
					float net = -cur*Render.getWidth();
					
					if (episodes[0].getPositeX() != net)
					{
						// The step scales with frame time and DB.getKoef. The offset snaps to the
						// target when it is within one step, so it never overshoots.
						float delta = Timer.delta * DB.getKoef() * RETURN_SPEED_960;
		
						if (Math.Abs(episodes[0].getPositeX() - net) <= delta)
						{
							setPositeX(net);
						}
						else
						{
							float sign;
							if (getPositeX() < net)
								sign = 1.0f;
							else
								sign = -1.0f;
						
							setPositeX(getPositeX() + delta * sign);
						}
					}
				}
			}
			else if (state == E_STATE.TOUCH ||
					state == E_STATE.PRETOUCH)
			{
				if (Fwk.getTouch().isUp())
				{
					state = E_STATE.NONE;
					deltaEpisode = 0;
					
					// The summed differences equal the last sample minus the first. An average of
					// at least 80 units per interval triggers a flick, and a positive (rightward)
					// move goes to the previous page. Samples 100, 150, 230, 320 give 220/3 =
					// 73.3, so no flick. Samples 100, 200, 320 give 110, so deltaEpisode becomes
					// -1.
					if (touches.Count > 1)
					{
						float all = 0;
						LinkedListNode<float> last = touches.First;
						
						for (LinkedListNode<float> cur = last.Next; cur != null; cur = cur.Next)
						{
							all += cur.Value - last.Value;
							last = cur;
						}
						
						if ((Math.Abs(all)/(touches.Count - 1))/Render.getWidth() >= 
							80.0f/Render.getWidth())
						{
							if (all > 0)
								deltaEpisode = -1;
							else
								deltaEpisode = 1;
						}
					}
					
					touches.Clear();
				}
				
				if (Timer.time - lastScan >= DELTA_SCAN)
				{	
					// Keeps lastScan on the DELTA_SCAN grid. With lastScan at 1.00 and the time at
					// 1.12, lastScan becomes 1.10. Only one sample is added even if several
					// intervals passed.
					lastScan = Timer.time - (Timer.time - lastScan)%DELTA_SCAN;
			
					touches.AddLast(0);
					touches.Last.Value = Fwk.getTouch().getPositeX();
					// Only the last five samples are kept, so a flick is judged over at most four
					// intervals.
					if (touches.Count > TOUCHES_COUNT)
						touches.RemoveFirst();
				}
				
				if (lastX != Fwk.getTouch().getPositeX())
				{
					lastX = Fwk.getTouch().getPositeX();
					
					if (state == E_STATE.TOUCH)
					{
						// The offset is its value at the press plus the finger's displacement,
						// clamped to just under half a screen past either end. With two pages and
						// W = 960, it runs from -1439 to 479.
						float posX = lastX - startX + episodeX;
						float min = -(episodes.Length - 0.5f)*Render.getWidth();
						float max = Render.getHalfWidth();
				
						if (posX < min + 1.0f)
							posX = min + 1.0f;
						else if (posX > max - 1.0f)
							posX = max - 1.0f;
				
						setPositeX(posX);
					}
					else if (state == E_STATE.PRETOUCH &&
							Math.Abs(lastX - startX) >= Platform.getFingerSize()/2.0f)
					{
						state = E_STATE.TOUCH;
					}
				}
			}
		}
	}

	public CMenuScene getScene()
	{
		return scene;
	}
	
	public virtual bool isTouchEnabled()
	{
		return scene.isTouchEnabled() && (state == E_STATE.NONE || state == E_STATE.PRETOUCH);
	}
	
	public int getCurScrolled()
	{
		return lastEpisode;
	}

	public void resetScroll()
	{
		// Abandons the drag and any flick without moving the offset, and hides the arrows
		// immediately.
		state = E_STATE.NONE;
		deltaEpisode = 0;
		arrows.hideNow();
	}
	
	//========================
	// Protected properties
	//========================
	
	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		for (int i = 0; i < episodes.Length; i++)
			episodes[i].setPositeX(i*Render.getWidth() + newPosite.x);
		
		layer1.setPositeX(newPosite.x * LAYER1_KOEF);
		layer2.setPositeX(newPosite.x * LAYER2_KOEF);
		layer3.setPositeX(newPosite.x * LAYER3_KOEF);
	}
	
	protected virtual void onChangeScrolled(IScrolled scrolled)
	{
	}
	
	private void checkArrows()
	{
		// The first argument is false on the first page and the second is false on the last page.
		// With a single page, the first branch wins.
		if (lastEpisode == 0)
			arrows.setActiveds(false, true);
		else if (lastEpisode == episodes.Length - 1)
			arrows.setActiveds(true, false);
		else
			arrows.setActiveds(true, true);
	}
	
	//========================
	// Types
	//========================
	
	private enum E_STATE
	{
		NONE,
		PRETOUCH,
		TOUCH
	}
	
	//========================
	// Consts
	//========================
	
	private const float RETURN_SPEED_960 = 2000.0f;
	
	private const int TOUCHES_COUNT = 5;
	private const float DELTA_SCAN = 0.05f;
	
	//========================
	// Components
	//========================
	
	private CScroll.E_STATE state;
	
	//========================
	// Variables
	//========================
	
	private CMenuScene scene;
	
	private float startX;
	private float episodeX;
	private float lastX;
	private float lastScan;
	/// <summary>
	/// lastEpisode is the page nearest the offset, returned by getCurScrolled. deltaEpisode is the
	/// pending flick of -1, 0 or +1.
	/// </summary>
	private int lastEpisode;
	private int deltaEpisode;
	private LinkedList<float> touches;
	
	private IScrolled[] episodes;
	private CImage back;
	private CTexture pixelTex;

	// Country backs
	private CSprite layer1;
	private CSprite layer2;
	private CSprite layer3;

	private const float LAYER1_KOEF = 1f;
	private const float LAYER2_KOEF = 0.75f;
	private const float LAYER3_KOEF = 0.5f;

	private CScrollArrows arrows;

} // public class CScroll
