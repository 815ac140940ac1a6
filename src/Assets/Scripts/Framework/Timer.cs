using UnityEngine;

public static class Timer
{
	static bool manual;
	static float manualDelta;
	
	// seconds of the frame; fixed while a manual (frameless) simulation runs
	public static float delta { get { return manual ? manualDelta : Time.deltaTime; } }
	public static float time { get { return Time.time; } }
	
	public static void enableManual( float frameDelta )
	{
		manual = true;
		manualDelta = frameDelta;
	}
	
	public static void disableManual(){ manual = false; }
}
