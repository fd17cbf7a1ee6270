using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// the object inside the MetroItemList.  Contains the panels that filled the item list.
/// </summary>
[AddComponentMenu("MetroUI/Data List Tab")]
public class MetroItemListTab : MonoBehaviour 
{
	public MetroListData data;
	public string dataString;
	public List<MetroListDataItem> rawData;
	public GameObject detailPanelPrefab;
	public bool showHidden;

	//These variables are used for resetting the tab if items are removed from the data
	//that it needs to containt.  
	int lastItemCount = -1;
	int frameRefreshed = -1;
	
	//Setup the tab with existing listData
	public void SetData(MetroListData aData)
	{
		aData.CheckData();
		SetData(aData.data);
		data = aData;
	}

	//Setup the tab with data.
	public void SetData(List<MetroListDataItem> aData)
	{
		//Get rid of existing children
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			MonoBehaviour.DestroyImmediate(transform.GetChild(i).gameObject);
		}
		
		//We count the number of children we add because we don't add all of 
		//them
		int count = 0;
		int naan = -1;
		for (int i = 0; i < aData.Count; i++)
		{
			if (!aData[i].globalConsumable && dataString == "Consumables")
			{
				continue;
			}
			if (showHidden == false && aData[i].HiddenObject)
			{
				continue;
			}
			if (dataString != string.Empty && aData[i].hiddenFromMarketplace)
			{
				continue;
			}		
			if (dataString == "Gear" && aData[i].name == "None")
			{
				continue;
			}

			++naan;
			if (aData[i].name == "None")
			{
				continue;
			}

			//Create the detail panel.
			GameObject newPanel = (GameObject)MonoBehaviour.Instantiate(detailPanelPrefab);
			newPanel.name = gameObject.name + "Panel" + naan;
			newPanel.transform.parent = transform;
			newPanel.transform.localScale = new Vector3(1,1,1);
			newPanel.transform.localPosition = new Vector3(count * 957, 0, 0);
			
			//Setup the detail panel with the rest of the data
			MetroDetailPanel panel = newPanel.GetComponent<MetroDetailPanel>();
			if (panel)
			{
				panel.SetData(aData[i]);
				
				//For background, add color options for background detail panels
				MetroListDataGear gear = aData[i] as MetroListDataGear;
				if (panel != null && dataString == string.Empty && gear != null && gear.hasAlternateVariants)
				{
					GameObject inst_go = (MonoBehaviour.Instantiate(Resources.Load("ColorOptions")) as GameObject);
					panel.colorOptions = inst_go.GetComponent<MetroDetailPanelColors>();
					panel.colorOptions.transform.parent = panel.transform;
					panel.colorOptions.transform.localPosition = Vector3.zero;
					panel.colorOptions.transform.localScale = Vector3.one;
					panel.colorOptions.setup(gear.variantData);
				}
			}
			if (newPanel.GetComponent<MetroMissionPanel>())
			{
				newPanel.GetComponent<MetroMissionPanel>().SetData(aData[i]);
			}
			
			//Increment count.
			count++;
		}
		
		//Update the fields used for resetting the tab
		lastItemCount = count;
		rawData = aData;
		frameRefreshed = Time.frameCount;
	}
	
	/// <summary>
	/// When the object this script is attached to is enabled, check to see if corrections need to be made
	/// to the data.
	/// </summary>
	void OnEnable()
	{
		if (data == null && dataString != string.Empty)
		{
			data = MetroData.Instance.GetMetroListData(dataString);
			SetData(data);
		}
		if (lastItemCount == -1 || frameRefreshed == -1 || frameRefreshed == Time.frameCount || data == null)
		{
			return;
		}
		int count = 0;
		for (int i = 0; i < data.data.Count; i++)
		{
			if (data.data[i].HiddenObject)
			{
				continue;
			}
			if (dataString != string.Empty && data.data[i].hiddenFromMarketplace)
			{
				continue;
			}	
			count++;
		}
		if (count != lastItemCount)
		{
			SetData(data);
			MetroUISlider.Instance.RefreshAllTabs();
		}
	}

	void Awake()
	{
		if (data)
		{
			SetData(data);
		}
		else if (rawData != null)
		{
			SetData(rawData);
		}
		else
		{
			data = MetroData.Instance.GetMetroListData(dataString);
			SetData(data);
		}
	}

	void Start () 
	{
		
	}
	
}
