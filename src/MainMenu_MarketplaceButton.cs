/*
 * Holds the display parts of one marketplace row and the equipment piece it shows.
 */
using UnityEngine;

public class MainMenu_MarketplaceButton : MonoBehaviour 
{	public UISprite gold;
	public UISprite silver;
	
	public TextMesh itemName;
	
	public TextMesh itemPrice;
	
	public TextMesh numOwned;
	
	public bool isGold;
	
	public UISlicedSprite background;
	
	public EquipmentPiece myPiece;
}
