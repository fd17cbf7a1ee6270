/*
 * Once activated, counts up frame time and loads the LoadingLand scene after 2.5 seconds, while
 * the base class runs any pending text fade.
 */
using UnityEngine;

public class MainMenu_LoadStart : MainMenu_Submenu 
{	public MainMenu_Controller mainScript;

    public UIPanelAlpha pAlph;

    public float timer = 0;

	void Start () 
	{	
	}
	
	void Update () 
	{
        if (fUp || fDown) handleFading();

        if (activated)
        {
            timer += Time.deltaTime;

            if (timer >= 2.5f)
            {
                Application.LoadLevel("LoadingLand");
                return;
            }
        }	
	}
}
