/*
 * Marketplace buttons for the color picker. One button opens the picker for its equipment type.
 * Each swatch shows a color block and a selection border.
 */
using UnityEngine;

public class PCColorPickerButton : PCMarketplaceButton 
{
	public EquipmentPiece.EquipmentType equipmentType;
	
	public override void OnClick(){
		marketPage.ColorPickerPressed( equipmentType );
		AudioController.Play("UI_Click");
	}
}

public class PCColorPickerSwatch : MonoBehaviour 
{
	public PCColorPicker colorPicker;
	public UISprite borderSprite;
	public UISprite colorBlockSprite;
	
	public void OnClick(){
		// Selection goes through the static PCColorPicker.instance rather than the colorPicker
		// field.
		PCColorPicker.instance.SelectSwatch(this);
	}
	
	public void showSelected(){
		// Selected swatches get a larger, colored border; unselected ones get a smaller, black
		// border.
		borderSprite.color = new Color(242.0f/255.0f, 111.0f/255.0f, 33.0f/255.0f);
		borderSprite.transform.localScale = new Vector3(60,60,1);
	}
	
	public void showUnselected(){
		borderSprite.color = Color.black;
		borderSprite.transform.localScale = new Vector3(50,50,1);
	}
	
	public void setColorBlock(Color color){
		colorBlockSprite.color = color;
	}
	
	/// <summary>
	/// The swatch's stored color is the color block sprite's own color.
	/// </summary>
	public Color getColor(){
		return colorBlockSprite.color;
	}
}
