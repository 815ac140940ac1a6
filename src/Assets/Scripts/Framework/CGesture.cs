/*
 * Holder for a touch position and its movement delta, both starting at zero.
 */
using UnityEngine;

public class CGesture
{
	public Vector2 posite;
	public Vector2 delta;
	
	public CGesture(){}
}
