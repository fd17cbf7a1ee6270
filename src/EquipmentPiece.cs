/*
 * Base component for equippable items. It holds prices, speed impact, an EquipmentType tag and
 * consumable data such as medpack strength and energy drink effects.
 */
using UnityEngine;


public class EquipmentPiece : MonoBehaviour 
{
	
	public enum ConsumableType
	{
		Grenade,
		EnergyDrink,
		Medpack,
		LargeMedpack,
		Sniper,
		Defibrillator,
	}
	
	public enum EquipmentType
	{		
		Uniform,
		BodyArmor,
		Helmet,
		Gun,
		Stock,
		Barrel,
		Trigger,
		Grip,
		SightsOptics,
		UpperRail,
		RailSystem,
		Magazine,
		Muzzle,
		SideRail,
		Consumable,
		KitItem,
		HelmetAttachment,
		GasSystem
	}
	
	
	public string equipmentId;
	public float speedImpact;
	public int goldPrice;
	public int silverPrice;

	public bool isStock;

	//Medpacks
	public float medpackStrength = .25f;
	
    /// <summary>
    /// Gun.Initialize sets this to the carrying character. Gun's hit and fire methods read its
    /// cells, lean state and alignment, so it must be set before they run.
    /// </summary>
    public Character holder;

    public EquipmentPiece.EquipmentType equipmentType;
	public EquipmentPiece.ConsumableType consumableType;

    public EnergyDrinkStatus.EnergyDrinkEffects energyDrinkEffects;
	
	public Vector3 renderCameraOffset = Vector3.zero;
	public Vector3 renderCameraRotation = Vector3.zero;
}
