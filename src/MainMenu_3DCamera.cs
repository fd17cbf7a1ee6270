/*
 * Moves the main menu's 3D camera toward the squad member slot being focused. It also keeps a
 * second camera's viewport fitted to the screen rectangle between two UI anchors.
 */
using UnityEngine;
using System;

public class MainMenu_3DCamera : MonoBehaviour {

	/// <summary>
	/// Set in Awake so other menu scripts can reach this instance.
	/// </summary>
	public static MainMenu_3DCamera camera3d;
	
	public Camera uiCamera;
	public Camera manCamera;
	public Transform manCameraLowerLeft;
	public Transform manCameraUpperRight;
	
	public Transform[] manSlots;
	
	[NonSerialized]
	public Transform focalPoint;

	void Awake() {
		// The viewport's origin is the lower-left anchor projected to screen pixels, and its size
		// is the difference to the projected upper-right anchor.
		manCamera.pixelRect = new Rect(uiCamera.WorldToScreenPoint(manCameraLowerLeft.position).x, uiCamera.WorldToScreenPoint(manCameraLowerLeft.position).y, uiCamera.WorldToScreenPoint(manCameraUpperRight.position).x - uiCamera.WorldToScreenPoint(manCameraLowerLeft.position).x, uiCamera.WorldToScreenPoint(manCameraUpperRight.position).y - uiCamera.WorldToScreenPoint(manCameraLowerLeft.position).y);
		focalPoint = null;
		
		camera3d = this;
	}


	void Update() {
		if (focalPoint != null) {
			// Each slot index shifts the x offset by 0.056800626: index 2 gives -0.172188 + 0.1136
			// ≈ -0.0586.
			iTween.MoveUpdate(gameObject, focalPoint.position + new Vector3(-0.172188f + 0.056800626f*curIndex,1.32677f,-1.552f), 1f);
			iTween.RotateUpdate(gameObject, new Vector3(0,0,0),1f);
		}
		else {
			iTween.MoveUpdate(gameObject, new Vector3(-0.4f, -0.3f, 1001.158f), 1f);
			iTween.RotateUpdate(gameObject, Vector3.zero, 1f);
		}
		
		// Recomputed every frame so the viewport follows the anchors whenever they move.
		manCamera.pixelRect = new Rect(uiCamera.WorldToScreenPoint(manCameraLowerLeft.position).x, uiCamera.WorldToScreenPoint(manCameraLowerLeft.position).y, uiCamera.WorldToScreenPoint(manCameraUpperRight.position).x - uiCamera.WorldToScreenPoint(manCameraLowerLeft.position).x, uiCamera.WorldToScreenPoint(manCameraUpperRight.position).y - uiCamera.WorldToScreenPoint(manCameraLowerLeft.position).y);
	}
	
	public void FocusOnMan(int manIndex) {
		// -1 clears the focus and leaves curIndex as it was.
		if (manIndex == -1) {
			focalPoint = null;
		}
		else {
			curIndex = manIndex;
			focalPoint = manSlots[manIndex];
		}
	}
	private int curIndex;

	private Rect oldRect;
	private Rect newRect;

	public void ChangeCameraRect(float time) {
		iTween.Stop (gameObject);
		// ValueTo drives UpdateCameraRect from 0 to 1 over the given time; the two rects it blends
		// are stored on the following lines.
		iTween.ValueTo(gameObject, iTween.Hash("from",0,"to",1,"time", time, "onupdatetarget", gameObject, "onupdate", "UpdateCameraRect", "easetype", iTween.EaseType.linear));
		
		oldRect = manCamera.pixelRect;
		
		newRect = new Rect(uiCamera.WorldToScreenPoint(manCameraLowerLeft.position).x, uiCamera.WorldToScreenPoint(manCameraLowerLeft.position).y, uiCamera.WorldToScreenPoint(manCameraUpperRight.position).x - uiCamera.WorldToScreenPoint(manCameraLowerLeft.position).x, uiCamera.WorldToScreenPoint(manCameraUpperRight.position).y - uiCamera.WorldToScreenPoint(manCameraLowerLeft.position).y);
	}
	
	public void UpdateCameraRect(float val) {
		// Each rect component is interpolated separately: at 0.5, a width going from 200 to 400 is
		// 300.
		manCamera.pixelRect = new Rect(Mathf.Lerp(oldRect.xMin, newRect.xMin, val), Mathf.Lerp (oldRect.yMin, newRect.yMin, val), Mathf.Lerp (oldRect.width, newRect.width, val), Mathf.Lerp (oldRect.height,newRect.height,val));
	}
	
}
