/*
 * Lays objects out in a horizontal row under this transform and hooks each one to this object's
 * draggable panel so the row can be dragged.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUI_GenericCarousel : MonoBehaviour
{
	public List<GameObject> carouselObjects;
	
	public float relativeY = -260;
	public float relativeZ = -1;
	public float initialX = -360;
	public float xInterval = 300;
	
	private UIDraggablePanel uiDraggablePanel;
	
	public void AddToCarousel( GameObject o )
	{
		if(carouselObjects == null)
		{
			carouselObjects = new List<GameObject>();
		}
		o.transform.parent = this.transform;
		// Each item goes one interval right of the previous; with the defaults the third item
		// (count 2) sits at x = -360 + 300*2 = 240.
		o.transform.localPosition = new Vector3( (initialX + xInterval*carouselObjects.Count ), relativeY, relativeZ);
		o.transform.localScale = Vector3.one;
		o.transform.localEulerAngles = Vector3.zero;
		carouselObjects.Add( o );
		// Add dragPanelContents
		if(!uiDraggablePanel)
		{
			uiDraggablePanel = this.GetComponent<UIDraggablePanel>();
		}
		// Every added object needs a UIDragPanelContents component, or this line throws.
		o.GetComponent<UIDragPanelContents>().draggablePanel = uiDraggablePanel;
	}
	
	public void ClearCarousel()
	{
		if(carouselObjects != null)
		{
			foreach(GameObject o in carouselObjects)
			{
				// Destroy waits until the end of the frame, but the list empties at once, so new
				// additions start again at initialX.
				Destroy(o);
			}
			carouselObjects.Clear();
		}
	}
}
