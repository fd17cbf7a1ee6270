/*
 * Torso gear that can swap an arm renderer's shared material between two skin materials.
 */
using UnityEngine;

public class TorsoWear : Gear 
{
	//Gloves
	public Renderer armsOverride;
	public Material whiteManArmSkin;
	public Material blackManArmSkin;
	
	
	public void SetSkin(bool whiteGuy)
	{
		// Gear with no arm override leaves the skin untouched.
		if(!armsOverride)
			return;
			
		armsOverride.sharedMaterial = whiteGuy ? whiteManArmSkin : blackManArmSkin;
	}
}
