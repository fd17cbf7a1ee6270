/*
 * Fills colour swatches from gear variant data and tracks which one is selected. The selected
 * index also picks the prefab name. Setup hides the swatches beyond the data length and selects
 * the first one when there is any data.
 */
using UnityEngine;

public class MetroDetailPanelColors : MonoBehaviour {
	public MetroGearColorOption[] swatches;
	public string[] prefabStrings;
	public int selectedSwatch;
	
	public string getSelectedPrefab()
	{
		return prefabStrings[selectedSwatch];
	}
	
	public void selectSwatch(int index)
	{
		selectedSwatch = index;
		swatches[index].selectMe();
		// The loop runs over the prefab count set by setup, so swatches past the data length,
		// already hidden there, are left as they are.
		for(int i=0; i<prefabStrings.Length; i++)
		{
			if(i != index)
			{
				swatches[i].unselectMe();
			}
		}
	}
	
	public void setup(MetroListDataGear.VariantData[] data)
	{
		prefabStrings = new string[data.Length];
		for(int i=0; i<data.Length; i++)
		{
			swatches[i].setMySprite(data[i].swatchSpriteName, data[i].swatchColor);
			prefabStrings[i] = data[i].prefab;
		}
		for(int i=data.Length; i<swatches.Length; i++)
		{
			swatches[i].gameObject.SetActive(false);
		}
		if(data.Length>0)
		{
			selectSwatch(0);
		}
	}
	
}
