/*
 * Draws one frame of a CSpriteData as a mesh over a CTexture and steps through the data's
 * animations. init takes one use of the data and material from the meshes and materials managers,
 * and release returns them, so a clone holds its own use. process advances animFrame, an index
 * into data.animates[curAnim], and curFrame is the frame actually drawn. Size and bounds come from
 * the frame under the current transform.
 */
using UnityEngine;

// a framed, animated, transformable textured mesh (CSpriteData + CTexture)
public class CSprite : CPreDrawable, ISprite, IDrawable
{
	CSpriteData data;
	CTexture tex;
	Material material;
	E_TRANSFORM trans = E_TRANSFORM.NONE;
	
	int curFrame = 0;
	/// <summary>
	/// -1 means no animation chosen; process and getCurAnimFramesCount check for it.
	/// </summary>
	int curAnim = -1;
	int animFrame = 0;
	int animStep = 1;	// +1 forward, -1 back (ping-pong)
	float animTime = 0;
	float animSpeed = 1;
	bool playing = false;
	bool paused = false;
	bool ended = false;
	bool looped = false;
	/// <summary>
	/// When false, the animation plays forward and then back again.
	/// </summary>
	bool fronted = true;
	
	public CSprite( string spriteName, string texName )
	{
		init( Fwk.getResMgr().getResource( spriteName ).getSprite(), Fwk.getResMgr().getResource( texName ).getTexture() );
	}
	
	CSprite( CSpriteData _data, CTexture _tex )
	{
		init( _data, _tex );
	}
	
	void init( CSpriteData _data, CTexture _tex )
	{
		data = _data;
		tex = _tex;
		Fwk.getMeshesMgr().useData( data );
		material = Fwk.getMaterialsMgr().useMaterial( tex );
	}
	
	public override void release()
	{
		if ( isReleased() )
			return;
		Fwk.getMeshesMgr().unuseData( data );
		Fwk.getMaterialsMgr().unuseMaterial( material );
		base.release();
	}
	
	public CSprite cloneSprite()
	{
		// The clone shares data and texture but copies only the frame; animation state, colour and
		// transform start fresh.
		CSprite sprite = new CSprite( data, tex );
		sprite.setFrame( curFrame );
		return sprite;
	}
	
	public override void draw()
	{
		// A sprite with alpha 0 or less is skipped entirely.
		if ( getAlpha() <= 0 )
			return;
		// The meshes are built per data, texture and transform, one per frame, indexed by
		// curFrame.
		Mesh[] meshes = Fwk.getMeshesMgr().getMeshes( data, tex, trans );
		Graphics.DrawMesh( meshes[ curFrame ], buildMatrix( tex.isFiltering() ), getDrawMaterial( material ), 0, getCamera() );
	}
	
	public void setColor( float r, float g, float b, float a ){ setColor( new Color( r, g, b, a ) ); }
	
	// --frames and animations
	public int getFramesCount(){ return data.frames.Length; }
	public int getAnimsCount(){ return data.animates.Length; }
	public int getCurFrame(){ return curFrame; }
	public int getCurAnim(){ return curAnim; }
	public int getCurAnimFrame(){ return animFrame; }
	public int getCurAnimFramesCount(){ return curAnim < 0 ? 0 : data.animates[ curAnim ].Length; }
	public int getAnimFramesCount( int anim ){ return data.animates[ anim ].Length; }
	public int getAnimFrame( int anim, int index ){ return data.animates[ anim ][ index ]; }
	public float getAnimTime( int anim ){ return data.times[ anim ]; }
	public float getAnimSumTime( int anim ){ return data.times[ anim ] * data.animates[ anim ].Length; }
	public float getAnimSpeed(){ return animSpeed; }
	public void setAnimSpeed( float speed ){ animSpeed = speed; }
	
	// shows a frame and stops the animation
	public void setFrame( int newFrame )
	{
		// curAnim is kept, so playAnim() can restart the same animation.
		curFrame = newFrame;
		playing = false;
	}
	
	// selects an animation from its first frame; playing goes on
	public void setAnim( int _curAnim )
	{
		// The index isn't checked; an out-of-range one throws when setAnimFrame reads
		// data.animates.
		curAnim = _curAnim;
		ended = false;
		animStep = 1;
		setAnimFrame( 0 );
	}
	
	public void setAnimFrame( int newFrame )
	{
		animFrame = newFrame;
		animTime = 0;
		// Requires curAnim >= 0, else the lookup throws.
		curFrame = data.animates[ curAnim ][ animFrame ];
	}
	
	// plays the last animation again from its start
	public void playAnim()
	{
		// Restarts using the looped and fronted flags of the previous play.
		if ( curAnim >= 0 )
			setAnimFrame( 0 );
		animStep = 1;
		playAnim( looped, fronted );
	}
	
	public void playAnim( bool _looped ){ playAnim( _looped, true ); }
	
	// goes on from the current anim frame (from the start if the animation had ended)
	public void playAnim( bool _looped, bool _fronted )
	{
		if ( ended && curAnim >= 0 )
		{
			animStep = 1;
			setAnimFrame( 0 );
		}
		looped = _looped;
		fronted = _fronted;
		playing = true;
		paused = false;
		ended = false;
	}
	
	public void stopAnim(){ playing = false; }
	public void pauseAnim(){ paused = true; }
	public void resumeAnim(){ paused = false; }
	public bool isAnimPlaying(){ return playing; }
	public bool isAnimLooped(){ return looped; }
	public bool isAnimFronted(){ return fronted; }
	public bool isAnimEnded(){ return ended; }
	
	public virtual void process(){ process( Timer.delta ); }
	
	public void process( float delta )
	{
		if ( !playing || paused || curAnim < 0 )
			return;
		int count = data.animates[ curAnim ].Length;
		float frameTime = data.times[ curAnim ];
		// With delta 0.25 and frameTime 0.1 the loop below steps two frames and leaves 0.05.
		animTime += delta * animSpeed;
		while ( playing && animTime >= frameTime )
		{
			// A zero frame time resets the timer and breaks below after one step, so the loop
			// can't spin forever.
			animTime = frameTime > 0 ? animTime - frameTime : 0;
			int next = animFrame + animStep;
			if ( next >= count || next < 0 )
			{
				// Count 3, not fronted: 0 1 2 1 0; then, if looped, 1 2 1 0 and so on, else it
				// ends on frame 0.
				if ( !fronted && animStep > 0 && count > 1 )
				{
					animStep = -1;
					// count > 1 keeps next from going to -1 on a single-frame animation.
					next = count - 2;
				}
				else if ( looped )
				{
					animStep = 1;
					// Fronted and looped plays 0 1 2 0 1 2; a ping-pong resumes at index 1 so
					// frame 0 isn't shown twice.
					next = fronted ? 0 : Mathf.Min( 1, count - 1 );
				}
				else
				{
					playing = false;
					ended = true;
					break;
				}
			}
			animFrame = next;
			curFrame = data.animates[ curAnim ][ animFrame ];
			if ( frameTime <= 0 )
				break;
		}
	}
	
	// --transform
	public void setTransform( E_TRANSFORM _trans )
	{
		trans = _trans;
		onChangeTransform();
	}
	
	public E_TRANSFORM getTransform(){ return trans; }
	protected virtual void onChangeTransform(){}
	
	// --metrics of a frame under the current transform, relative to posite, unscaled
	public override Vector3 getSize(){ return getFrameSize( curFrame ); }
	public override Vector3 getMin(){ return getFrameMin( curFrame ); }
	
	public Vector3 getFrameSize( int frameNum )
	{
		// Bounds are recomputed on each call; the max and center getters compute them twice.
		Vector2 min, max;
		MeshBuilder.getBounds( data.frames[ frameNum ], trans, out min, out max );
		return max - min;
	}
	
	public Vector3 getFrameMin( int frameNum )
	{
		Vector2 min, max;
		MeshBuilder.getBounds( data.frames[ frameNum ], trans, out min, out max );
		return min;
	}
	
	public Vector2 getFrameSize2( int frameNum ){ return getFrameSize( frameNum ); }
	public float getFrameSizeX( int frameNum ){ return getFrameSize( frameNum ).x; }
	public float getFrameSizeY( int frameNum ){ return getFrameSize( frameNum ).y; }
	/// <summary>
	/// Sprites are flat, so every z metric is 0.
	/// </summary>
	public float getFrameSizeZ( int frameNum ){ return 0; }
	public Vector2 getFrameMin2( int frameNum ){ return getFrameMin( frameNum ); }
	public float getFrameMinX( int frameNum ){ return getFrameMin( frameNum ).x; }
	public float getFrameMinY( int frameNum ){ return getFrameMin( frameNum ).y; }
	public float getFrameMinZ( int frameNum ){ return 0; }
	public Vector3 getFrameMax( int frameNum ){ return getFrameMin( frameNum ) + getFrameSize( frameNum ); }
	public Vector2 getFrameMax2( int frameNum ){ return getFrameMax( frameNum ); }
	public float getFrameMaxX( int frameNum ){ return getFrameMax( frameNum ).x; }
	public float getFrameMaxY( int frameNum ){ return getFrameMax( frameNum ).y; }
	public float getFrameMaxZ( int frameNum ){ return 0; }
	public Vector3 getFrameCenter( int frameNum ){ return getFrameMin( frameNum ) + getFrameSize( frameNum ) * 0.5f; }
	public Vector2 getFrameCenter2( int frameNum ){ return getFrameCenter( frameNum ); }
	public float getFrameCenterX( int frameNum ){ return getFrameCenter( frameNum ).x; }
	public float getFrameCenterY( int frameNum ){ return getFrameCenter( frameNum ).y; }
	public float getFrameCenterZ( int frameNum ){ return 0; }
}
