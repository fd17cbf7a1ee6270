/*
 * Keeps one squad card highlighted in the squad-select menu and can activate the squad behind it.
 * Awake highlights the card whose mySquadID equals PlayerValues.CurrentlySelectedSquadIndex, and a
 * card's click calls selectGuy to move the highlight. Both paths record the chosen card in
 * currentlySelected. activateCurrentSquad then calls OnSelect on that squad's list data.
 */
using UnityEngine;

public class PCSquadSelect : PCMenu
{
	public void Awake()
	{
		// The highlight is set up before the static instance is registered, so other code that
		// reads instance sees the menu already synced to the saved selection.
		selectCurrentSquad();
		PCSquadSelect.instance = this;
	}

	/// <summary>
	/// If no card's ID matches the saved index, every card is unhighlighted and currentlySelected
	/// keeps its previous value, which may be null.
	/// </summary>
	public void selectCurrentSquad()
	{
		for (int i = 0; i < squadSelectGuys.Length; i++)
		{
			PCSquadSelectGuy pcsquadSelectGuy = squadSelectGuys[i];
			if (pcsquadSelectGuy.mySquadID == PlayerValues.CurrentlySelectedSquadIndex)
			{
				currentlySelected = pcsquadSelectGuy;
				pcsquadSelectGuy.showSelected();
			}
			else
			{
				pcsquadSelectGuy.showUnselected();
			}
		}
		setInfo();
	}

	public void selectGuy(PCSquadSelectGuy dude)
	{
		for (int i = 0; i < squadSelectGuys.Length; i++)
		{
			PCSquadSelectGuy pcsquadSelectGuy = squadSelectGuys[i];
			// Cards are matched by ID, not by reference. Cards that share an ID are all
			// highlighted, and the last of them becomes currentlySelected.
			if (pcsquadSelectGuy.mySquadID == dude.mySquadID)
			{
				currentlySelected = pcsquadSelectGuy;
				pcsquadSelectGuy.showSelected();
			}
			else
			{
				pcsquadSelectGuy.showUnselected();
			}
		}
		setInfo();
	}

	public void setInfo()
	{
		if (currentlySelected != null)
		{
			MetroListDataSquad metroListDataSquad = (MetroListDataSquad)MetroData.Instance.Get("Squads", "Squad" + currentlySelected.mySquadID);
			MetroSaveDataInventory metroSaveDataInventory = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");
			if (currentlySelected.mySquadID == PlayerValues.CurrentlySelectedSquadIndex && metroSaveDataInventory.HasItem("Squad" + currentlySelected.mySquadID) > 0)
			{
				MetroSaveDataSquad metroSaveDataSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + currentlySelected.mySquadID);
				if (!metroSaveDataSquad.isCreated)
				{
					return;
				}
			}
			else if (metroSaveDataInventory.HasItem("Squad" + currentlySelected.mySquadID) > 0)
			{
			}
		}
	}

	public void activateCurrentSquad()
	{
		// Does nothing when no card has been chosen. Otherwise the key is "Squad" plus the card
		// ID, for example "Squad2" for ID 2.
		if (currentlySelected != null)
		{
			MetroListDataSquad metroListDataSquad = (MetroListDataSquad)MetroData.Instance.Get("Squads", "Squad" + currentlySelected.mySquadID);
			metroListDataSquad.OnSelect();
			setInfo();
		}
	}

	public static PCSquadSelect instance;

	public PCSquadSelectGuy[] squadSelectGuys;

	public PCSquadSelectGuy currentlySelected;

	public GameObject silverIcon;

	public UILabel silverText;

	public MetroStatBlocks accuracyBlocks;

	public MetroStatBlocks reactionBlocks;

	public MetroStatBlocks healthBlocks;

	public MetroStatBlocks speedBlocks;

	public MetroStatBlocks evasionBlocks;

	public TextMesh accuracyValText;

	public TextMesh reactionValText;

	public TextMesh healthValText;

	public TextMesh speedValText;

	public TextMesh evasionValText;
}
