/*
 * Submenu whose Update only advances the base class's text fade while one runs.
 */
using UnityEngine;

public class MainMenu_TapToStart : MainMenu_Submenu 
{	public MainMenu_Controller mainScript;
	
	public Animator seal,jtf2;
	
	public Transform backCamera;
	
	void Start()
	{	
	}
	
	void Update()
	{	if(fUp || fDown)
			handleFading();
	}
}
