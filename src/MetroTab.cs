/*
 * Holds the scroll state of one horizontal strip of panels, the children of tab, and moves it each
 * time Update is called with a drag delta and velocity. Refresh records each child's x position
 * and the strip's width, which bound the horizontal offset. ScrollTo and SetTo turn a panel name
 * into an offset, either animated or immediate. Vertical slides move the whole strip 768 units on
 * or off screen, and a tab that ends a slide far off vertically is hidden.
 */
using UnityEngine;
using System;

[Serializable]
public class MetroTab
{
    /// <summary>
    /// The resting y offset of a tab that is on screen.
    /// </summary>
    private const int center = -5;

    public static string lastPanel = string.Empty;
    public GameObject   tab;
    public MetroUISlider slider;
    public Vector2      velocity;
    public Vector2      scrollTo;
    public Vector2      offset;
    public bool         autoScroll;
    public float        width;
    public float        farLeft;
    
    public float[] sliderPos;
    
    public bool active;
    
    public bool allowsSliding = true;

    public MetroTab(MetroUISlider aSlider, GameObject aTabObject)
    {
        tab = aTabObject;
        slider = aSlider;
        offset = new Vector2(0, center);
        scrollTo = new Vector2(0, center);
        tab.transform.localPosition = offset;

        Refresh();
    }

    public void Refresh()
    {
        // farLeft and maxPos both start at 0, so the range always includes x = 0; for example,
        // children at 0, 1024 and 2048 give farLeft 0 and width 2048. Update indexes sliderPos
        // against the children, so call this again after children move or change in number.
        sliderPos = new float[tab.transform.childCount];

        float maxPos = 0;
        farLeft = 0;

        for (int i = 0; i < tab.transform.childCount; i++)
        {
            var child = tab.transform.GetChild(i).gameObject;
            sliderPos[i] = child.transform.localPosition.x;
            
            if(sliderPos[i] < farLeft)
            {
                farLeft = sliderPos[i];
            }
            
            if (sliderPos[i] > maxPos)
            {
                maxPos = sliderPos[i];
            }
        }

        width = (maxPos - farLeft);
    }

    public void Update(Vector2 aDelta, Vector2 aVelocity)
    {
        if (Application.isEditor && Input.GetKeyDown(KeyCode.G))
        {
            MetroHeaderBar.Instance.UpdateBar();
        }

        // A zero velocity keeps the previous one, so the strip coasts on under friction.
        if (aVelocity != Vector2.zero)
        { 
            velocity = aVelocity; 
        }
        if (autoScroll)
        {
            velocity = Vector2.zero;
			
			// Using speed times deltaTime as the lerp factor closes roughly that fraction of the
			// remaining gap each frame, which eases the strip in.
			offset.x = Mathf.Lerp(offset.x, scrollTo.x, slider.scrollSnapSpeed.x * Time.deltaTime);
			offset.y = Mathf.Lerp(offset.y, scrollTo.y, slider.scrollSnapSpeed.y * Time.deltaTime);
			
            // Within 2 units of total distance the offset snaps exactly to the target. A y offset
            // beyond 20 at that point means the tab slid off screen, so it is hidden.
            if (Mathf.Abs(offset.x - scrollTo.x) + Mathf.Abs(offset.y - scrollTo.y) < 2f)
            {
                if (Mathf.Abs(offset.y) > 20)
                {
                    Hide();
                }
				offset.x = scrollTo.x;
				offset.y = scrollTo.y;
                autoScroll = false;

                // Launch a message if getting a new replacement soldier:
                if (MetroSquadCreationData.replacementMode && MetroSquadCreationData.waitingToShowMessage)
                {
                    MetroSquadCreationData.waitingToShowMessage = false;
                    MetroMessageBox.ShowPanel("SOLDIER KIA", MetroSquadCreationData.deadGuyFirstName + " " + MetroSquadCreationData.deadGuyLastName + "\n has been killed in action.\nRecruit a new soldier\nto replace him.", MetroMsg.OKOnly, string.Empty, LocStrings.strings["ok"], string.Empty, LocStrings.strings["ok"]);
                }
            }


        }
        else
        {
			offset += new Vector2(aDelta.x,0);
        }

		// Velocity decays by friction times deltaTime each frame before being applied to the
		// offset.
		velocity -= velocity * slider.friction * Time.deltaTime;
		offset += velocity * Time.deltaTime;
        
		// Keeps x between -width and 0, so the strip cannot be dragged past its first or last
		// panel.
		if (offset.x > 0f) { offset.x = 0f; }
		if (offset.x < -width) { offset.x = -width; }

		tab.transform.localPosition = new Vector3(offset.x, offset.y, tab.transform.localPosition.z);


        if (active && !autoScroll)
        {
            // Once velocity.x is below snapSpeed (or below 0 when snapping is off) and no finger
            // is down, the strip autoscrolls to a panel whose distance from the current position
            // lies in a window of ±478. That window is shifted 7 * 59 = 413 units toward the
            // direction of travel. An exactly aligned panel (distance 0) is skipped, and the last
            // match in child order wins because each ScrollTo overwrites scrollTo.
            if (velocity.x < (slider.enableSnap ? slider.snapSpeed : 0) && !slider.FingerDown())
            {
                float panelPos       = -(offset.x + farLeft);
                float panelLowerBund = (-478 + 7 * (velocity.x > 0 ? 59 : -59));
                float panelUpperBund = (478 + 7 * (velocity.x > 0 ? 59 : -59));

                panelLowerBund = velocity.x == 0 ? -478 : panelLowerBund;
                panelUpperBund = velocity.x == 0 ? 478 : panelUpperBund;
                
                for (int i = 0; i < sliderPos.Length; i++)
                {
                    var currentChild = tab.transform.GetChild(i);
                    float spos = (panelPos - sliderPos[i]);

                    if (spos > panelLowerBund && spos < panelUpperBund && spos != 0)
                    {
                        ScrollTo(currentChild.name);
                    }
                }
            }
        }
    }

	/// <summary>
	/// From outside, the tab starts 768 above (aTop) or below and slides to center. Otherwise it
	/// jumps to center and slides to ±768, where Update hides it. x is held so the move is purely
	/// vertical.
	/// </summary>
	private void ScrollVertical (bool aFromOutside, bool aTop)  // pass through the false value of aFromOutside if you want it to scroll off the page (e.g. move to the MainPanel)
	{
		Show();
		autoScroll = true;
		
		offset.y = aFromOutside ? aTop ? 768 : -768 : center;
		scrollTo.y = aFromOutside ? center : aTop ? 768 : -768;
		
		scrollTo.x = offset.x;
	}
	
	public void ScrollIn (bool aFromTop)
	{
		ScrollVertical(true,aFromTop);	
	}
	
	public void ScrollOut (bool aToTop)
	{
		ScrollVertical(false, aToTop);	
	}
	
	public void SetTo(string aPanelName)
	{
		Transform panel = null;
        // The target offset for a child at x is -(x - farLeft); for example, farLeft 0 and a panel
        // at 1024 give -1024. A name that matches no child leaves the tab unchanged.
        for (int i = 0; i < tab.transform.childCount; i++)
        {
            panel = tab.transform.GetChild(i);

            if (panel.name == aPanelName)
            {
                SetTo(-(tab.transform.GetChild(i).localPosition.x - farLeft));
                return;
            }
        }
	}
	
	public void SetTo(float aX)
	{
		Show();	
		// Writing scrollTo.x along with offset keeps an autoscroll in progress from pulling x
		// elsewhere.
		scrollTo.x = offset.x = aX;
		tab.transform.localPosition = new Vector3(aX, tab.transform.localPosition.y, tab.transform.localPosition.z);
	}

    public void ScrollTo(string aPanelName)
    {
		Transform panel = null;
        for (int i = 0; i < tab.transform.childCount; i++)
        {
            panel = tab.transform.GetChild(i);

            if (panel.name == aPanelName)
            {
                ScrollTo(-(tab.transform.GetChild(i).localPosition.x - farLeft));
                return;
            }
        }
    }

    public void ScrollTo(float aX)
    {
        Show();
        autoScroll = true;
        scrollTo.x = aX;

        // Because autoScroll was just set, scrollTo.y keeps its current value, so a vertical slide
        // in progress carries on.
        scrollTo.y = autoScroll ? scrollTo.y : offset.y;
    }

    public void Show()
    {
        // active gates the snapping step in Update.
        active = true;
        tab.SetActive(true);
    }
    public void Hide()
    {
        active = false;
        tab.SetActive(false);
    }
}
