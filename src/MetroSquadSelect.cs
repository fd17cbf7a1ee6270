/*
 * Controls the squad selection screen. It keeps one SquadSelectGuy highlighted and fills the stat
 * bars, value texts, name, description, flag and purchase/activate buttons for it.
 * selectCurrentSquad highlights the squad that matches PlayerValues.CurrentlySelectedSquadIndex,
 * and selectGuy highlights the clicked one. Both end in setInfo, which reads list data and save
 * data from MetroData. activateCurrentSquad calls the squad data's OnSelect and then runs setInfo
 * again to refresh the buttons.
 */
using System;
using UnityEngine;

public class MetroSquadSelect : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake only after the first selectCurrentSquad refresh has run.
	/// </summary>
	public static MetroSquadSelect instance;
	
	public SquadSelectGuy[] squadSelectGuys;
	public SquadSelectGuy currentlySelected;
	public MetroPurchaseItemEvent purchaseEvent;
	
	
	public GameObject activateButton;
	public GameObject purchaseButton;
	public TextMesh activeText;
	public TextMesh squadName;
	public TextMesh squadDesc;
	public GameObject silverIcon;
	public UILabel silverText;
		
	public MetroStatBlocks accuracyBlocks;
	public MetroStatBlocks reactionBlocks;
	public MetroStatBlocks healthBlocks;
	public MetroStatBlocks speedBlocks;
	public MetroStatBlocks evasionBlocks;
	public MetroStatBlocks specialBlocks;
	
	public TextMesh accuracyValText;
	public TextMesh reactionValText;
	public TextMesh healthValText;
	public TextMesh speedValText;
	public TextMesh evasionValText;
	public TextMesh specialValText;
	
	public UISprite flagSprite;
	
	public void Awake()
	{
		selectCurrentSquad();
		instance = this;
	}
	
	public void selectCurrentSquad()
	{
		// If no guy matches, currentlySelected keeps its previous value. If several match, each
		// shows as selected and the last one becomes currentlySelected.
		foreach (SquadSelectGuy ssg in squadSelectGuys)
		{
			if (ssg.mySquadID == PlayerValues.CurrentlySelectedSquadIndex)
			{
				currentlySelected = ssg;
				ssg.showSelected();
			}
			else
			{
				ssg.showUnselected();
			}
		}
		
		setInfo();
	}
	
	public void selectGuy(SquadSelectGuy dude)
	{
		// Compares squad IDs rather than references, so any guy sharing dude's ID is highlighted
		// too.
		foreach (SquadSelectGuy ssg in squadSelectGuys)
		{
			if (ssg.mySquadID == dude.mySquadID)
			{
				currentlySelected = ssg;
				ssg.showSelected();
			}
			else
			{
				ssg.showUnselected();
			}
		}
		
		setInfo();
	}
	
	public void setInfo()
	{
		if (currentlySelected != null)
		{
			// The key is "Squad" plus the ID; for example, ID 3 reads "Squad3". The cast requires
			// that entry to be a MetroListDataSquad.
			MetroListDataSquad data = (MetroListDataSquad)MetroData.Instance.Get("Squads", "Squad" + currentlySelected.mySquadID);
			// Stat indices 0 to 5 map in order to the accuracy, reaction, health, speed, evasion
			// and special bars.
			accuracyBlocks.setPercent(data.GetStatValue(0));
			reactionBlocks.setPercent(data.GetStatValue(1));
			healthBlocks.setPercent(data.GetStatValue(2));
			speedBlocks.setPercent(data.GetStatValue(3));
			evasionBlocks.setPercent(data.GetStatValue(4));
			specialBlocks.setPercent(data.GetStatValue(5));
			
			accuracyValText.text = "" + data.avgAccuracy();
			reactionValText.text = "" + data.avgReaction();
			healthValText.text = "" + data.avgHealth();
			speedValText.text = "" + data.avgSpeed();
			evasionValText.text = "" + data.avgEvasion();
			specialValText.text = "" + data.avgSpecial();
			
			squadName.text = data.name.ToUpper();
			squadDesc.text = data.description;
			
		
			
			MetroSaveDataInventory inventory = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");
			
			// Active-squad branch: the squad is the player's current one and is owned. A created
			// squad shows ACTIVE with no buttons; an uncreated one offers only Activate.
			if (currentlySelected.mySquadID == PlayerValues.CurrentlySelectedSquadIndex && inventory.HasItem("Squad" + currentlySelected.mySquadID) > 0)
			{
				MetroSaveDataSquad squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + currentlySelected.mySquadID);
				
				if (squad.isCreated)
				{
					purchaseButton.SetActive(false);
					activateButton.SetActive(false);
					silverIcon.SetActive(false);
					activeText.text = "ACTIVE";
					silverText.text = "";
					
					
					
				}
				else
				{
					activeText.text = "";
					purchaseButton.SetActive(false);
					activateButton.SetActive(true);
					silverIcon.SetActive(false);
					silverText.text = "";
				}
			}
			else
			{
				// Any other case: if the squad has an IAP card, ownership comes from a stored IAP
				// flag; otherwise it comes from the inventory.
				activeText.text = "";
				
				bool hasIt = false;
				bool hasIAPCard = false;
				bool hasIAPEnabled = false;
				string iapCost = "";
				
				if (data.associatedIAPCard != "")
				{
					hasIAPCard = true;
					// myIAPCard is read only between setIapCard and clearIAPCard here.
					data.setIapCard();
					
					// A stored value of 1 under the card's IAP id counts as bought. Price and
					// store availability are fetched only when that value is not 1.
					if (PizzaPrefs.GetInt(data.myIAPCard.iapId,0) == 1)
					{
						hasIt = true;
					}
					else
					{
						iapCost = data.myIAPCard.getPriceForDetailPanel();
						hasIAPEnabled = data.myIAPCard.isStoreAvailable();
					
					}
					data.clearIAPCard();
				}
				else
				{
					
					hasIt = inventory.HasItem("Squad" + currentlySelected.mySquadID) > 0;	
				}
				
			
				if (hasIt)
				{
					purchaseButton.SetActive(false);
					activateButton.SetActive(true);
					silverIcon.SetActive(false);
					silverText.text = "";
					
				}
				else
				{
					
					// Purchase is offered for every squad without an IAP card, and for IAP squads
					// only when the store is available; the purchase event receives this squad's
					// data.
					if (hasIAPEnabled || !hasIAPCard)
					{
						purchaseEvent.dataItem = data;
						purchaseButton.SetActive(true);
					}
					else
					{
						purchaseButton.SetActive(false);                                    
					}
					activateButton.SetActive(false);
					// Silver squads show the icon and their silverCost. IAP squads show the price
					// string in the same label, with no icon.
					silverIcon.SetActive(!hasIAPCard);
					if (hasIAPCard)
						silverText.text = iapCost;
					else
						silverText.text = "" + data.silverCost;
				}
			}
			
			
			// Flags by squad ID: IDs 4 to 8 have their own sprites, with 6 and 7 at half alpha.
			// Any other ID falls back to USFlagSlim.
			if (currentlySelected.mySquadID == 4)
			{
				flagSprite.spriteName = "CanadianFlagSlim";
				flagSprite.color = Color.white;
			}
			else if (currentlySelected.mySquadID == 5)
			{
				flagSprite.spriteName = "UKFlagSlim";
				flagSprite.color = Color.white;
			}
			else if (currentlySelected.mySquadID == 6)
			{
				flagSprite.spriteName = "GermanFlagSlim";
				flagSprite.color = new Color(1.0f,1.0f,1.0f,0.5f);				
			}
			else if (currentlySelected.mySquadID == 7)
			{
				flagSprite.spriteName = "RussianFlagSlim";
				flagSprite.color = new Color(1.0f,1.0f,1.0f,0.5f);				
			}
			else if (currentlySelected.mySquadID == 8)
			{
				flagSprite.spriteName = "FrozenSynapseFlagSlim";
				flagSprite.color = Color.white;				
			}
			else
			{
				flagSprite.spriteName = "USFlagSlim";
				flagSprite.color = Color.white;
			}
		}
	}
	
	/// <summary>
	/// setInfo runs after OnSelect so the buttons and ACTIVE text reflect any change OnSelect made.
	/// </summary>
	public void activateCurrentSquad()
	{
		if (currentlySelected != null)
		{
			MetroListDataSquad data = (MetroListDataSquad)MetroData.Instance.Get("Squads", "Squad" + currentlySelected.mySquadID);
			
			data.OnSelect();
			setInfo();
		}
	}
}
