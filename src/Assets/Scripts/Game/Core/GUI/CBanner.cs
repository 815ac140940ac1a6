/*
 * Connects a banner manager to the game's drawing and touch systems. The manager first attaches
 * itself through onUse. Each onReinit call wraps the new texture in an image drawn through a
 * camera that is created once; the first image also registers the banner for touches. Touch input
 * is accepted only while the manager reports the banner as shown. A successful touch hands the
 * release point back to the manager, and show and click events go to the game's collector. A
 * console command can swap the request address and restart the manager.
 */
using UnityEngine;

public class CBanner : CObject, ITouched, IDPBanner
{
	private string requestAddress;
	public CGame game;
	private CImage image;
	private CCamera camera;
	private CDPBannerMgr mgr;
	private Vector2 endPosite;
	
	public CBanner(CGame _game)
	{
		game = _game;
		// The request address comes from the user config at construction; onConsole may replace it
		// later.
		this.requestAddress = Config.getUserConfig().bannerRequestAddress;
	}
	
	public override void release()
	{
		base.release ();
		// A non-null image means onReinit has run, and onReinit registered the banner for touches,
		// so unregistering is tied to the same check.
		if (image != null)
		{
			image.release ();
			Fwk.getTouch().unreg (this);
		}
		if (camera != null)
		{
			camera.release ();
		}
	}
	
	public void process()
	{}
	
	/// <summary>
	/// This and the position, alpha and touch-area methods assume onReinit has already created the
	/// image.
	/// </summary>
	public void draw()
	{
		image.draw ();
	}
	
	public void onError(object obj)
	{
		string text = obj != null ? obj.ToString() : "(null)";
		Fwk.error ("DPBanner error: " + text);
	}
	
	public void onDebug(object obj)
	{
		string text = obj != null ? obj.ToString() : "(null)";
		Fwk.debugle ("DPBanner: " + text);
	}
	
	public void onUse(CDPBannerMgr _mgr)
	{
		this.mgr = _mgr;
	}
	
	/// <summary>
	/// The texture size is truncated to whole pixels by the int casts.
	/// </summary>
	public void onReinit(Texture2D tex2d, Vector2 size)
	{
		CTexture tex = new CTexture ();
		tex.orignTex = tex2d;
		tex.width = (int)size.x;
		tex.height = (int)size.y;
		
		if (camera == null)
		{
			camera = new CCamera ();
			// The camera is created only once, with depth 2, and every later image reuses it.
			camera.setDepth (2);
		}
		// On a repeat call the old image is released and replaced. Touch registration happens only
		// on the first call, so the banner is registered once.
		if (image != null)
		{
			image.release ();
		}
		else
		{
			Fwk.getTouch().reg (this);
		}
		
		image = new CImage (tex);
		image.setCamera (camera.getCamera ());
	}
	
	public string getSavePath()
	{
		return Platform.getSavePath();
	}
	
	public Vector2 getPosite2()
	{
		return image.getPosite2();
	}
	
	public void setPosite2(Vector2 posite)
	{
		image.setPosite2(posite);
	}
	
	public bool isTouchSelected(Vector2 touchPosite)
	{
		Vector2 center = image.getPosite2();
		// The touch area is the image's min corner offset by its position. For example, a position
		// of (100,50) with min (-20,-10) and size 40x20 gives a rectangle at (80,40) of size
		// 40x20, which is tested with finger-size tolerance.
		CRect touchRect = new CRect(image.getMinX() + center.x, image.getMinY() + center.y, image.getSizeX(), image.getSizeY());
		return touchRect.isCrossed(touchPosite, Platform.getFingerSize());
	}
	
	public Vector2 getTouchCenter()
	{
		return image.getCenter2();
	}
	
	public void onTouchBegin(Vector2 posite)
	{}
	
	public void onTouchEnd(Vector2 posite)
	{
		// The release point is stored here so that onTouchSuccess, which receives no position, can
		// pass it to the manager.
		endPosite = posite;
	}
	
	public void onTouchMove(Vector2 posite)
	{}
	
	public void onTouchSuccess()
	{
		mgr.onSuccessClick(endPosite);
	}
	
	/// <summary>
	/// This relies on onUse having set mgr. Touches are ignored whenever the manager says the
	/// banner is hidden.
	/// </summary>
	public bool isTouchEnabled()
	{
		return mgr.isBannerShow();
	}

	public void onShow()
	{
		game.getCollector().onBannerShow(); 
	}
	
	public void onClick()
	{
		game.getCollector().onBannerClick(); 
	}
	
	public void onHide()
	{}
	
	public string getRequestAddress()
	{
		return requestAddress;
	}
	
	public void setAlpha(float alpha)
	{
		image.setAlpha(alpha);
	}
	
	public override bool onConsole(CCommand cmd)
	{
		bool result = base.onConsole (cmd);
		// Matches a first token that contains "config" and is longer than "config" itself, such as
		// "config2". The token becomes part of the new request address.
		if (cmd.get (0).IndexOf("config") >= 0 && cmd.get (0).Length > "config".Length)
		{
			this.requestAddress = "http://banners.example/ts/" + cmd.get (0) + ".txt";
			
			// The manager is restarted only when one is attached. Returning true marks the command
			// as handled.
			if (mgr != null)
			{
				this.message ("restart banner with request: " + this.requestAddress);
				mgr._restart ();
				result = true;
			}
		}
		return result;
	}
	
	public float getTouchZ()
	{
		return 1;
	}
}
