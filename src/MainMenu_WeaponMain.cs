/*
 * Shows the weapon screen for the currently selected soldier. Each activation re-animates that
 * soldier's gun in the stats box. The gun is reloaded from Resources only when the selected
 * soldier has changed since the last activation, which lastSoldier tracks. The buttons either go
 * back to menu 3, or record an equipment slot in the controller's static upgradeType and then move
 * to menu 9.
 */
using UnityEngine;

public class MainMenu_WeaponMain : MainMenu_Submenu
{
	public MainMenu_Controller mainScript;
	public TextMesh rifleName;
	public MainMenu_GunStatsBox gunBox;
	
	/// <summary>
	/// Starts at -1 so the first activation loads a gun, unless the selected index is itself -1.
	/// </summary>
	public int lastSoldier=-1;
	
	Gun curGun;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		if(fUp || fDown)
		{
			handleFading();
		}
	}
	
	public void ButtonPressed(string bN)
	{
		
		if(bN=="Button_Cancel")
		{
			mainScript.TransitionMenu(3);
		}
		
		if(bN=="Button_Optics")
		{
			// upgradeType is static, so the screen opened by TransitionMenu(9) can read which slot
			// to list; it has to be set before the transition.
			MainMenu_Controller.upgradeType =EquipmentPiece.EquipmentType.SightsOptics;
			mainScript.TransitionMenu(9);
		}
		if(bN=="Button_Triggers")
		{
			MainMenu_Controller.upgradeType =EquipmentPiece.EquipmentType.Trigger;
			mainScript.TransitionMenu(9);
		}
		if(bN=="Button_GasSystems")
		{
		}
		if(bN=="Button_Grips")
		{
			MainMenu_Controller.upgradeType =EquipmentPiece.EquipmentType.Grip;
			mainScript.TransitionMenu(9);
		}
		if(bN=="Button_Magazines")
		{
			MainMenu_Controller.upgradeType =EquipmentPiece.EquipmentType.Magazine;
			mainScript.TransitionMenu(9);
		}
		if(bN=="Button_RailsBarrels")
		{
			MainMenu_Controller.upgradeType =EquipmentPiece.EquipmentType.RailSystem;
			mainScript.TransitionMenu(9);
		}
		if(bN=="Button_SideRails")
		{
			MainMenu_Controller.upgradeType =EquipmentPiece.EquipmentType.SideRail;
			mainScript.TransitionMenu(9);
		}
		if(bN=="Button_UpperRails")
		{
			MainMenu_Controller.upgradeType =EquipmentPiece.EquipmentType.UpperRail;
			mainScript.TransitionMenu(9);
		}
		if(bN=="Button_Stocks")
		{
			MainMenu_Controller.upgradeType =EquipmentPiece.EquipmentType.Stock;
			mainScript.TransitionMenu(9);
		}
		if(bN=="Button_Suppressors")
		{
			MainMenu_Controller.upgradeType =EquipmentPiece.EquipmentType.Muzzle;
			mainScript.TransitionMenu(9);
		}
	}
	
	public override void additionalInit()
	{
		// When the soldier is unchanged, curGun is reused rather than destroyed and instantiated
		// again, but the stats box is still re-animated below.
		if(lastSoldier!=MainMenu_Controller.currentlySelectedSoldier)
		{
		if (gunBox.gunToAnimate!=null)
		{
			Object.DestroyImmediate(gunBox.gunToAnimate.gameObject);
		}
		
		EquipmentPiece p = PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].getGun();
		
		rifleName.text = LocStrings.strings[p.equipmentId];
		// The equipment id both keys the localized name and names the prefab under
		// Equipment/Guns/.
		curGun = Instantiate(Resources.Load("Equipment/Guns/"+p.equipmentId ,typeof(Gun) ),Vector3.zero,Quaternion.identity) as Gun;
		}
		
		gunBox.Animate(curGun,0.8f);
		
		lastSoldier = MainMenu_Controller.currentlySelectedSoldier;
	}
	
	public override void additionalDeactivate()
	{
	gunBox.isLiveUpdating = false;	
	}
	
}
