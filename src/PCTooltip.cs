/*
 * Shows one shared tooltip panel for the NGUI object under the pointer. Each frame, Update
 * compares UICamera.hoveredObject with the cached hoveredObject and calls SetTooltipData to fill
 * or hide the panel. While a tooltip stays up, Update then places this transform beside the last
 * touch position.
 */
using UnityEngine;

public class PCTooltip : MonoBehaviour	{

	public static PCTooltip instance;

	[System.NonSerialized]
	public PCTooltipObject hoveredObject;
	
	public GameObject tooltipFolder;
	public UILabel tooltipHeader;
	public UILabel tooltipBody;
	public UISprite tooltipIcon;
	public UISprite toolTipBG;
	private float virtuaWidth;
	public float zDepth = -2000;

	void Start()	{
		instance = this;
	}

	void Update()	{
		

		GameObject currObj = UICamera.hoveredObject;
		
		if(currObj)	{
			PCTooltipObject currPCObj = currObj.GetComponent<PCTooltipObject>();
			if(currPCObj)	{
				if(currPCObj != hoveredObject)	{
					SetTooltipData(currPCObj);
				}
			}	else if(hoveredObject)	{
				SetTooltipData(null);
				return;
			}
		}	else if(hoveredObject)	{
			SetTooltipData(null);
			return;
		}
		
		// This block converts the pointer from pixels to a space 768 units high. For example, a
		// 1920x1080 screen with manualHeight 768 gives virtuaWidth of about 1365. A touch at x
		// 1700 then maps to about 1209, which is within 400 of the right edge, so the tooltip goes
		// 175 units to the left.
		Vector2	fakePos;
		float screenRat = (float)Screen.width / (float)Screen.height;
		virtuaWidth = screenRat * UIRoot.list[0].manualHeight;
		float realWidthRatio = virtuaWidth / Screen.width;
		
		fakePos = new Vector2(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y);
		fakePos /= (Screen.height / 768f);
		if(virtuaWidth - (UICamera.lastTouchPosition.x * realWidthRatio) < 400)	{
			transform.localPosition = new Vector3( fakePos.x - (virtuaWidth * 0.5f) - 175,	fakePos.y - 384 + 62.5f, zDepth);			
		}	else	{
			transform.localPosition = new Vector3( fakePos.x - (virtuaWidth * 0.5f) + 175,	fakePos.y - 384 + 62.5f, zDepth);			
		}
	}
	
	private void SetTooltipData(PCTooltipObject tooltipObj)	{
		
		// Empty body text hides the panel and leaves hoveredObject null, so that object is checked
		// again on every frame.
		if(tooltipObj == null || tooltipObj.bodyText == string.Empty)	{
			tooltipFolder.SetActive(false);
			hoveredObject = null;
			return;
		}
		
		tooltipFolder.SetActive(true);
		tooltipHeader.text = tooltipObj.headerText;
		tooltipBody.text = tooltipObj.bodyText;
		if(tooltipObj.iconId == string.Empty)	{
			tooltipIcon.enabled = false;
		}	else	{
			tooltipIcon.enabled = true;
			tooltipIcon.spriteName = tooltipObj.iconId;
		}
		hoveredObject = tooltipObj;
	}
}
