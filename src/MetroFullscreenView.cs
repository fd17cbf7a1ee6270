/*
 * Zooms a view into a fullscreen state and back; while fullscreen, drag, multi-finger drag, pinch
 * and scroll-wheel input move, rotate and scale a focus object. SetFullscreen is the gate. It
 * checks the slider's current panel and that the focus has a Gun component, then adds or removes
 * the gesture handlers, hides or shows text and listed objects, and records itself in the static
 * ActiveInstance. Every frame, Update eases the view and focus toward their fullscreen targets, or
 * back to the transforms captured in Start and SetFocus. Views that are not fullscreen read
 * ActiveInstance to hide their own text while another view is fullscreen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MetroFullscreenView : MonoBehaviour
{
	/// <summary>
	/// Holds the view that is currently fullscreen and is cleared on exit; each instance's Update
	/// reads it to decide whether its text should show.
	/// </summary>
	public static MetroFullscreenView ActiveInstance;

	private const float doubleClickTime = 0.5f;

	public GameObject stats;

	public GameObject activateButton;

	public GameObject title;

	public GameObject description;

	public const bool lockedPosition = true;

	private Vector3 oldPos;

	private Vector3 oldScale;

	private Vector3 fullScale;

	private Vector3 fullPos;

	public float scaleSpeed = 8f;

	public GameObject focus;

	private Vector3 startPos;

	private Vector3 viewPos;

	private Vector3 startScale;

	private Vector3 viewScale;

	private Quaternion startRotation;

	[NonSerialized]
	public bool isFullscreen;

	public bool rotate = true;

	private Vector3 oldTouchPos;

	private float lastUp;

	public MetroFullScreenButton onButton;

	public MetroFullScreenButton offButton;

	public Transform myDetailPanel;

	public List<GameObject> stuffToDeactivate;

	/// <summary>
	/// Set once the user drags in fullscreen; from then on Update stops snapping the focus x back
	/// to viewPos.x.
	/// </summary>
	private bool hasMoved;

	/// <summary>
	/// Limits for dragging the focus's local position; while a picker is open the lower y limit is
	/// raised by 300.
	/// </summary>
	private float minX = -20f;

	private float maxX = 1000f;

	private float minY = -700f;

	private float maxY = -100f;

	/// <summary>
	/// Uniform focus scale range shared by pinch and scroll-wheel zoom.
	/// </summary>
	private float minScale = 900f;

	private float maxScale = 3000f;

	/// <summary>
	/// Decided at each drag start and kept for the whole drag.
	/// </summary>
	private bool dragAllowed = true;

	private void Start()
	{
		// Captures the resting transform that Update eases back to when not fullscreen; fullScale
		// is four times it, e.g. scale 1 becomes 4.
		this.oldPos = base.transform.localPosition;
		this.oldScale = base.transform.localScale;
		this.fullScale = this.oldScale * 4f;
		this.fullPos = new Vector3(0f, 0f, -0.35f);
		this.SetFocus(this.focus);
		if (base.transform.parent != null)
		{
			if (base.transform.parent.parent != null)
			{
				// Stats and ActivateButton are searched under the grandparent, while Title and
				// Description are searched under the parent.
				this.stats = MetroHelper.GetChild(base.transform.parent.parent, "Stats").gameObject;
				if (MetroHelper.GetChild(base.transform.parent.parent, "ActivateButton") != null)
				{
					this.activateButton = MetroHelper.GetChild(base.transform.parent.parent, "ActivateButton").gameObject;
				}
			}
			if (MetroHelper.GetChild(base.transform.parent, "Title") != null)
			{
				this.title = MetroHelper.GetChild(base.transform.parent, "Title").gameObject;
			}
			if (MetroHelper.GetChild(base.transform.parent, "Description") != null)
			{
				this.description = MetroHelper.GetChild(base.transform.parent, "Description").gameObject;
			}
		}
	}

	public void SetFocus(GameObject aFocus)
	{
		if (aFocus)
		{
			this.focus = aFocus;
			// These start values are what Update restores when leaving fullscreen, so they must be
			// captured before the focus is moved.
			this.startPos = this.focus.transform.localPosition;
			this.startScale = this.focus.transform.localScale;
			float x = this.focus.transform.localPosition.x;
			// Without a detail panel, the view x has a floor of 550, e.g. a focus at x 300 is
			// shown at (550, -384, -1200).
			if (x < 550f && this.myDetailPanel == null)
			{
				x = 550f;
			}
			this.viewPos = new Vector3(x, -384f, -1200f);
			this.viewScale = this.startScale * 1.1f;
			this.startRotation = this.focus.transform.rotation;
		}
	}

	private void Update()
	{
		this.lastUp += Time.deltaTime;
		if (this.isFullscreen)
		{
			// A Lerp factor of scaleSpeed times deltaTime closes a fixed share of the remaining
			// gap each frame, e.g. 8 times 0.016 is about 13 percent, which gives an ease-out.
			base.transform.localScale = Vector3.Lerp(base.transform.localScale, this.fullScale, this.scaleSpeed * Time.deltaTime);
			base.transform.position = Vector3.Lerp(base.transform.position, this.fullPos, this.scaleSpeed * Time.deltaTime);
			if (this.focus)
			{
				Vector3 a = Vector3.Lerp(this.focus.transform.localPosition, this.viewPos, this.scaleSpeed * Time.deltaTime);
				// Only z eases toward viewPos. The y value stays where dragging left it, and x
				// snaps to viewPos.x until the user has dragged.
				float x = this.viewPos.x;
				if (this.hasMoved)
				{
					x = this.focus.transform.localPosition.x;
				}
				this.focus.transform.localPosition = new Vector3(x, this.focus.transform.localPosition.y, a.z);
				if (this.rotate)
				{
					float scale = this.focus.transform.localScale.x;
					// Each scroll unit changes the scale by 500, e.g. 1000 plus 0.1 times 500
					// gives 1050, which is then clamped to 900..3000.
					scale += Input.GetAxis("Mouse ScrollWheel") * 500f;
					scale = Mathf.Clamp(scale, this.minScale, this.maxScale);
					this.focus.transform.localScale = new Vector3(scale, scale, scale);
				}
			}
			this.oldTouchPos = Input.mousePosition;
		}
		else
		{
			base.transform.localScale = Vector3.Lerp(base.transform.localScale, this.oldScale, this.scaleSpeed * Time.deltaTime);
			base.transform.localPosition = Vector3.Lerp(base.transform.localPosition, this.oldPos, this.scaleSpeed * Time.deltaTime);
			if (this.focus)
			{
				this.focus.transform.localPosition = Vector3.Lerp(this.focus.transform.localPosition, this.startPos, this.scaleSpeed * Time.deltaTime);
				this.focus.transform.localScale = Vector3.Lerp(this.focus.transform.localScale, this.startScale, this.scaleSpeed * Time.deltaTime);
				this.focus.transform.rotation = Quaternion.Lerp(this.focus.transform.rotation, this.startRotation, this.scaleSpeed * Time.deltaTime);
			}
			// Text is shown again only when no view is fullscreen and hidden while another view
			// is; it switches only when the stats state differs, so this does not run every frame.
			if (MetroFullscreenView.ActiveInstance == null && this.stats != null && !this.stats.activeSelf)
			{
				this.setActiveTextStuff(true);
			}
			else if (MetroFullscreenView.ActiveInstance != null && this.stats != null && this.stats.activeSelf)
			{
				this.setActiveTextStuff(false);
			}
		}
	}

	public void SetFullscreen(bool aFullscreen)
	{
		// Reset even when the checks below return early.
		this.hasMoved = false;
		// The call is ignored when this view belongs to a detail panel that is not the slider's
		// current panel, or when the focus has no Gun component.
		if (this.myDetailPanel != null && MetroUISlider.Instance.GetCurrPanel() != this.myDetailPanel.name)
		{
			return;
		}
		if (this.focus != null && this.focus.GetComponent<Gun>() == null)
		{
			return;
		}
		if (aFullscreen)
		{
			this.onButton.gameObject.SetActive(false);
			this.offButton.gameObject.SetActive(true);
			// Each call with true adds the handlers and each call with false removes them, so
			// calls must alternate to keep one subscription per handler.
			Gesture.onDraggingStartE += new Gesture.DraggingStartHandler(this.OnDraggingStart);
			Gesture.onDraggingE += new Gesture.DraggingHandler(this.OnDragging);
			Gesture.onMFDraggingE += new Gesture.MFDraggingHandler(this.OnMFDragging);
			Gesture.onPinchE += new Gesture.PinchHandler(this.OnPinch);
		}
		else
		{
			this.onButton.gameObject.SetActive(true);
			this.offButton.gameObject.SetActive(false);
			Gesture.onDraggingStartE -= new Gesture.DraggingStartHandler(this.OnDraggingStart);
			Gesture.onDraggingE -= new Gesture.DraggingHandler(this.OnDragging);
			Gesture.onMFDraggingE -= new Gesture.MFDraggingHandler(this.OnMFDragging);
			Gesture.onPinchE -= new Gesture.PinchHandler(this.OnPinch);
		}
		this.isFullscreen = aFullscreen;
		if (aFullscreen)
		{
			if (this.stats != null)
			{
				this.setActiveTextStuff(false);
			}
			if (this.stuffToDeactivate != null)
			{
				foreach (GameObject gameObject in this.stuffToDeactivate)
				{
					gameObject.SetActive(false);
				}
			}
			MetroUISlider.Instance.enableSliding = false;
			MetroFullscreenView.ActiveInstance = this;
		}
		else
		{
			if (this.stats != null)
			{
				this.setActiveTextStuff(true);
			}
			if (this.stuffToDeactivate != null)
			{
				foreach (GameObject gameObject in this.stuffToDeactivate)
				{
					gameObject.SetActive(true);
				}
			}
			MetroUISlider.Instance.enableSliding = true;
			MetroFullscreenView.ActiveInstance = null;
			// Leaving fullscreen also closes any open color or equipment picker.
			if (MetroColorpicker.IsActive)
			{
				MetroColorpicker.Hide();
			}
			if (MetroEquipmentpicker.IsActive)
			{
				MetroEquipmentpicker.Show(false, null, null);
			}
		}
	}

	public void ToggleFullscreen()
	{
		this.SetFullscreen(!this.isFullscreen);
	}

	public void OnDoubleClick()
	{
		this.ToggleFullscreen();
	}

	public void fullScreenUpButtonPressed()
	{
		this.lastUp = 1.5f;
		this.SetFullscreen(true);
	}

	public void fullScreenDownButtonPressed()
	{
		this.lastUp = 1.5f;
		this.SetFullscreen(false);
	}

	private void OnDraggingStart(DragInfo dragInfo)
	{
		if (!this.isFullscreen)
		{
			return;
		}
		if (!this.focus)
		{
			return;
		}
		// Mouse y counts up from the screen bottom, so a drag starting in the lowest 35 percent is
		// blocked while a picker is open, e.g. below y 378 on a screen 1080 high.
		if ((MetroColorpicker.IsActive || MetroEquipmentpicker.IsActive) && Input.mousePosition.y < (float)Screen.height * 0.35f)
		{
			this.dragAllowed = false;
		}
		else
		{
			this.dragAllowed = true;
		}
	}

	private void OnDragging(DragInfo dragInfo)
	{
		if (!this.dragAllowed)
		{
			return;
		}
		if (!this.isFullscreen)
		{
			return;
		}
		if (!this.focus)
		{
			return;
		}
		this.hasMoved = true;
		// A mouse drag with index 1 rotates the focus instead of moving it.
		if (dragInfo.isMouse && dragInfo.index == 1)
		{
			this.OnMFDragging(dragInfo);
			return;
		}
		// Vertical motion is damped to 0.6, e.g. delta (10, 20) from (500, -400) gives (510, -388)
		// before clamping.
		float x = dragInfo.delta.x + this.focus.transform.localPosition.x;
		float y = dragInfo.delta.y * 0.6f + this.focus.transform.localPosition.y;
		float z = this.focus.transform.localPosition.z;
		x = Mathf.Clamp(x, this.minX, this.maxX);
		if (MetroColorpicker.IsActive || MetroEquipmentpicker.IsActive)
		{
			// With a picker open, the lower y limit becomes -400.
			y = Mathf.Clamp(y, this.minY + 300f, this.maxY);
		}
		else
		{
			y = Mathf.Clamp(y, this.minY, this.maxY);
		}
		this.focus.transform.localPosition = new Vector3(x, y, z);
	}

	private void OnPinch(PinchInfo pinchInfo)
	{
		if (!this.isFullscreen)
		{
			return;
		}
		if (!this.focus)
		{
			return;
		}
		// Positive magnitude shrinks the focus, e.g. magnitude 5 takes 50 off the scale; the clamp
		// caps one event's change at 1000.
		pinchInfo.magnitude = Mathf.Clamp(pinchInfo.magnitude, -100f, 100f);
		float scale = this.focus.transform.localScale.x;
		scale += pinchInfo.magnitude * -10f;
		scale = Mathf.Clamp(scale, this.minScale, this.maxScale);
		this.focus.transform.localScale = new Vector3(scale, scale, scale);
	}

	private void OnMFDragging(DragInfo dragInfo)
	{
		if (!this.isFullscreen)
		{
			return;
		}
		if (!this.focus)
		{
			return;
		}
		// Vertical drag tilts the focus about world x and horizontal drag turns it about world y,
		// e.g. a delta x of 10 turns it -4 degrees; z is then zeroed so the focus never rolls.
		this.focus.transform.Rotate(new Vector3(dragInfo.delta.y * 0.15f, dragInfo.delta.x * -0.4f, 0f), Space.World);
		this.focus.transform.localEulerAngles = new Vector3(this.focus.transform.localEulerAngles.x, this.focus.transform.localEulerAngles.y, 0f);
	}

	private void setActiveTextStuff(bool isActive)
	{
		// Callers check stats for null first; the other three objects are optional.
		this.stats.SetActive(isActive);
		if (this.activateButton != null)
		{
			this.activateButton.SetActive(isActive);
		}
		if (this.title != null)
		{
			this.title.SetActive(isActive);
		}
		if (this.description != null)
		{
			this.description.SetActive(isActive);
		}
	}
}
