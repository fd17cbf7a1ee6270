/*
 * Drives one selectable dot on a metro-style map. Clicking it deselects every dot in the shared
 * static list. Update then grows its orange line until it reaches extendedLength and opens the
 * mission box that matches the static currentMode. Unselected dots pulse a glow, or sit greyed
 * while the player's total stars are below starLock.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetroMapDot : MonoBehaviour {
	public bool isHiddenIfIAPsDiasabled;
	public UISprite orangeLine;
	public float extendedLength;
	float tempLength;
	public GameObject missionBox;
	public GameObject bombMissionBox;
	public GameObject extractionMissionBox;
	public bool isSelected;
	static public int currentMode; // 0 = shooting ; 1 = terrorist ; 2 = extraction...  
	
	public Color glowColor = Color.white;
	public Color iapGlowColor = new Color32(213, 205, 0, 1);
	public UISprite pulsor;
	public string iapGlowLock;
	public int starLock;

	/// <summary>
	/// Shared by every dot: each OnEnable adds its dot, and any OnDisable empties the whole list.
	/// </summary>
	static public List<MetroMapDot> allDots = null;
	
	void OnEnable()
	{
		if(allDots == null)
		{
			allDots = new List<MetroMapDot>();
		}
		allDots.Add(this);
		TurnOff();
	}

	void OnDisable()
	{
		allDots.Clear();
	}

	/// <summary>
	/// Clicks on an already-selected dot are ignored; otherwise all dots are reset before this one
	/// restarts its line at width 0.01.
	/// </summary>
	void OnClick()
	{
		if(isSelected)
		{
			return;
		}

		foreach(MetroMapDot dot in allDots)
		{
			dot.isSelected = false;
			dot.orangeLine.enabled = false;
			dot.missionBox.SetActive(false);
			dot.bombMissionBox.SetActive(false);
			dot.extractionMissionBox.SetActive(false);
		}

		orangeLine.transform.localScale = new Vector3(0.01f, 3, 1);
		orangeLine.enabled = true;
		tempLength = 0.01f;
		isSelected = true; 
	}

	public void TurnOff()
	{
		isSelected = false;
		orangeLine.enabled = false;
		missionBox.SetActive(false);
		bombMissionBox.SetActive(false);
		extractionMissionBox.SetActive(false);
	}

	void Update()
	{
		// The line grows at 350 units per second. MoveTowards lands exactly on extendedLength, so
		// the equality check fires and opens the box for currentMode; in mode 0, the now-active
		// missionBox ends this branch.
		if(isSelected && !missionBox.activeSelf)
		{
			tempLength = Mathf.MoveTowards(tempLength, extendedLength, 350 * Time.deltaTime);
			orangeLine.transform.localScale = new Vector3(tempLength, 3, 1);

			if(tempLength == extendedLength) {
				if(currentMode == 0) missionBox.SetActive(true);
				else if(currentMode == 1) bombMissionBox.SetActive(true);
				else if(currentMode == 2) extractionMissionBox.SetActive(true);
			}
			pulsor.enabled = false;
		}
		else if(starLock > PlayerValues.totalStars)
		{
			pulsor.enabled = false;
			pulsor.color = Color.grey;
			pulsor.transform.localScale = Vector3.one;
			GetComponent<UISprite>().color = new Color(0.75f, 0.75f, 0.75f, 1);
		}
		else
		{
			pulsor.enabled = true;

			float pulse = Time.time*0.5f;
			// Wraps pulse into (0, 1]; for example, Time.time 3 gives 1.5, which becomes 0.5.
			for (; pulse > 1; pulse--) {}
			pulsor.transform.localScale = Vector3.one * Mathf.Lerp( 33.45052f, 85.52873f, pulse);
			// Over each pulse cycle the glow fades from full colour to transparent, using
			// iapGlowColor while the iapGlowLock pref still reads 0.
			if(iapGlowLock != string.Empty && PizzaPrefs.GetInt(iapGlowLock, 0) == 0)
			{
				pulsor.color = Color.Lerp(iapGlowColor, new Color(iapGlowColor.r, iapGlowColor.g, iapGlowColor.b, 0), pulse);
			}
			else
			{
				pulsor.color = Color.Lerp(glowColor, new Color(glowColor.r, glowColor.g, glowColor.b, 0), pulse);
			}
		}
	}
}
