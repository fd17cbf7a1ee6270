/*
 * Drives a PC graphics settings panel. OnEnable reads the current resolution, anti-aliasing,
 * vsync, shadows, post-processing and fullscreen state into private fields and shows them.
 * ButtonPressed changes only those fields and the on-screen labels and checkboxes. ApplySettings
 * writes the fields to PizzaPrefs and to Unity's QualitySettings and Screen, so nothing takes
 * effect until the apply button is pressed, and it depends on the resolution list built in
 * OnEnable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MetroPcSettings : MonoBehaviour
{
	public TextMesh resolutionText;
	public TextMesh antiAliasingText;
	public UISprite fullscreenToggle;
	public UISprite vsyncToggle;
	public UISprite shadowsToggle;
	public UISprite postProcessingToggle;
	
	private Resolution[] resolutions;
	/// <summary>
	/// Screen.resolutions filtered to sizes of at least 1024x768; currResIndex indexes into this
	/// list.
	/// </summary>
	private List<Resolution> allowedResolutions;
	private int currResIndex;
	
	private bool bVsync;
	
	private bool bShadows;
	
	private bool bPoPro;
	
	private bool bFullScreen;
	
	private int iAntiAliasing;
	
	// Use this for initialization
	void OnEnable ()
	{
		resolutions = Screen.resolutions;
		resolutionText.text = Screen.width + "x" + Screen.height;
		allowedResolutions = new List<Resolution>();
		foreach (Resolution r in resolutions)
		{
			if (r.width >= 1024 && r.height >= 768)
			{
				allowedResolutions.Add(r);
			}
			
			// This runs for every resolution, not only the allowed ones. If the current size is
			// below 1024x768 it was never added and IndexOf gives -1, and if no entry matches,
			// currResIndex keeps its earlier value.
			if (r.width == Screen.width && r.height == Screen.height)
			{
				currResIndex = allowedResolutions.IndexOf(r);
			}
		}
		
		// Only 0, 2, 4 and 8 are recognised; any other level leaves both the label and
		// iAntiAliasing as they were.
		if (QualitySettings.antiAliasing == 0)
		{
			antiAliasingText.text = "Disabled";
			iAntiAliasing = 0;
		}
		else if (QualitySettings.antiAliasing == 2)
		{
			antiAliasingText.text = "2x";
			iAntiAliasing = 2;
		}
		else if (QualitySettings.antiAliasing == 4)
		{
			antiAliasingText.text = "4x";
			iAntiAliasing = 4;
		}
		else if (QualitySettings.antiAliasing == 8)
		{
			antiAliasingText.text = "8x";
			iAntiAliasing = 8;
		}
		
		bVsync = QualitySettings.vSyncCount == 1 ? true : false;
		// A checked box uses the checked sprite at scale 58 and an unchecked box the unchecked
		// sprite at 48; every toggle below follows the same pattern.
		vsyncToggle.spriteName = bVsync ? "UI_ICON_checkbox_checked" : "UI_ICON_checkbox_unchecked";
		vsyncToggle.transform.localScale = bVsync ? new Vector3(58f, 58f, 1f) : new Vector3(48f, 48f, 1f);
		
		// Shadows count as on only when the distance is exactly 200, which is the value
		// ApplySettings writes.
		bShadows = QualitySettings.shadowDistance == 200.0f ? true : false;
		shadowsToggle.spriteName = bShadows ? "UI_ICON_checkbox_checked" : "UI_ICON_checkbox_unchecked";
		shadowsToggle.transform.localScale = bShadows ? new Vector3(58f, 58f, 1f) : new Vector3(48f, 48f, 1f);
		
		// Post-processing comes from the saved PoProEnabled pref and defaults to on (1) when none
		// is stored.
		bPoPro = PizzaPrefs.GetInt("PoProEnabled", 1) == 1 ? true : false;
		postProcessingToggle.spriteName = bPoPro ? "UI_ICON_checkbox_checked" : "UI_ICON_checkbox_unchecked";
		postProcessingToggle.transform.localScale = bPoPro ? new Vector3(58f, 58f, 1f) : new Vector3(48f, 48f, 1f);
		
		bFullScreen = Screen.fullScreen;
		fullscreenToggle.spriteName = bFullScreen ? "UI_ICON_checkbox_checked" : "UI_ICON_checkbox_unchecked";
		fullscreenToggle.transform.localScale = bFullScreen ? new Vector3(58f, 58f, 1f) : new Vector3(48f, 48f, 1f);
	}
	
	public void ButtonPressed(string buttonId)
	{
		Debug.Log("blimy charlie" + buttonId );
		if (buttonId == "ResolutionPlus")
		{
			currResIndex ++;
			// The index wraps at both ends: with 4 allowed sizes, Plus at index 3 goes to 0 and
			// Minus at index 0 goes to 3.
			if (currResIndex == allowedResolutions.Count)
			{
				currResIndex = 0;
			}
			resolutionText.text = allowedResolutions[currResIndex].width + "x" + allowedResolutions[currResIndex].height;
		}
		else if (buttonId == "ResolutionMinus")
		{
			currResIndex --;
			if (currResIndex == -1)
			{
				currResIndex = allowedResolutions.Count-1;
			}
			resolutionText.text = allowedResolutions[currResIndex].width + "x" + allowedResolutions[currResIndex].height;
		}
		else if (buttonId == "FullscreenToggle")
		{
			bFullScreen = !bFullScreen;
			fullscreenToggle.spriteName = bFullScreen ? "UI_ICON_checkbox_checked" : "UI_ICON_checkbox_unchecked";
			fullscreenToggle.transform.localScale = bFullScreen ? new Vector3(58f, 58f, 1f) : new Vector3(48f, 48f, 1f);
		}
		else if (buttonId == "VsyncToggle")
		{
			bVsync = !bVsync;
			vsyncToggle.spriteName = bVsync ? "UI_ICON_checkbox_checked" : "UI_ICON_checkbox_unchecked";
			vsyncToggle.transform.localScale = bVsync ? new Vector3(58f, 58f, 1f) : new Vector3(48f, 48f, 1f);
		}
		else if (buttonId == "AntiAliasingPlus")
		{
			// Cycles 0, 2, 4, 8 and back to 0, and Minus walks the same cycle backwards. A value
			// outside these four is left unchanged.
			if (iAntiAliasing == 0)
			{
				iAntiAliasing = 2;
			}
			else if (iAntiAliasing == 2)
			{
				iAntiAliasing = 4;
			}
			else if (iAntiAliasing == 4)
			{
				iAntiAliasing = 8;
			}
			else if (iAntiAliasing == 8)
			{
				iAntiAliasing = 0;
			}
			
			if (iAntiAliasing == 0)
			{
				antiAliasingText.text = "Disabled";
			}
			else if (iAntiAliasing == 2)
			{
				antiAliasingText.text = "2x";
			}
			else if (iAntiAliasing == 4)
			{
				antiAliasingText.text = "4x";
			}
			else if (iAntiAliasing == 8)
			{
				antiAliasingText.text = "8x";
			}
		}
		else if (buttonId == "AntiAliasingMinus")
		{
			if (iAntiAliasing == 0)
			{
				iAntiAliasing = 8;
			}
			else if (iAntiAliasing == 2)
			{
				iAntiAliasing = 0;
			}
			else if (iAntiAliasing == 4)
			{
				iAntiAliasing = 2;
			}
			else if (iAntiAliasing == 8)
			{
				iAntiAliasing = 4;
			}
			
			if (iAntiAliasing == 0)
			{
				antiAliasingText.text = "Disabled";
			}
			else if (iAntiAliasing == 2)
			{
				antiAliasingText.text = "2x";
			}
			else if (iAntiAliasing == 4)
			{
				antiAliasingText.text = "4x";
			}
			else if (iAntiAliasing == 8)
			{
				antiAliasingText.text = "8x";
			}
		}
		else if (buttonId == "ShadowToggle")
		{
			bShadows = !bShadows;
			shadowsToggle.spriteName = bShadows ? "UI_ICON_checkbox_checked" : "UI_ICON_checkbox_unchecked";
			shadowsToggle.transform.localScale = bShadows ? new Vector3(58f, 58f, 1f) : new Vector3(48f, 48f, 1f);
		}
		else if (buttonId == "PoProToggle")
		{
			bPoPro = !bPoPro;
			postProcessingToggle.spriteName = bPoPro ? "UI_ICON_checkbox_checked" : "UI_ICON_checkbox_unchecked";
			postProcessingToggle.transform.localScale = bPoPro ? new Vector3(58f, 58f, 1f) : new Vector3(48f, 48f, 1f);
		}
		else if (buttonId == "ApplyButton")
		{
			ApplySettings();
		}
	}
	
	public void ApplySettings()
	{
		// Saves every staged choice, then applies anti-aliasing, shadows, vsync and resolution.
		// Post-processing is only saved here.
		PizzaPrefs.SetInt("PoProEnabled", bPoPro ? 1 : 0);
		PizzaPrefs.SetInt("AAQuality", iAntiAliasing);
		PizzaPrefs.SetInt("ShadowDistance", bShadows ? 200 : 0);
		PizzaPrefs.SetInt("VsyncCount", bVsync ? 1 : 0);
		PizzaPrefs.SetInt("Fullscreen", bFullScreen ? 1 : 0);
		
		QualitySettings.antiAliasing = iAntiAliasing;
		QualitySettings.shadowDistance = bShadows ? 200 : 0;
		QualitySettings.vSyncCount = bVsync ? 1 : 0;
		// Uses the resolution at currResIndex, the staged fullscreen flag and a 60 Hz refresh
		// rate.
		Screen.SetResolution(allowedResolutions[currResIndex].width, allowedResolutions[currResIndex].height, bFullScreen, 60);
	}
}
