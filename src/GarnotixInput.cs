/*
 * Filters mouse and single-touch input into delayed press, hold and release queries kept in static
 * state. Tick must run once per frame before any query; it records where and when a press started
 * and tracks per-frame movement. After 0.15 seconds of holding it raises a one-Tick press event.
 * More than one touch marks multiple fingers down, which suppresses the hold and release results.
 */
using UnityEngine;


public class GarnotixInput : MonoBehaviour
{
    public static bool wasHoveredObject;
	static float timeDelay = 0.15f;
	static float timeFirstFingerDown = 0;

	static int frameDelay = 2;
	static int frameFirstFingerDown = 0;

	public static bool multipleFingersDown = false;

	static float lastSingleFingerTime = 0;
	static int lastSingleFingerFrame = 0;
	public static Vector3 positionOnDown = Vector3.zero;
	public static Vector3 lastPosition = Vector3.zero;

	public static Vector3 fingerOneDelta = Vector3.zero;

	public static int framesDeltaWasZero = 0;
	public static float durationDeltaWasZero = 0;
	
	public static Vector3 fingerOneDeltaDuringDelay = Vector3.zero;
	public static Vector3 fingerOneDeltaDuringDelayTime = Vector3.zero;

	public static float maxMoveDistanceDuringDelay = 10.0f;

	static bool mouseButtonDown = false;
	static bool mouseButtonWasDown = false;

	static bool didMouseMove = false;

	//Helper function to describe states clearly for myself.  Call this once per Update
	public static void Tick()
	{
		// The previous press event is cleared first so GetMouseButtonDown is true for only one
		// Tick; mouseButtonWasDown stays set until release so the event fires once per press.
		if( mouseButtonDown ) mouseButtonDown = false;
		if( ! Input.GetMouseButton( 0 ) ) mouseButtonWasDown = false;

        if (Input.GetMouseButtonDown(0))
        {
            frameFirstFingerDown = Time.frameCount;
            timeFirstFingerDown = GarnotixTimer.time;
            positionOnDown = Input.mousePosition;
            wasHoveredObject = UICamera.hoveredObject != null;
            fingerOneDeltaDuringDelay = Vector3.zero;
            lastPosition = Input.mousePosition;

            didMouseMove = false;
        }

		if( Input.touchCount > 1 )
		{
			frameFirstFingerDown = 0;
			timeFirstFingerDown = 0;

			multipleFingersDown = true;
		}
        else if (Input.touchCount == 1 || ((Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer) && Input.GetMouseButton(0)))
		{
			lastSingleFingerFrame = Time.frameCount;
			lastSingleFingerTime = GarnotixTimer.time;

			// Previous minus current position, so the delta points opposite to the movement.
			fingerOneDelta = lastPosition - Input.mousePosition;

            Vector3 downToNow = positionOnDown - Input.mousePosition;

            // Once the pointer is more than 10 units from the press point on either axis,
            // didMouseMove stays true until the next press.
            if (Mathf.Abs(downToNow.x) > maxMoveDistanceDuringDelay || Mathf.Abs(downToNow.y) > maxMoveDistanceDuringDelay)
            {
                didMouseMove = true;
            }

			// Movement is summed over the first two frames and over the first 0.15 seconds; only
			// the time-based sum is read, by FingerMovedOnFirstDown.
			if( Time.frameCount - frameFirstFingerDown < frameDelay )
			{
				fingerOneDeltaDuringDelay += fingerOneDelta;
			}
			if( GarnotixTimer.time - timeFirstFingerDown < timeDelay )
			{
				fingerOneDeltaDuringDelayTime += fingerOneDelta;
			}
			
			// Counts consecutive frames and seconds without motion; any movement resets both.
			if( fingerOneDelta == Vector3.zero )
			{
				++ framesDeltaWasZero;
			}
			else
			{
				framesDeltaWasZero = 0;
			}

            if (fingerOneDelta == Vector3.zero)
			{
				durationDeltaWasZero += GarnotixTimer.deltaTime;
			}
            else
            {
                durationDeltaWasZero = 0;
            }

            lastPosition = Input.mousePosition;

            // Example: pressed at time 3.00, the event fires on the first Tick at or after 3.15
            // while still held.
            if (!mouseButtonWasDown && GarnotixTimer.time - timeFirstFingerDown >= timeDelay)
            {
                mouseButtonDown = true;
                mouseButtonWasDown = true;
            }

		}
		else
		{
			multipleFingersDown = false;

			fingerOneDeltaDuringDelay = Vector3.zero;
			fingerOneDeltaDuringDelayTime = Vector3.zero;
		}
	}

	public static bool GetMouseButtonDown()
	{
		if( mouseButtonDown) return true;
		return false;
	}

	public static bool GetMouseButton()
	{
		// True only when Tick recorded a single finger at the current time and the press is at
		// least 0.15 seconds old.
		if( lastSingleFingerTime >= GarnotixTimer.time && !multipleFingersDown && GarnotixTimer.time - timeFirstFingerDown >= timeDelay )
		{
			// if the last single finger frame was the same frame as this check, and only a single finger is down, and you don't immediatly delay
			return true;
		}
		
		return false;
	}

	public static bool GetMouseButtonUp()
	{
		// True in the frame after the last single-finger frame, which after a release is the first
		// frame without one; needs Tick to have run this frame.
		if( lastSingleFingerFrame == Time.frameCount-1 && !multipleFingersDown )
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Compares movement summed during the first 0.15 seconds, per axis, against the 10-unit limit;
	/// the sum is zeroed whenever no finger is down.
	/// </summary>
	public static bool FingerMovedOnFirstDown()
	{
		if( Mathf.Abs( fingerOneDeltaDuringDelayTime.x ) > maxMoveDistanceDuringDelay )
		{
			return true;
		}
		
		if( Mathf.Abs( fingerOneDeltaDuringDelayTime.y ) > maxMoveDistanceDuringDelay )
		{
			return true;
		}

		return false;
	}

	public static bool FingerMovedSinceFirstDown()
	{
		return didMouseMove;
	}
}
