/*
 * Shows a number followed by a localized unit; SetActive caches its components once, sets the
 * active or idle material, and writes the text into every TextMesh on or beneath it.
 */
using UnityEngine;

public class TimeTextObject : PooledObject
{
	public Material activeMaterial;
	public Material idleMaterial;
	public TextMesh myMesh;
	public UILabel myLabel;
	private bool hasCheckedComponents = false;
	public float number = 0.0f;
	
	public string unitString = "secondsAbbrev";

	public void SetActive(bool isActive)
	{
		if (!hasCheckedComponents)
		{
			myMesh = GetComponent<TextMesh>();
			myLabel = GetComponent<UILabel>();
			hasCheckedComponents = true;
		}
		string displayText = "";
		string theUnit = LocStrings.strings[unitString];
		
		if (isActive)
		{
			// For number 5 the text is "05" followed by the unit string.
			displayText = "0" + number + theUnit;
		}
		else
		{
			displayText = "0" + number +theUnit;
		}
				
		renderer.material = ((!isActive) ? idleMaterial : activeMaterial);
		TextMesh[] textMeshes = GetComponentsInChildren<TextMesh>();
		foreach (TextMesh textMesh in textMeshes)
		{
			textMesh.text = displayText;
		}
	}
	
	public void setNumber(float num)
	{
		number = num;
		SetActive(true);
	}
}
