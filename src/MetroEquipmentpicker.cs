/*
 * Single picker panel for choosing which equipment part to colour, reached in two modes. In
 * workbench mode it colours gun parts; in loadout mode it colours a soldier's gear. Show stores
 * the caller's context on the static Instance and toggles the panel. In soldier mode it also saves
 * and restores the slider's sliding flag. SetType checks that the gun has the chosen attachment,
 * hides the picker, and opens the colour picker. In loadout mode the chosen colour is written to
 * the soldier's save data and the preview is recoloured.
 */
using UnityEngine;

public class MetroEquipmentpicker : MonoBehaviour {
	/// <summary>
	/// Starts null and is set in Awake or SetActiveInstance; every static call works on whichever
	/// instance was assigned last.
	/// </summary>
	public static MetroEquipmentpicker Instance = null;
	public MetroWorkbenchDetailsPanel workbench;
	public MetroFullscreenView fullscreen;
	public MetroSoldierPreview preview;
	public int soldierID;
	
	/// <summary>
	/// Slider sliding flag saved when a soldier-mode picker opens, restored when it closes.
	/// </summary>
	bool prevSlideState;
	
	public static void Show(bool aShow, MetroWorkbenchDetailsPanel aWorkbench, MetroFullscreenView aFullscreen)
	{
		// Soldier ID -1 marks workbench mode, so the private Show leaves the slider's sliding
		// state untouched.
		Show(aShow, aWorkbench, aFullscreen, -1, null);
	}
	
	public static void Show(bool aShow, int aSoldierID, MetroSoldierPreview aPreview)
	{
		// No workbench is passed, and SetType relies on that null to take the loadout colour path.
		Show(aShow, null, null, aSoldierID,aPreview);
	}
	
	private static void Show(bool aShow, MetroWorkbenchDetailsPanel aWorkbench, MetroFullscreenView aFullscreen, int aSoldierID, MetroSoldierPreview aPreview)
	{		
		Instance.workbench = aWorkbench;
		Instance.fullscreen = aFullscreen;
		Instance.preview = aPreview;
		Instance.soldierID = aSoldierID;
		// Fullscreen is switched on when showing; this method does not switch it back off on hide.
		if( aShow && aFullscreen != null ) Instance.fullscreen.SetFullscreen(true);
		Instance.gameObject.SetActive(aShow);
		// Show(true) and Show(false) must alternate here: a second Show(true) would save the
		// already-cleared false as the value to restore.
		if(aSoldierID != -1)
		{
			if(aShow)
			{
				Instance.prevSlideState = MetroUISlider.Instance.enableSliding;
				MetroUISlider.Instance.enableSliding = false;
			}
			else
			{
				MetroUISlider.Instance.enableSliding = Instance.prevSlideState;
			}
		}
	}
	
	/// <summary>
	/// Needs Instance to be set, so an Awake must have run first.
	/// </summary>
	public static bool IsActive { get { return Instance.gameObject.activeSelf; } }
	
	public void Awake()
	{
		Instance = this;
		
		// Forces the invisiButton to show or the drawing order gets put in the wrong place
		MetroHelper.GetChild(transform, "InvisibleThis").gameObject.SetActive(true);
		
		// Awake runs while the object is active, then hides it; it stays hidden until Show is
		// called.
		gameObject.SetActive(false);
	}
	
	public void SetType(EquipmentPiece.EquipmentType aType)
	{
		// In workbench mode, a part the previewed gun lacks shows a message and returns before the
		// picker is hidden, so the user can choose again. Gun needs no check.
		if( workbench != null )
		{
			if(aType == EquipmentPiece.EquipmentType.Gun)
			{

			}
			else if(aType == EquipmentPiece.EquipmentType.Grip && workbench.previewObj.GetComponent<Gun>().gripAttachment == null)
			{
				MetroMessageBox.ShowPanel(LocStrings.strings["noAttachment"], LocStrings.strings["youHaveNoGrip"], MetroMsg.OKOnly, string.Empty, LocStrings.strings["ok"], string.Empty, LocStrings.strings["ok"]);					
				return;
			}
			else if(aType == EquipmentPiece.EquipmentType.Muzzle && workbench.previewObj.GetComponent<Gun>().muzzleAttachment == null)
			{
				MetroMessageBox.ShowPanel(LocStrings.strings["noAttachment"], LocStrings.strings["youHaveNoMuzzle"], MetroMsg.OKOnly, string.Empty, LocStrings.strings["ok"], string.Empty, LocStrings.strings["ok"]);					
				return;
			}
			else if(aType == EquipmentPiece.EquipmentType.SideRail && workbench.previewObj.GetComponent<Gun>().sideRailAttachment == null)
			{
				MetroMessageBox.ShowPanel(LocStrings.strings["noAttachment"], LocStrings.strings["youHaveNoLight"], MetroMsg.OKOnly, string.Empty, LocStrings.strings["ok"], string.Empty, LocStrings.strings["ok"]);					
				return;
			}
			else if(aType == EquipmentPiece.EquipmentType.SightsOptics && workbench.previewObj.GetComponent<Gun>().sightsAttachment == null)
			{
				MetroMessageBox.ShowPanel(LocStrings.strings["noAttachment"], LocStrings.strings["youHaveNoSights"], MetroMsg.OKOnly, string.Empty, LocStrings.strings["ok"], string.Empty, LocStrings.strings["ok"]);					
				return;
			}
			else if(aType == EquipmentPiece.EquipmentType.UpperRail && workbench.previewObj.GetComponent<Gun>().upperRailAttachment == null)
			{
				MetroMessageBox.ShowPanel(LocStrings.strings["noAttachment"], LocStrings.strings["youHaveNoIR"], MetroMsg.OKOnly, string.Empty, LocStrings.strings["ok"], string.Empty, LocStrings.strings["ok"]);					
				return;
			}
		}
		
		// Hides the picker with the same context; in soldier mode this restores sliding.
		Show(false, workbench, fullscreen, this.soldierID, preview);
		if( workbench != null )
		{
			//pop a color picker, store the value in the proper spot when needed.
			workbench.selectedEquipment = aType;
			
			// Starting colour for types not handled in the branches below.
			int colorButton = 0xFF0000;
			
			if(aType == EquipmentPiece.EquipmentType.Gun)
			{
				colorButton = workbench.customGun.baseGunColor;
			}
			else if(aType == EquipmentPiece.EquipmentType.Grip)
			{
				if(workbench.previewObj.GetComponent<Gun>().gripAttachment == null)
				{
					MetroMessageBox.ShowPanel(LocStrings.strings["noAttachment"], LocStrings.strings["youHaveNoGrip"], MetroMsg.OKOnly, string.Empty, LocStrings.strings["ok"], string.Empty, LocStrings.strings["ok"]);					
					return;
				}
				colorButton = workbench.customGun.gripColor;
				
			}
			else if(aType == EquipmentPiece.EquipmentType.Muzzle)
			{
				if(workbench.previewObj.GetComponent<Gun>().muzzleAttachment == null)
				{
					MetroMessageBox.ShowPanel(LocStrings.strings["noAttachment"], LocStrings.strings["youHaveNoMuzzle"], MetroMsg.OKOnly, string.Empty, LocStrings.strings["ok"], string.Empty, LocStrings.strings["ok"]);					
					return;
				}
				colorButton = workbench.customGun.suppColor;
			}
			else if(aType == EquipmentPiece.EquipmentType.SideRail)
			{
				if(workbench.previewObj.GetComponent<Gun>().sideRailAttachment == null)
				{
					MetroMessageBox.ShowPanel(LocStrings.strings["noAttachment"], LocStrings.strings["youHaveNoLight"], MetroMsg.OKOnly, string.Empty, LocStrings.strings["ok"], string.Empty, LocStrings.strings["ok"]);					
					return;
				}
				colorButton = workbench.customGun.lightColor;
			}
			else if(aType == EquipmentPiece.EquipmentType.SightsOptics)
			{
				if(workbench.previewObj.GetComponent<Gun>().sightsAttachment == null)
				{
					MetroMessageBox.ShowPanel(LocStrings.strings["noAttachment"], LocStrings.strings["youHaveNoSights"], MetroMsg.OKOnly, string.Empty, LocStrings.strings["ok"], string.Empty, LocStrings.strings["ok"]);					
					return;
				}
				colorButton = workbench.customGun.sightsColor;
			}
			else if(aType == EquipmentPiece.EquipmentType.UpperRail)
			{
				if(workbench.previewObj.GetComponent<Gun>().upperRailAttachment == null)
				{
					MetroMessageBox.ShowPanel(LocStrings.strings["noAttachment"], LocStrings.strings["youHaveNoIR"], MetroMsg.OKOnly, string.Empty, LocStrings.strings["ok"], string.Empty, LocStrings.strings["ok"]);					
					return;
				}
				colorButton = workbench.customGun.irColor;
			}
			
			// selectedEquipment was set above, so the workbench holds which part the chosen colour
			// is for; SetColor is passed for both colour picker callbacks.
			MetroColorpicker.Show(MetroColorpicker.IntToColor(colorButton), workbench.SetColor, workbench.SetColor);
			
		}
		else
		{
			//loadout color picker passes null workbench
			//refer back to this.soldierID
			loadoutType = aType;
			// The loadout picker always starts at red rather than the soldier's current colour.
			MetroColorpicker.Show(Color.red, this.SetLoadoutColor, this.SetLoadoutColor);
		}
		// Runs after either branch has opened the colour picker.
		MetroColorpicker.Instance.UpdateSwatchColors();
	}
	
	/// <summary>
	/// Part chosen in loadout mode, read back by SetLoadoutColor when the colour picker reports a
	/// colour.
	/// </summary>
	EquipmentPiece.EquipmentType loadoutType;
	
	//onSwap for loadout preview
	public void SetActiveInstance()
	{
		// Points the static Show and IsActive at this picker; needed when more than one picker
		// exists in the scene.
		Instance = this;
	}
	
	private void SetLoadoutColor(Color aColor)
	{
		// Writes directly into the soldier's save data. Types other than body armour, helmet and
		// uniform change no field but still recolour the preview.
		MetroSaveDataSquaddie squaddie = MetroData.Instance.GetSquaddie(soldierID);
		if(loadoutType == EquipmentPiece.EquipmentType.BodyArmor)
		{
			squaddie.vestColor = MetroColorpicker.ColorToInt(aColor);
		} 
		else if (loadoutType == EquipmentPiece.EquipmentType.Helmet)
		{
			squaddie.helmetColor = MetroColorpicker.ColorToInt(aColor);
		}
		else if (loadoutType == EquipmentPiece.EquipmentType.Uniform)
		{
			squaddie.uniformColor = MetroColorpicker.ColorToInt(aColor);
		}
		
		if(this.preview != null)
		{
			// Reapplies all three stored colours, not only the one that changed.
			preview.soldierMan.SetColors(squaddie.uniformColor, squaddie.vestColor, squaddie.helmetColor);
		}
		else
		{
			Debug.Log("Preview is stil null!");
		}
	}
}
