/*
 * Represents one squad slot in a list UI. It shows five stats, each the average of the slot's four
 * squaddie save records once the squad save exists and is marked created, and a designer default
 * before that. Selecting a created squad writes its index to both
 * `PlayerValues.CurrentlySelectedSquadIndex` and the "SelectedSquad" save, then scrolls to the
 * squad panel. Selecting an uncreated slot, or purchasing one, starts squad creation for this
 * index instead.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Data Squad")]
public class MetroListDataSquad : MetroListDataItem {

	public int startingLevel = 1;
	
	public string defaultGun;
	public string defaultUniform;
	public string defaultVest;
	public string defaultHelmet;

	/// <summary>
	/// Builds every save key this item reads: "Squad{index}" for the squad and
	/// "Sq{index}Squaddie{1-4}" for its members.
	/// </summary>
	public int squadIndex;
	/// <summary>
	/// Returned as-is by the avg methods before creation, so 50 becomes a bar value of 0.5 and the
	/// text "50".
	/// </summary>
	public int defaultAccuracy = 50;
	public int defaultReaction = 50;
	public int defaultHealth = 50;
	public int defaultSpeed = 50;
	public int defaultEvasion = 50;
	public int defaultSpecial = 50;

	public float accuracy;
	public float reaction;
	public float health;
	public float speed;
	public float evasion;

	public string defaultCustomName;
	
	/// <summary>
	/// Matches the five cases (0-4) in `GetStatName`, `GetAttribute` and `GetStatValue`; other
	/// indices give "Error" text.
	/// </summary>
	public override int GetStatCount()
	{
		return 5;
	}

	public override string GetStatName(int aIndex)
	{
		switch (aIndex)
		{
		case 0:	return LocStrings.strings["accuracy"];
		case 1:	return LocStrings.strings["reaction"];
		case 2:	return LocStrings.strings["health"];
		case 3:	return LocStrings.strings["speed"];
		case 4: return LocStrings.strings["evasion"];
		}
		return "Error";
	}

	public override string GetAttribute(int aIndex)
	{
		switch (aIndex)
		{
		// Untranslated keys in the same order as `GetStatName`, so index i names the same stat in
		// both.
		case 0:	return "accuracy";
		case 1:	return "reaction";
		case 2:	return "health";
		case 3:	return "speed";
		case 4:	return "evasion";
		}
		return "Error";
	}
	
	public override float GetStatValue(int aIndex)
	{
		switch (aIndex)
		{
		// Scales the 0-100 averages to a 0-1 fraction, e.g. an average accuracy of 62 gives 0.62.
		case 0: return avgAccuracy()/100f;
		case 1: return avgReaction()/100f;
		case 2: return avgHealth()/100f;
		case 3: return avgSpeed()/100f;
		case 4: return avgEvasion()/100f;
		case 5: return avgSpecial()/100f;
		}
		return 0;
	}

	public override string GetStatDesc(int aIndex)
	{
		// Undoes the scaling for display, so 0.62 becomes "62".
		return "" + GetStatValue(aIndex)*100.0f;
	}

	public override bool IsSelected()
	{
		// True only when the squad is created and is the globally selected one; an uncreated slot
		// never shows as selected.
		MetroSaveDataSquad mSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad"+squadIndex);

		if(mSquad != null && mSquad.isCreated == true)
		{
			if(PlayerValues.CurrentlySelectedSquadIndex == squadIndex)
			{
				return true;
			}
		}
		return false;
	}
	
	public override void OnSelect()
	{
		MetroSaveDataSquad mSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad"+squadIndex);
		MetroSaveDataSquad mSelectedSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
        // Looked up before the index is overwritten below, so this is the previously selected
        // squad's entry and can be refreshed to drop its selected state.
        MetroListDataItem mSelectList = MetroData.Instance.Get("Squads", ("Squad" + mSelectedSquad.SquadIndex));

		if(mSquad != null && mSquad.isCreated == true)
		{		
			// The saved selection and the global index are both updated, then the new and the old
			// entries refresh their links.
			mSelectedSquad.SquadIndex = squadIndex;
            PlayerValues.CurrentlySelectedSquadIndex = squadIndex;
			mSelectedSquad.RefreshLinks();
			if (mSelectList)
				mSelectList.RefreshLinks();
			
			MetroUISlider.Instance.ScrollTo("SquadPanel");
		}
		else 
        { 
            startSquadCreation();
        }
		// Runs in both branches.
		base.OnSelect();
	}

    public void startSquadCreation()
    {
        if (MetroSquadSelect.instance != null)
            MetroSquadSelect.instance.setInfo();
        MetroUISlider.Instance.ScrollTo("PortraitPanel1");
        // Creation data for this index is started before the first creation manager refreshes, so
        // its meshes, portraits and names read the new data.
        MetroSquadCreationData.startCreation(squadIndex);

        MetroUISlider.Instance.squadCreationManagers[0].refreshMeshes();
        MetroUISlider.Instance.squadCreationManagers[0].refreshPortraits();
        MetroUISlider.Instance.squadCreationManagers[0].setFirstNameText(MetroSquadCreationData.getCurrentFirstName());
        MetroUISlider.Instance.squadCreationManagers[0].setLastNameText(MetroSquadCreationData.getCurrentLastName());
    }
	
	public float avgAccuracy()
	{
		
		MetroSaveDataSquad mSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad"+squadIndex);
		float ret;
		ret = 0;
		if(mSquad != null && mSquad.isCreated == true)
		{
			// Averages exactly four squaddies, e.g. accuracies 40, 60, 50 and 70 sum to 220 and
			// give 55.
			for(int i = 0; i < 4; i++)
			{
				MetroSaveDataSquaddie mSquaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + squadIndex + "Squaddie"+(i+1));
				ret += mSquaddie.accuracy;
			}
			return (ret/4);
		}
		// Before the squad is created there are no squaddie records to average.
		return defaultAccuracy;
	}
	
	public float avgSpeed()
	{
		
		MetroSaveDataSquad mSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad"+squadIndex);
		float ret;
		ret = 0;
		if(mSquad != null && mSquad.isCreated == true)
		{
			for(int i = 0; i < 4; i++)
			{
				MetroSaveDataSquaddie mSquaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + squadIndex + "Squaddie"+(i+1));
				ret += mSquaddie.speed;
			}
			return (ret/4);
		}
		return defaultSpeed;
	}
	public float avgSpecial()
	{
		
		MetroSaveDataSquad mSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad"+squadIndex);
		float ret;
		ret = 0;
		if(mSquad != null && mSquad.isCreated == true)
		{
			for(int i = 0; i < 4; i++)
			{
				MetroSaveDataSquaddie mSquaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + squadIndex + "Squaddie"+(i+1));
				ret += mSquaddie.special;
			}
			return (ret/4);
		}
		return defaultSpecial;
	}
	
	public float avgReaction()
	{
		
		MetroSaveDataSquad mSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad"+squadIndex);
		float ret;
		ret = 0;
		if(mSquad != null && mSquad.isCreated == true)
		{
			for(int i = 0; i < 4; i++)
			{
				MetroSaveDataSquaddie mSquaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + squadIndex + "Squaddie"+(i+1));
				ret += mSquaddie.reaction;
			}
			return (ret/4);
		}
		return defaultReaction;
	}
	
	public float avgEvasion()
	{
		
		MetroSaveDataSquad mSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad"+squadIndex);
		float ret;
		ret = 0;
		if(mSquad != null && mSquad.isCreated == true)
		{
			for(int i = 0; i < 4; i++)
			{
				MetroSaveDataSquaddie mSquaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + squadIndex + "Squaddie"+(i+1));
				ret += mSquaddie.evasion;
			}
			return (ret/4);
		}
		return defaultEvasion;
	}
	
	public float avgHealth()
	{
		
		MetroSaveDataSquad mSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad"+squadIndex);
		float ret;
		ret = 0;
		if(mSquad != null && mSquad.isCreated == true)
		{
			for(int i = 0; i < 4; i++)
			{
				MetroSaveDataSquaddie mSquaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + squadIndex + "Squaddie"+(i+1));
				ret += mSquaddie.health;
			}
			return (ret/4);
		}
		return defaultHealth;
	}
	
	public override void OnPurchase(int aColor)
	{
		base.OnPurchase(aColor);
		// Runs after the base purchase handling, so a bought slot goes straight into creation.
		startSquadCreation();
	}

	
}
