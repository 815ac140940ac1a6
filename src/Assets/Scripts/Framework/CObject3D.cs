/*
 * Every setter funnels into setPosite(Vector3) or setScale(Vector3), so a subclass sees each
 * change through the virtual hooks and can adjust the value or move attached objects. Size and min
 * come from subclass overrides, and the max, centre and 2D getters are derived from them on each
 * call. isCrossed2 compares boxes in world space using posite and scale, but not rotation.
 */
using UnityEngine;

// position, scale and rotation with change hooks; metrics are local (relative to posite), unscaled
public class CObject3D : CRelator, IObject3D
{
	Vector3 posite = Vector3.zero;
	Vector3 scale = Vector3.one;
	float rotate2 = 0;
	
	public CObject3D(){}
	
	// the base hooks store the values: subclasses may edit them before calling base
	protected virtual void onChangePosite( ref Vector3 p ){ posite = p; }
	protected virtual void onChangeScale( ref Vector3 s ){ scale = s; }
	
	/// <summary>
	/// Reruns the posite hook with the current value, so a subclass repositions the objects it
	/// attaches, as CBonusButton does after creating its ticket.
	/// </summary>
	public void repeatPosite(){ setPosite( posite ); }
	
	public void setPosite( float x, float y, float z ){ setPosite( new Vector3( x, y, z ) ); }
	public void setPosite( Vector3 _posite ){ onChangePosite( ref _posite ); }
	/// <summary>
	/// The 2D setters keep the current z; likewise, setScale2 and setEqualScale2 keep scale.z.
	/// </summary>
	public void setPosite2( Vector2 _posite ){ setPosite( _posite.x, _posite.y, posite.z ); }
	public void setPosite2( float x, float y ){ setPosite( x, y, posite.z ); }
	public void setPositeX( float x ){ setPosite( x, posite.y, posite.z ); }
	public void setPositeY( float y ){ setPosite( posite.x, y, posite.z ); }
	public void setPositeZ( float z ){ setPosite( posite.x, posite.y, z ); }
	public Vector3 getPosite(){ return posite; }
	public Vector2 getPosite2(){ return new Vector2( posite.x, posite.y ); }
	public float getPositeX(){ return posite.x; }
	public float getPositeY(){ return posite.y; }
	public float getPositeZ(){ return posite.z; }
	
	public void setScale( float x, float y, float z ){ setScale( new Vector3( x, y, z ) ); }
	public void setScale( Vector3 _scale ){ onChangeScale( ref _scale ); }
	public void setScale2( Vector2 _scale ){ setScale( _scale.x, _scale.y, scale.z ); }
	public void setScale2( float x, float y ){ setScale( x, y, scale.z ); }
	public void setScaleX( float x ){ setScale( x, scale.y, scale.z ); }
	public void setScaleY( float y ){ setScale( scale.x, y, scale.z ); }
	public void setEqualScale( float _scale ){ setScale( _scale, _scale, _scale ); }
	public void setEqualScale2( float _scale ){ setScale( _scale, _scale, scale.z ); }
	public Vector3 getScale(){ return scale; }
	public Vector2 getScale2(){ return new Vector2( scale.x, scale.y ); }
	public float getScaleX(){ return scale.x; }
	public float getScaleY(){ return scale.y; }
	public float getScaleZ(){ return scale.z; }
	
	// clockwise-positive degrees in [0,360)
	public void setRotate2( float _rotate )
	{
		// Example: -90 gives -90 % 360 = -90, then 270; 725 gives 5.
		rotate2 = _rotate % 360.0f;
		if ( rotate2 < 0 )
			rotate2 += 360.0f;
	}
	
	public float getRotate2(){ return rotate2; }
	/// <summary>
	/// Unity's z angle is counterclockwise, hence the sign flip: rotate2 90 becomes Euler z -90,
	/// read back as 270, and setRotate2(-270) gives 90 again.
	/// </summary>
	public void setRotate( Quaternion _rotate ){ setRotate2( -_rotate.eulerAngles.z ); }
	public Quaternion getRotate(){ return Quaternion.Euler( 0, 0, -rotate2 ); }
	
	public virtual Vector3 getSize(){ return Vector3.zero; }
	public virtual Vector3 getMin(){ return Vector3.zero; }
	
	public Vector2 getSize2(){ Vector3 v = getSize(); return new Vector2( v.x, v.y ); }
	public float getSizeX(){ return getSize().x; }
	public float getSizeY(){ return getSize().y; }
	public float getSizeZ(){ return getSize().z; }
	public Vector2 getMin2(){ Vector3 v = getMin(); return new Vector2( v.x, v.y ); }
	public float getMinX(){ return getMin().x; }
	public float getMinY(){ return getMin().y; }
	public float getMinZ(){ return getMin().z; }
	/// <summary>
	/// Local and unscaled, like min and size.
	/// </summary>
	public Vector3 getMax(){ return getMin() + getSize(); }
	public Vector2 getMax2(){ Vector3 v = getMax(); return new Vector2( v.x, v.y ); }
	public float getMaxX(){ return getMax().x; }
	public float getMaxY(){ return getMax().y; }
	public float getMaxZ(){ return getMax().z; }
	public Vector3 getCenter(){ return getMin() + getSize() * 0.5f; }
	public Vector2 getCenter2(){ Vector3 v = getCenter(); return new Vector2( v.x, v.y ); }
	public float getCenterX(){ return getCenter().x; }
	public float getCenterY(){ return getCenter().y; }
	public float getCenterZ(){ return getCenter().z; }
	
	// RECTANGLE: world boxes overlap; CIRCLE: the circles round the boxes meet; CIRCLE_CENTER: obj's centre is in this circle
	public bool isCrossed2( CObject3D obj, E_CROSS cross )
	{
		Vector2 aMin, aMax, bMin, bMax;
		getWorldBox( out aMin, out aMax );
		obj.getWorldBox( out bMin, out bMax );
		if ( cross == E_CROSS.RECTANGLE )
			return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y;
		// Distance between box centres; this object's radius is half its larger side, so a 40x20
		// box has radius 20.
		float distance = ( ( aMin + aMax ) * 0.5f - ( bMin + bMax ) * 0.5f ).magnitude;
		float radius = Mathf.Max( aMax.x - aMin.x, aMax.y - aMin.y ) * 0.5f;
		if ( cross == E_CROSS.CIRCLE_CENTER )
			return distance <= radius;
		// CIRCLE adds the other radius: radii 20 and 10 with centres 25 apart are crossed.
		return distance <= radius + Mathf.Max( bMax.x - bMin.x, bMax.y - bMin.y ) * 0.5f;
	}
	
	void getWorldBox( out Vector2 min, out Vector2 max )
	{
		// Local metrics are scaled and then offset by posite.
		Vector2 a = getPosite2() + Vector2.Scale( getMin2(), getScale2() );
		Vector2 b = getPosite2() + Vector2.Scale( getMax2(), getScale2() );
		// Sorting the corners keeps min below max when a scale is negative and flips the box.
		min = new Vector2( Mathf.Min( a.x, b.x ), Mathf.Min( a.y, b.y ) );
		max = new Vector2( Mathf.Max( a.x, b.x ), Mathf.Max( a.y, b.y ) );
	}
}
