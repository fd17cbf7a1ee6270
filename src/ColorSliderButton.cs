/*
 * Switches a slider between normal button navigation and D-pad scrolling, and moves the color
 * picker's selection icon onto it. Clicking flips UIButtonKeys.isActive; while it is off, Update
 * scrolls with the D-pad and keeps the icon on this button.
 */
using UnityEngine;

public class ColorSliderButton : MonoBehaviour {

	PCScrollBar scrollBar;
	UIButtonKeys buttonKeys;
	public PCColorPicker colorPicker;

	void Awake()
	{
		scrollBar = this.GetComponent<PCScrollBar>();
		buttonKeys = this.GetComponent<UIButtonKeys>();
	}

	void OnClick()
	{
		buttonKeys.isActive = !buttonKeys.isActive;
		// Green marks D-pad scrolling mode and white marks normal navigation.
		colorPicker.selectionIcon.color = buttonKeys.isActive ? Color.white : Color.green;
	}

	void OnSelect()
	{
		if( colorPicker.selectionIcon )
		{
			if(!colorPicker.selectionIcon.gameObject.activeSelf)
				colorPicker.selectionIcon.gameObject.SetActive(true );

			Vector3 tmp = this.gameObject.transform.localPosition;		
			Vector3 tmpScale = this.gameObject.transform.localScale;
			// Reparenting first makes the copied local position and scale mean the same space for
			// the icon.
			colorPicker.selectionIcon.transform.parent = this.transform.parent;	//-Make into a sibling object.

			tmp.z+=1;
			colorPicker.selectionIcon.transform.localPosition = tmp;
			colorPicker.selectionIcon.transform.localScale = tmpScale * 1.4f;
		}
	}

	void Update()
	{
		if( !buttonKeys.isActive )
		{
			ControllerAxisManager.ControllerAxis axis = ControllerAxisManager.GetAxis( ControllerAxisManager.Axis.D_Pad_X_Axis );
			if( axis.PositiveAxis || axis.NegativeAxis )
			{
				int sign = axis.NegativeAxis ? -1 : 1;
				// The step is per frame, not time-based: holding for 100 frames moves ScrollPoint
				// by 0.5.
				scrollBar.ScrollPoint += sign*.005f;
				Vector3 tmp = this.gameObject.transform.localPosition;
				tmp.z+=1;
				colorPicker.selectionIcon.transform.localPosition = tmp;
			}
		}
	}
}
