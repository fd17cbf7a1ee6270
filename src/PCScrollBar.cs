/*
 * Moves a draggable handle along one local axis (x when usesXAxis is set, otherwise y) between
 * lowerRange and upperRange, and reports its place as a 0 to 1 fraction. Each frame, mouse
 * dragging and the scroll wheel move it and the result is clamped. While it is dragged, the
 * PCGunCamera instance is disabled, and it is enabled again when the mouse button is released.
 */
using UnityEngine;

public class PCScrollBar : MonoBehaviour 
{
	public float lowerRange = -170.0f;
	public float upperRange = 170.0f;
	
	public bool topToBottom = true;
	public float mWheelSpeed = 30.0f;
	
	public bool usesXAxis;
	
	private bool grabbed;
	private float currPos;
	
	public Camera uiCam;

	void Awake () {
	}

	/// <summary>
	/// The getter reads currPos, which is refreshed only by Update and ResetToTop, so a read right
	/// after a set returns the old value until the next Update.
	/// </summary>
	public float ScrollPoint
	{
		get
		{
			// With topToBottom, upperRange maps to 0 and lowerRange to 1; with the defaults,
			// currPos 0 gives 0.5.
			if( topToBottom )
				return Mathf.InverseLerp( upperRange, lowerRange, currPos );
			
			return Mathf.InverseLerp( lowerRange, upperRange, currPos );
		}
		set
		{
			if( usesXAxis )
			{
				if( topToBottom )
					transform.localPosition = new Vector3( Mathf.Lerp( upperRange, lowerRange, value ), transform.localPosition.y, transform.localPosition.z);
				else
					transform.localPosition = new Vector3( Mathf.Lerp( lowerRange, upperRange, value ), transform.localPosition.y, transform.localPosition.z);
			}
			else
			{
				if( topToBottom )
					transform.localPosition = new Vector3( transform.localPosition.x, Mathf.Lerp( upperRange, lowerRange, value ), transform.localPosition.z);
				else
					transform.localPosition = new Vector3( transform.localPosition.x, Mathf.Lerp( lowerRange, upperRange, value ), transform.localPosition.z);
			}
		}
	}
	
	void Update()
	{
		Vector3 pos = transform.localPosition;
		
		if( usesXAxis )
			currPos = transform.localPosition.x;
		else
			currPos = transform.localPosition.y;
		
		if( grabbed )
		{
			// Releasing the button ends the drag and returns early, skipping the wheel and clamp
			// steps for this frame.
			if( Input.GetMouseButtonUp(0) )
			{
				grabbed = false;
				PCGunCamera.instance.enabled = true;;
				return;
			}
			
			Vector3 mPos = new Vector3( Input.mousePosition.x, Input.mousePosition.y, transform.position.z );
			Vector3 newPos = uiCam.ScreenToWorldPoint(mPos);
			
			// Only the drag axis is taken from the mouse point; the other world coordinates stay
			// as they were.
			if( usesXAxis )
			{
				newPos = new Vector3( newPos.x, transform.position.y, transform.position.z );
				transform.position = newPos;
				currPos = transform.localPosition.x;
			}
			else
			{
				newPos = new Vector3( transform.position.x , newPos.y, transform.position.z );
				transform.position = newPos;
				currPos = transform.localPosition.y;
			}	
		}
		
		//Support scrolling with mouse wheel
		currPos += Input.GetAxisRaw("Mouse ScrollWheel") * mWheelSpeed;

		// Keeps both drag and wheel within range; for example, a wheel value of 0.1 times 30 adds
		// 3, and at 169 the result is clamped to 170.
		currPos = Mathf.Clamp( currPos, lowerRange, upperRange);
		
		
		if( usesXAxis )
		{
			transform.localPosition = new Vector3( currPos, pos.y, pos.z );
		}
		else
		{
			transform.localPosition = new Vector3( pos.x, currPos, pos.z );
		}
	}

	public void ResetToTop()
	{
		Debug.Log("reset To Top");
		currPos = upperRange;
		transform.localPosition = new Vector3(transform.localPosition.x, currPos, transform.position.z);
	}

	void OnMouseDown()
	{
		// Runs when this object's collider is clicked; becomeGrabbed starts the same drag from
		// code.
		grabbed = true;
		PCGunCamera.instance.enabled = false;
	}

	public void becomeGrabbed()
	{
		grabbed = true;
		PCGunCamera.instance.enabled = false;
	}
}
