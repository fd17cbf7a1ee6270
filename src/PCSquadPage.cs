/*
 * Shows one squad's four soldiers and lets the player make that squad active or delete it. The
 * viewed squad number, counted from 1, is kept in the static squadViewingIndex, which the soldier
 * stats page also reads. Deleting a squad returns its soldiers' gear to inventory, destroys its
 * save objects and renumbers every later squad down by one.
 */
using System;
using UnityEngine;

public class PCSquadPage : PCMenu
{
	public UILabel[] soldierLabels;

	public UILabel[] soldierLabels2;

	/// <summary>
	/// The squad currently shown, counted from 1. It is shared with PCSoldierStatsPage.
	/// </summary>
	public static int squadViewingIndex;

	public GameObject activeSquadButton;

	public GameObject deleteSquadButton;

	public UILabel squadNameLabel;

	public override void activateMenu(int num)
	{
		base.activateMenu(num);
		initialize(num);
	}

	public override void deactivateMenu()
	{
		base.deactivateMenu();
		PCMenuSoldierMeshes.Instance.hideDudes();
	}

	private void Update()
	{
	}

	public void initialize(int num)
	{
		// A number of zero or less opens the currently selected squad.
		if (num <= 0)
		{
			num = PlayerValues.CurrentlySelectedSquadIndex;
		}
		squadViewingIndex = num;
		// The active squad cannot be made active again or deleted, so both buttons are hidden for
		// it.
		if (squadViewingIndex == PlayerValues.CurrentlySelectedSquadIndex)
		{
			activeSquadButton.SetActive(false);
			deleteSquadButton.SetActive(false);
		}
		else
		{
			activeSquadButton.SetActive(true);
			deleteSquadButton.SetActive(true);
		}
		PCMenuSoldierMeshes.Instance.ChangeSquad(num, false);
		PCMenuSoldierMeshes.Instance.parentGuysToTransform(base.transform);
		PCMenuSoldierMeshes.Instance.lineup4Guys(-280f);
		PCMenuSoldierMeshes.Instance.showDudes();
		// Squad saves are looked up by the name "Squad" followed by the squad number.
		MetroSaveDataSquad metroSaveDataSquad = MetroData.Instance.GetSave("Squad" + num) as MetroSaveDataSquad;
		squadNameLabel.text = metroSaveDataSquad.teamName;
		Debug.Log(metroSaveDataSquad.teamName);
		for (int i = 0; i < soldierLabels.Length; i++)
		{
			// Soldier slots are 1-based, so label i shows soldier i + 1.
			MetroSaveDataSquaddie squaddie = MetroData.Instance.GetSquaddie(num, i + 1);
			soldierLabels[i].text = squaddie.firstInitialLastName().ToUpper();
			soldierLabels2[i].text = squaddie.mySpecializationStringAbbrev().ToUpper() + "\nLEVEL " + squaddie.level;
		}
	}

	public void makeCurrentlyViewedActive()
	{
		// The viewed squad is now the active one, so the buttons are hidden as initialize would
		// do.
		PlayerValues.CurrentlySelectedSquadIndex = squadViewingIndex;
		activeSquadButton.SetActive(false);
		deleteSquadButton.SetActive(false);
		PCMenuListManager.instance.updateActiveSquadText();
	}

	public void deleteSquadViewing()
	{
		MetroSaveDataInventory metroSaveDataInventory = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");
		int squadIndex = squadViewingIndex;
		MetroSaveDataSquad metroSaveDataSquad = MetroData.Instance.GetSave("Squad" + squadIndex) as MetroSaveDataSquad;
		// The doomed squad is renamed before any later squad takes over its "Squad" name, so two
		// objects never carry that name at once.
		metroSaveDataSquad.gameObject.name = "DELETING";
		for (int i = 0; i < 4; i++)
		{
			MetroSaveDataSquaddie squaddie = MetroData.Instance.GetSquaddie(squadIndex, i + 1);
			if (!(squaddie == null))
			{
				// Gear slots that are empty or "None" hold no item, so nothing is returned for
				// them.
				if (squaddie.facegear != string.Empty && squaddie.facegear != "None")
				{
					metroSaveDataInventory.AddItem(squaddie.facegear, "GearFacegear", 0);
				}
				if (squaddie.helmet != string.Empty && squaddie.helmet != "None")
				{
					metroSaveDataInventory.AddItem(squaddie.helmet, "GearHelmets", 0);
				}
				if (squaddie.vest != string.Empty && squaddie.vest != "None")
				{
					metroSaveDataInventory.AddItem(squaddie.vest, "GearVests", 0);
				}
				if (squaddie.uniform != string.Empty && squaddie.uniform != "None")
				{
					metroSaveDataInventory.AddItem(squaddie.uniform, "GearUniforms", 0);
				}
				squaddie.gameObject.name = "DELETEDUDE";
				UnityEngine.Object.Destroy(squaddie.gameObject);
			}
		}
		metroSaveDataInventory.Save();
		// Every later squad moves down one slot. Example: deleting squad 2 of 4 renames squad 3 to
		// Squad2 and squad 4 to Squad3. The selected index follows the squad it points to.
		for (int j = squadIndex + 1; j <= MetroData.numSquadsOwned; j++)
		{
			MetroSaveDataSquad metroSaveDataSquad2 = MetroData.Instance.GetSave("Squad" + j) as MetroSaveDataSquad;
			metroSaveDataSquad2.gameObject.name = "Squad" + (j - 1);
			if (PlayerValues.CurrentlySelectedSquadIndex == j)
			{
				PlayerValues.CurrentlySelectedSquadIndex = j - 1;
			}
			metroSaveDataSquad2.SquadIndex--;
			metroSaveDataSquad2.Save();
			for (int k = 0; k < 4; k++)
			{
				MetroSaveDataSquaddie squaddie2 = MetroData.Instance.GetSquaddie(j, k + 1);
				// Each soldier's object name and squadID follow the squad's new index, and the
				// soldier is saved again.
				squaddie2.gameObject.name = "Sq" + metroSaveDataSquad2.SquadIndex + "Squaddie" + (k + 1);
				squaddie2.squadID = metroSaveDataSquad2.SquadIndex;
				squaddie2.Save();
			}
		}
		// numSquadsOwned is lowered only after the renumbering loop, which needs the old count as
		// its upper bound.
		UnityEngine.Object.Destroy(metroSaveDataSquad.gameObject);
		MetroData.numSquadsOwned--;
		PizzaPrefs.SaveToDisk();
		PCMenuListManager.instance.refreshSquadList();
		PCMenuListManager.instance.showMenu(PCMenuListManager.instance.squadsNode);
	}
}
