/*
 * Keeps a linked list of sprites cloned from one template and scattered around the trace's
 * position. Each process call ages every particle by its scale and alpha speeds times the frame
 * delta, dropping those whose alpha or either scale falls to zero, and then, unless stopped, emits
 * new ones from a fractional per-second budget. Particles get the trace's graphics and camera when
 * made and again when those change; release frees them, then the template.
 */
using UnityEngine;
using System.Collections.Generic;

// a trail of sprite particles left behind the emitter (posite): each grows/shrinks and fades until it vanishes
public class CTrace : CPreDrawable
{
	/// <summary>
	/// Per-second rates added to the sprite's scale and alpha on each process step; both are drawn
	/// once, at emission.
	/// </summary>
	class CParticle
	{
		public CSprite sprite;
		public Vector2 scaleSpeed;
		public float alphaSpeed;
	}
	
	CSprite origin;
	/// <summary>
	/// anim stays -1 under the frame-range constructor, which makes emit set a random frame instead
	/// of playing an animation.
	/// </summary>
	int startFrame, framesCount, anim = -1;
	LinkedList<CParticle> particles = new LinkedList<CParticle>();
	bool stopped = false;
	float toEmit = 0;
	float minPerSecond = 10, maxPerSecond = 10;
	float minRadius = 0, maxRadius = 0;
	float minAlphaSpeed = 0, maxAlphaSpeed = 0;
	Vector2 minScale = Vector2.one, maxScale = Vector2.one;
	Vector2 minScaleSpeed = Vector2.zero, maxScaleSpeed = Vector2.zero;
	
	// particles show a random frame of [startFrame, startFrame + framesCount)
	public CTrace( string binName, string texName, int _startFrame, int _framesCount )
	{
		origin = new CSprite( binName, texName );
		startFrame = _startFrame;
		framesCount = Mathf.Max( _framesCount, 1 );
	}
	
	// particles play an animation
	public CTrace( string binName, string texName, int _anim )
	{
		origin = new CSprite( binName, texName );
		anim = _anim;
	}
	
	public override void release()
	{
		if ( isReleased() )
			return;
		foreach ( CParticle p in particles )
			p.sprite.release();
		particles.Clear();
		origin.release();
		base.release();
	}
	
	public void setMinPerSecond( float count ){ minPerSecond = count; }
	public void setMaxPerSecond( float count ){ maxPerSecond = count; }
	public void setMinRadius( float radius ){ minRadius = radius; }
	public void setMaxRadius( float radius ){ maxRadius = radius; }
	public void setMinScale( float x, float y ){ minScale = new Vector2( x, y ); }
	public void setMaxScale( float x, float y ){ maxScale = new Vector2( x, y ); }
	public void setMinScaleSpeed( float x, float y ){ minScaleSpeed = new Vector2( x, y ); }
	public void setMaxScaleSpeed( float x, float y ){ maxScaleSpeed = new Vector2( x, y ); }
	public void setMinAlphaSpeed( float speed ){ minAlphaSpeed = speed; }
	public void setMaxAlphaSpeed( float speed ){ maxAlphaSpeed = speed; }
	
	public void stop(){ stopped = true; }
	public bool isEnded(){ return stopped && particles.Count == 0; }
	
	public void process()
	{
		float delta = Timer.delta;
		LinkedListNode<CParticle> node = particles.First;
		while ( node != null )
		{
			// next is read first because removing the node clears its Next, which would end the
			// walk early.
			LinkedListNode<CParticle> next = node.Next;
			CParticle p = node.Value;
			Vector2 scale = p.sprite.getScale2() + p.scaleSpeed * delta;
			float alpha = p.sprite.getAlpha() + p.alphaSpeed * delta;
			// The new values are tested before being applied: alpha 0.1 with alphaSpeed -0.5 at
			// delta 0.25 gives -0.025, so the particle is removed without being drawn at that
			// value.
			if ( alpha <= 0 || scale.x <= 0 || scale.y <= 0 )
			{
				p.sprite.release();
				particles.Remove( node );
			}
			else
			{
				p.sprite.setScale2( scale );
				p.sprite.setAlpha( alpha );
				p.sprite.process( delta );
			}
			node = next;
		}
		if ( stopped )
			return;
		// At 10 per second and delta 0.016, each frame adds 0.16, so one particle comes out about
		// every seventh frame and the remainder carries over.
		toEmit += delta * Rand.getFloat( minPerSecond, maxPerSecond );
		for ( ; toEmit >= 1; toEmit -= 1 )
			emit();
	}
	
	public override void draw()
	{
		foreach ( CParticle p in particles )
			p.sprite.draw();
	}
	
	protected override void onChangeCamera()
	{
		foreach ( CParticle p in particles )
			p.sprite.setCamera( getCamera() );
	}
	
	protected override void onChangeGraphics()
	{
		foreach ( CParticle p in particles )
			p.sprite.setGraphics( getGraphics() );
	}
	
	void emit()
	{
		CParticle p = new CParticle();
		p.sprite = origin.cloneSprite();
		if ( anim >= 0 )
		{
			p.sprite.setAnim( anim );
			p.sprite.playAnim( true );
		}
		else
			p.sprite.setFrame( startFrame + Rand.getUInt( framesCount ) );
		p.sprite.setGraphics( getGraphics() );
		p.sprite.setCamera( getCamera() );
		// A uniform angle and a radius between minRadius and maxRadius put the particle on a ring;
		// with both radii 0 it starts exactly at the trace.
		float angle = Rand.getFloat( 0, 2.0f * Mathf.PI ), radius = Rand.getFloat( minRadius, maxRadius );
		p.sprite.setPosite( getPosite() + new Vector3( Mathf.Cos( angle ) * radius, Mathf.Sin( angle ) * radius, 0 ) );
		p.sprite.setScale2( Rand.getFloat( minScale.x, maxScale.x ), Rand.getFloat( minScale.y, maxScale.y ) );
		// Starts from the trace's alpha; a particle whose alpha and scale speeds are all zero or
		// above stays until release.
		p.sprite.setAlpha( getAlpha() );
		p.scaleSpeed = new Vector2( Rand.getFloat( minScaleSpeed.x, maxScaleSpeed.x ), Rand.getFloat( minScaleSpeed.y, maxScaleSpeed.y ) );
		p.alphaSpeed = Rand.getFloat( minAlphaSpeed, maxAlphaSpeed );
		particles.AddLast( p );
	}
}
