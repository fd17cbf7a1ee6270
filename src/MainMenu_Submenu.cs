/*
 * Base for menu screens. activate slides the sidebar to this screen's position, fades its panels
 * and text in, turns on its hardActivate objects and then runs the subclass hook. deactivate runs
 * its hook first and reverses the rest. Subclass Update methods call handleFading while fUp or
 * fDown is set.
 */
using UnityEngine;

public class MainMenu_Submenu : MonoBehaviour {
	
	public bool activated = false;
	
	public Material[] textToFade;

    public UIWidget[] widgets;
	
	public UIPanel[] panels;
	public bool requiresPanelClamps = false;
	
	public bool fUp = false,fDown = false;
	private float rate = 0;
	
	public GameObject[] hardActivate;
	
	public Vector3 sidebarPosition = Vector3.zero;
	
	public void activate()
	{	if(MainMenu_Controller.sidebar.position != sidebarPosition)
		{	TweenPosition.Begin(MainMenu_Controller.sidebar.gameObject,0.2f,sidebarPosition);
		}

       
		
		foreach(UIPanel p in panels)
        {
            p.GetComponent<UIPanelAlpha>().fadeUp(1f, 1f); 
        }
		
		foreach(GameObject g in hardActivate)
			g.SetActiveRecursively(true);
		
		fUp = true;
		fDown = false;
		// Rate is alpha per second: fading in takes a second, and fading out at 4 takes a quarter
		// second.
		rate = 1;
		activated = true;
		additionalInit();
	}
	
	public void deactivate()
	{	additionalDeactivate();
		activated = false;
		fDown = true;
		fUp = false;
		rate = 4;
		foreach(UIPanel p in panels)
			p.GetComponent<UIPanelAlpha>().fadeDown(0,4);
		
		foreach(GameObject g in hardActivate)
			g.SetActiveRecursively(false);
	}
	
	public void handleFading()
	{	int numRight = 0;
		foreach(Material t in textToFade)
		{	
			
			float f = 0;
			if(fUp)
				f = rate*Time.deltaTime;
			else
				f = -1*(rate*Time.deltaTime);
				
			// At rate 4 and a 0.02 second frame, alpha drops 0.08 per call.
			t.color = new Color(t.color.r,t.color.g,t.color.b,t.color.a+f);
			
			if(fUp)
			{	if(t.color.a >= 1.0f)
					numRight += 1;
			}
			if(fDown)
			{	if(t.color.a <= 0.0f)
					numRight += 1;
			}
			
			// When every material has reached its limit within one pass, the last one is set to
			// exactly 1 or 0 and both flags clear, which ends the fade.
			if(numRight == textToFade.Length)
			{	if(fUp)
					t.color = new Color(t.color.r,t.color.g,t.color.b,1.0f);
				if(fDown)
					t.color = new Color(t.color.r,t.color.g,t.color.b,0.0f);
				fUp = false;
				fDown = false;
			}
		}
	}
	
	public virtual void additionalDeactivate()
	{	
	}
	
	public virtual void additionalInit()
	{	
	}
}
