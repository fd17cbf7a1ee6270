/*
 * Upgrade picker for one attachment type of the selected soldier's gun. On activation, setList
 * builds a scrolling list with one row per piece of that type. It reuses the template button as
 * the first row and clones it for the rest. setCurEquipped then titles the screen and highlights
 * the piece already fitted. Tapping a row highlights it, and Equip swaps that piece onto the
 * soldier. The type comes from MainMenu_Controller.upgradeType and the soldier from
 * currentlySelectedSoldier.
 */
using UnityEngine;
using System.Collections.Generic;
public class MainMenu_UpgradeEquip : MainMenu_Submenu 
{	public GameObject button;
	
	/// <summary>
	/// Set after the first setList; before that, the row array is created fresh.
	/// </summary>
	public bool initialized = false;
	
	public string curSelected;
	
	/// <summary>
	/// Row index currently highlighted, so setSelected can restore its background.
	/// </summary>
	public int lastSelected;
	
	/// <summary>
	/// Row objects kept across visits; the array grows to the largest list seen and does not
	/// shrink.
	/// </summary>
	public GameObject[] buttons;
	
	public UIDraggablePanel dragPanel;
	
	public TextMesh header;
	
	/// <summary>
	/// Pieces of the current type, with row i showing pieces[i].
	/// </summary>
	List<EquipmentPiece> pieces = new List<EquipmentPiece>();
	
	public MainMenu_MarketplaceButton[] buttonElements;
	
	public MainMenu_Controller mainScript;
	
	void Update()
	{	if(fUp || fDown)
			handleFading();
	}
	
	public void setButton(int x)
	{	buttonElements[x].itemName.text = LocStrings.strings[pieces[x].equipmentId];
		// Gold wins when an item has both prices, and an item with no price shows a silver icon
		// and 0. For example, gold 0 and silver 150 shows a silver icon with 150.
		if(pieces[x].goldPrice > 0)
		{	buttonElements[x].gold.enabled = true;
			buttonElements[x].silver.enabled = false;
			buttonElements[x].itemPrice.text = string.Empty+pieces[x].goldPrice;
		}
		else if(pieces[x].silverPrice > 0)
		{	buttonElements[x].silver.enabled = true;
			buttonElements[x].gold.enabled = false;
			buttonElements[x].itemPrice.text = string.Empty+pieces[x].silverPrice;
		}
		else
		{	buttonElements[x].silver.enabled = true;
			buttonElements[x].gold.enabled = false;
			buttonElements[x].itemPrice.text = "0";
		}
		buttonElements[x].numOwned.text = string.Empty+Inventory.numAvailableInInventory(pieces[x]);

        buttonElements[x].myPiece = pieces[x];
	}
	
	public void setList()
	{	pieces = Inventory.AllEquipmentPiecesOfType(MainMenu_Controller.upgradeType);
		// Sized to this list, while buttons may be longer from an earlier, bigger list.
		buttonElements= new MainMenu_MarketplaceButton[pieces.Count];
		
		if(!initialized)
		{	
			buttons = new GameObject[pieces.Count];
		}
		else if(pieces.Count > buttons.Length)
		{	GameObject [] replacer = buttons;
			buttons = new GameObject[pieces.Count];
			for(int i = 0; i < replacer.Length; i ++)
				buttons[i] = replacer[i];
		}
		
		
		// The template itself is row 0, so this assumes at least one piece, since pieces[0] is
		// read.
		buttons[0] = button;
		
		buttonElements[0] = button.GetComponent<MainMenu_MarketplaceButton>();
		setButton(0);
		
		for(int i = 1; i < buttonElements.Length; i ++)
		{	if(buttons[i] ==null)
			{
				// Clones are named Item_Button plus a 1-based number, which ButtonPressed matches.
				// Each one sits 115 units further below the template, so row 3 (i 2) is 230 lower.
				buttons[i] = (GameObject) Instantiate(button,new Vector3(0,0,0),Quaternion.identity);
				buttons[i].name = "Item_Button"+(i+1);
				buttons[i].GetComponent<UIButtonMessage>().target  = buttons[i];
				buttons[i].transform.parent = button.transform.parent;
				buttons[i].transform.position = button.transform.position;
				buttons[i].transform.localScale = new Vector3(1,1,1);
				buttons[i].transform.localPosition -= new Vector3(0,i*115f,0);
			}
			buttonElements[i] = buttons[i].GetComponent<MainMenu_MarketplaceButton>();
			setButton(i);
		}
		
		// Hides rows left over from a longer earlier list, then resets the scroll panel. For
		// example, buttons of length 8 with 5 pieces hides rows 5 to 7.
		Invoke("deactivateButtons",0.02f);
		
		initialized = true;
	}
	
	public void deactivateButtons()
	{
		ScDebug.Log("Setting them off");
		for(int i = buttonElements.Length; i < buttons.Length; i ++)
		{	ScDebug.Log("Button "+i+" should be off.");
			buttons[i].SetActive(false);
		}
		
		dragPanel.ResetPosition();
	}
	
	public void setCurEquipped()
	{	EquipmentPiece piece = null;
		switch(MainMenu_Controller.upgradeType)
		{
			case EquipmentPiece.EquipmentType.SightsOptics:
				header.text = "<i>"+LocStrings.strings["optics"]+"</i>"; 
				piece = PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].getOptics();
				break;
			case EquipmentPiece.EquipmentType.Grip:
				header.text = "<i>"+LocStrings.strings["grips"]+"</i>"; 
				piece = PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].getGrip();
				break;
			case EquipmentPiece.EquipmentType.Magazine:
				header.text = "<i>"+LocStrings.strings["magazines"]+"</i>"; 
				piece = PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].getMagazine();
				break;
			case EquipmentPiece.EquipmentType.Trigger:
				header.text = "<i>"+LocStrings.strings["triggers"]+"</i>"; 
				piece = PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].getTrigger();
				break;
			case EquipmentPiece.EquipmentType.Muzzle:
				header.text = "<i>"+LocStrings.strings["muzzles"]+"</i>"; 
				piece = PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].getMuzzle();
				break;
			case EquipmentPiece.EquipmentType.RailSystem:
				header.text = "<i>"+LocStrings.strings["railSystems"]+"</i>"; 
				piece = PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].getRailSystem();
				break;
			case EquipmentPiece.EquipmentType.Stock:
				header.text = "<i>"+LocStrings.strings["stocks"]+"</i>"; 
				piece = PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].getStock();
				break;
			case EquipmentPiece.EquipmentType.SideRail:
				header.text = "<i>"+LocStrings.strings["sideRailParts"]+"</i>"; 
				piece = PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].getSideRail();
				break;
			case EquipmentPiece.EquipmentType.UpperRail:
				header.text = "<i>"+LocStrings.strings["upperRailParts"]+"</i>"; 
				piece = PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].getUpperRail();
				break;
		}
		
		lastSelected = 0;	// nothing picked yet in this list (a part the gun lacks is null)
		curSelected = string.Empty;
		// Rows whose piece has the fitted id get the grey highlight and become the selection, and
		// all others turn white. With nothing fitted, curSelected stays empty.
		for(int i = 0; i < buttonElements.Length; i ++)
		{	if(piece != null && piece.equipmentId == buttonElements[i].myPiece.equipmentId)
			{	buttonElements[i].background.color = new Color(0.56f,0.56f,0.56f,1);
				curSelected = buttonElements[i].myPiece.equipmentId;
				lastSelected = i;
			}
			else
				buttonElements[i].background.color = Color.white;
		}
	}
	
	public void ButtonPressed(string bN)
	{	if(bN == "Button_Equip")
			setNewUpgrade(curSelected);
		if(bN == "Button_Cancel")
			mainScript.TransitionMenu(8);
		
		for(int i = 0; i < buttonElements.Length; i ++)
		{	if(bN == "Item_Button"+(i+1)) //This is super stupid, but it was better than the alternative of messing with the gui elements
				setSelected(i);
		}
	}
	
	public void setSelected(int x)
	{	buttonElements[lastSelected].background.color = Color.white;
		buttonElements[x].background.color = new Color(0.56f,0.56f,0.56f,1);
		curSelected = buttonElements[x].myPiece.equipmentId;
		lastSelected = x;
	}
	
	/// <summary>
	/// Each type goes to the matching swap method of the selected soldier, given the chosen
	/// equipment id.
	/// </summary>
	public void setNewUpgrade(string newItem)
	{	switch(MainMenu_Controller.upgradeType)
		{	case EquipmentPiece.EquipmentType.SightsOptics:
				PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].swapOptics(newItem);
				break;
			case EquipmentPiece.EquipmentType.Grip:
				PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].swapGrip(newItem);
				break;
			case EquipmentPiece.EquipmentType.Magazine:
				PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].swapMagazine(newItem);
				break;
			case EquipmentPiece.EquipmentType.Trigger:
				PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].swapTrigger(newItem);
				break;
			case EquipmentPiece.EquipmentType.Muzzle:
				PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].swapMuzzle(newItem);
				break;
			case EquipmentPiece.EquipmentType.RailSystem:
				PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].swapRailSystem(newItem);
				break;
			case EquipmentPiece.EquipmentType.Stock:
				PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].swapStock(newItem);
				break;
			case EquipmentPiece.EquipmentType.SideRail:
				PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].swapSideRail(newItem);
				break;
			case EquipmentPiece.EquipmentType.UpperRail:
				PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].swapUpperRail(newItem);
				break;
		}
	}
	
	/// <summary>
	/// setList must run first, since setCurEquipped reads the rows it builds.
	/// </summary>
	public override void additionalInit()
	{	setList();
		setCurEquipped();
	}
}
