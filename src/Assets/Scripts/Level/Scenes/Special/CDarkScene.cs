/*
 * Scene base that fades a screen-sized black overlay in and out, driven by a list of requests that
 * are each tagged with an owner object. init builds a 1x1 black texture and scales it to the
 * screen, starting fully transparent. pushDark adds a request, restoreDark removes the first
 * request from a given owner, and locateDarkZ gives that owner's request a depth. process raises
 * the alpha toward 0.5 while the oldest request is not void and lowers it to 0 otherwise. The
 * overlay's depth follows the newest request when that request carries one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CDarkScene : CScene {
	private const float ALPHA_SPEED = 1.5f;
	private const float MAX_ALPHA = 0.5f;

	private CTexture pixelTex;
	private CImage pixel;
	private LinkedList<CPush> pushes;

	public CDarkScene(CScenesMgr _mgr, object param) : base(_mgr, param) {}

	public override void init() {
		base.init();
		pixelTex = new CTexture();
		pixelTex.width = 1;
		pixelTex.height = 1;
		pixelTex.orignTex = new Texture2D(1, 1, TextureFormat.RGB24, false);
		((Texture2D)pixelTex.orignTex).SetPixel(0, 0, Color.black);
		((Texture2D)pixelTex.orignTex).Apply();
		pixel = new CImage(pixelTex);
		pixel.setPositeZ(DB.LAYER_BLACK);
		pixel.setScale2(Render.getWidth(), Render.getHeight());
		pixel.setAlpha(0);
		pushes = new LinkedList<CPush>();
	}

	public override void release() {
		if(isInited()) {
			Object.DestroyImmediate(pixelTex.orignTex);
			pixel.release();
		}
		base.release();
	}

	public override void process() {
		base.process();
		// Only the oldest request decides the fade. At 1.5 per second, going from 0 to the 0.5 cap
		// takes a third of a second.
		if(pushes.Count > 0 && !pushes.First.Value.pushVoid) {
			if(pixel.getAlpha() < MAX_ALPHA) {
				pixel.setAlpha(pixel.getAlpha() + ALPHA_SPEED * Timer.delta);
				if(pixel.getAlpha() > MAX_ALPHA)
					pixel.setAlpha(MAX_ALPHA);
			}
		}
		else {
			if(pixel.getAlpha() > 0) {
				pixel.setAlpha(pixel.getAlpha() - ALPHA_SPEED * Timer.delta);
				if(pixel.getAlpha() < 0)
					pixel.setAlpha(0);
			}
		}
	}

	public override void draw() {
		base.draw();
		if(pixel.getAlpha() > 0)
			pixel.draw();
	}

	public void pushDark(object _parent, bool _pushVoid) {
		pushes.AddLast(new CPush(_parent, _pushVoid, false, 0));
	}

	public void pushDark(object _parent) {
		pushes.AddLast(new CPush(_parent, false, false, 0));
	}

	public void restoreDark(object parent) {
		for(LinkedListNode<CPush> node = pushes.First;node != null;node = node.Next) {
			// Only the first match is removed, so a second request from the same owner stays in
			// the list.
			if(node.Value.parent == parent) {
				pushes.Remove(node);
				break;
			}
		}
		// The overlay takes the newest request's z only if locateDarkZ has set one on it;
		// otherwise it falls back to DB.LAYER_BLACK.
		if(pushes.Count > 0 && pushes.Last.Value.pushZ)
			pixel.setPositeZ(pushes.Last.Value.z);
		else
			pixel.setPositeZ(DB.LAYER_BLACK);
	}

	public void locateDarkZ(object parent, float newZ) {
		for(LinkedListNode<CPush> node = pushes.First;node != null;node = node.Next) {
			if(node.Value.parent == parent) {
				node.Value.z = newZ;
				node.Value.pushZ = true;
				break;
			}
		}
		if(pushes.Count > 0 && pushes.Last.Value.pushZ)
			pixel.setPositeZ(pushes.Last.Value.z);
		else
			pixel.setPositeZ(DB.LAYER_BLACK);
	}

	protected void setDarkCamera(Camera camera) {
		pixel.setCamera(camera);
	}

	private class CPush {
		public object parent;
		public bool pushZ;
		public float z;
		public bool pushVoid;

		public CPush(object _parent, bool _pushVoid, bool _pushZ, float _z) {
			parent = _parent;
			pushVoid = _pushVoid;
			pushZ = _pushZ;
			z = _z;
		}
	}
}
