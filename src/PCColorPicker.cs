/*
 * An HSB color editor for an equipment piece. Initialize opens the panel, places three sliders at
 * the starting color and sets the static isActive flag. While that flag is set, Update reads the
 * sliders each frame and paints the piece and its direct children. Finish closes the panel and
 * returns the chosen color as a packed int. A row of swatches holds saved colors that can be
 * applied to the sliders, overwritten and persisted through PizzaPrefs under per-index keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PCColorPicker : MonoBehaviour 
{
	#region FIELDS
	
	/// <summary>
	/// Hue, saturation and brightness as integers from 0 to 255, taken from slider positions in the
	/// 0 to 1 range. For example, 0.5 becomes 128.
	/// </summary>
	[System.NonSerialized]
	public int hValue;
	[System.NonSerialized]
	public int sValue;
	[System.NonSerialized]
	public int bValue;
	
	public Color[] defaultColors = new Color[10];
	private List<HSBColor> colorList = new List<HSBColor>(10);
	private List<HSBColor> defaultList = new List<HSBColor>(10);
	/// <summary>
	/// Packed color passed to Initialize.
	/// </summary>
	private int initialColor;
	public PCScrollBar hSlider;
	public PCScrollBar sSlider;
	public PCScrollBar bSlider;
	public UILabel pvLabel;
	public static bool isActive;
	public EquipmentPiece editingPiece;
	
	public List<GameObject> swatchList;
	public static PCColorPicker instance;
	public PCColorPickerSwatch defaultSwatch;
	private PCColorPickerSwatch selectedSwatch;
	
	/// <summary>
	/// Tracks whether the hue has changed since the panel was enabled or reset to the default
	/// color. Update uses it to lift a dull starting color only once.
	/// </summary>
	private bool movedHueSlider = false;
	public UISprite selectionIcon;
	
	
	public UIButtonKeys firstButton;
	#endregion
	#region INITIALIZATION
	/// <summary>
	/// Exposes the picker through the static instance and starts hidden. It builds the default and
	/// working lists from defaultColors with alpha forced to 1, then overwrites the working list
	/// with saved values. The swatches are refreshed only after that, so they show the loaded
	/// colors.
	/// </summary>
	void Awake()
	{
		instance = this;
		this.gameObject.SetActive(false);
		
		movedHueSlider = false;

		for ( int i = 0; i < defaultColors.Length; i++ )
		{
			defaultColors[i].a= 1;
			defaultList.Add(new HSBColor(defaultColors[i]));
			
			colorList.Add(new HSBColor(defaultColors[i]));
		}
		
		// Start with the previously stored colors

		LoadColors();
		
		// Make sure the swatches reflect the colors that are actually
		// stored in the colorList.
		
		UpdateSwatchColors();

		selectedSwatch = defaultSwatch;
		defaultSwatch.showSelected();
	}
	
	/// <summary>
	/// Each time the panel opens, the hue-lift flag is cleared and the default swatch becomes the
	/// selected one.
	/// </summary>
	void OnEnable()
	{
		movedHueSlider = false;
		selectedSwatch = defaultSwatch;
		defaultSwatch.showSelected();
	}
	
	void OnDisable()
	{
		// if disabled due to a canceled state
		if(selectedSwatch != null)
		{
			selectedSwatch.showUnselected();
			selectedSwatch = null;
		}
	}
	
	public void Initialize( EquipmentPiece piece, Color _initialColor )
	{
		Initialize( piece, MetroColorpicker.ColorToInt(_initialColor) );
	}
	public void Initialize( EquipmentPiece piece, int _initialColor )
	{
		// The panel must be active and isActive must be set before editingPiece is used, because
		// Update paints editingPiece whenever isActive is true.
		this.gameObject.SetActive(true);
		isActive = true;
		
		editingPiece = piece;
		initialColor = _initialColor;
		
		HSBColor cVal =  new HSBColor(MetroColorpicker.IntToColor(initialColor));
		
		hValue = Mathf.RoundToInt( cVal.h * 255 );
		sValue = Mathf.RoundToInt( cVal.s * 255 );
		bValue = Mathf.RoundToInt( cVal.b * 255 );
		
		hSlider.ScrollPoint = cVal.h;
		sSlider.ScrollPoint = cVal.s;
		bSlider.ScrollPoint = cVal.b;
	}
	
	public int Finish()
	{
		this.gameObject.SetActive(false);
		
		isActive = false;
		
		editingPiece = null;
		
		// The final color comes from the slider positions, not from the last values Update cached.
		hValue = Mathf.RoundToInt( hSlider.ScrollPoint * 255 );
		sValue = Mathf.RoundToInt( sSlider.ScrollPoint * 255 );
		bValue = Mathf.RoundToInt( bSlider.ScrollPoint * 255 );
		
		
		
		return MetroColorpicker.ColorToInt( new HSBColor( hValue / 255f, sValue / 255f, bValue / 255f ).ToColor() );
	}
	#endregion
	#region MONOBEHAVIOUR
	void Update()
	{
		if ( isActive )
		{
			int old = hValue;
			
			hValue = Mathf.RoundToInt( hSlider.ScrollPoint * 255 );
			
			// On the first hue change, saturation or brightness below 0.1 is raised to 0.4, so a
			// hue picked from a near-gray or near-black start is visible.
			if(movedHueSlider == false && hValue != old )
			{
				movedHueSlider = true;
				
				if(sSlider.ScrollPoint < 0.1f)
				{
					sSlider.ScrollPoint = 0.4f;
				}
				
				if(bSlider.ScrollPoint < 0.1f)
				{
					bSlider.ScrollPoint = 0.4f;
				}
			}
			
			sValue = Mathf.RoundToInt( sSlider.ScrollPoint * 255 );
			bValue = Mathf.RoundToInt( bSlider.ScrollPoint * 255 );
			
			// Only the piece and its direct children are tinted. Deeper descendants keep their
			// color.
			SetColorImmidiateChildren( editingPiece.transform, new HSBColor( hValue / 255f, sValue / 255f, bValue / 255f ).ToColor() );
		}
	}
	#endregion
	#region PUBLIC METHODS
	public void SelectSwatch(PCColorPickerSwatch swatch){
		if(selectedSwatch != null)
		{
			selectedSwatch.showUnselected();
		}
		
		selectedSwatch = swatch;
		
		selectedSwatch.showSelected();
	}
	
	/// <summary>
	/// Depth-first. Every renderer in the whole subtree gets the color.
	/// </summary>
	public static void SetColor( Transform aRoot, Color aColor )
	{
		SetColorNoRecurse( aRoot.gameObject, aColor );
		
		for ( int i = 0; i < aRoot.childCount; i++ )
			SetColor( aRoot.GetChild( i ), aColor );
	}
	public static void SetColorImmidiateChildren( Transform aParent, Color aColor )
	{
		SetColorNoRecurse( aParent.gameObject, aColor );
		
		for ( int i = 0; i < aParent.childCount; i++ )
		{
			SetColorNoRecurse( aParent.GetChild(i).gameObject, aColor );
		}
	}
    /// <summary>
    /// Sets "_Color" on every material of the object's renderer. Objects without a renderer are
    /// skipped.
    /// </summary>
    public static void SetColorNoRecurse(GameObject aObj, Color aColor)
    {
        if (aObj.renderer)
        {
            for (int i = 0; i < aObj.renderer.materials.Length; i++)
            {
                aObj.renderer.materials[i].SetColor("_Color", aColor);
            }
        }
    }
	
	public static int ColorToInt( Color aColor )
	{
		// Packs 8-bit channels as 0xRRGGBB, flooring each channel. For example, r=1, g=0.5, b=0
		// gives 255<<16 | 127<<8 | 0.
		int colorInt = ( Mathf.FloorToInt(aColor.r * 255 ) << 16 ) | ( Mathf.FloorToInt(aColor.g * 255 ) << 8 ) | Mathf.FloorToInt(aColor.b * 255 );
		return colorInt;
	}
	
	/// <summary>
	/// Inverse of ColorToInt. It reads the three low bytes and always returns alpha 1.
	/// </summary>
	public static Color IntToColor( int aColor )
	{
		float r = ( aColor & 0xFF0000 ) >> 16;
		float g = ( aColor & 0xFF00 ) >> 8;
		float b = aColor & 0xFF;
		
		Color rgb = new Color( r / 255, g / 255, b / 255, 1 );
		return rgb;
	}
	#endregion
	#region PRIVATE METHODS
	private void LoadColors()
	{
		// Reads up to the stored count, defaulting to 10. That count has to stay within the number
		// of default colors, because defaultList and colorList are indexed by it. The three HSB
		// fields are stored in the packed int's three bytes and read back into the same fields, so
		// each is kept only to 1/255 precision.
		int count = PizzaPrefs.GetInt("colorpicker_swatch_count", 10);
		for (int i = 0; i < count; i++)
		{
			Color c = IntToColor( PizzaPrefs.GetInt("colorpicker_swatch_"+i, 
				PCColorPicker.ColorToInt(new Color(defaultList[i].h, defaultList[i].s, defaultList[i].b)) ));
		
			colorList[i] = new HSBColor(c.r, c.g, c.b);
		}
	}
	
	private void SaveColors()
	{
		// The count is written first, so the next load knows how many per-index keys to read.
		PizzaPrefs.SetInt("colorpicker_swatch_count", colorList.Count);
		for (int i = 0; i < colorList.Count; i++)
		{
			PizzaPrefs.SetInt("colorpicker_swatch_"+i, 
				PCColorPicker.ColorToInt(new Color(colorList[i].h,colorList[i].s,colorList[i].b)));
		}
		PizzaPrefs.SaveToDisk();
	}
	
	// Updates the list of colors that need to be saved
	// This is so we don't have to iterate over the swatchList when we need a value
	// from one of the color swatches
	private void matchColorListToSwatches()
	{
		// Uses the stored count rather than swatchList.Count.
		int count = PizzaPrefs.GetInt("colorpicker_swatch_count", 10);
		for (int i = 0; i < count; i++)
		{
			Color c = swatchList[i].GetComponent<PCColorPickerSwatch>().getColor();
		
			colorList[i] = new HSBColor(c);
		}
	}

	// Applies the colors from colorList to all of the swatches
	public void UpdateSwatchColors()
	{
		// Assumes colorList has at least as many entries as swatchList.
		for (int i = 0; i < swatchList.Count; i++)
		{
			SetSwatchColor(swatchList[i], colorList[i].ToColor() );
		}
	}
	
	private void SetSwatchColor(GameObject aSwatchObj, Color aColor)
	{
		aSwatchObj.GetComponent<PCColorPickerSwatch>().setColorBlock(aColor);
	}
	#endregion
	#region BUTTON CALLBACKS
	public void useSelectedSwatchColor(){
		// Loads the selected swatch's color into the sliders. Update then shows it on the piece on
		// the next frame.
		HSBColor cVal =  new HSBColor(selectedSwatch.getColor());
		
		hValue = Mathf.RoundToInt( cVal.h * 255 );
		sValue = Mathf.RoundToInt( cVal.s * 255 );
		bValue = Mathf.RoundToInt( cVal.b * 255 );
		
		hSlider.ScrollPoint = cVal.h;
		sSlider.ScrollPoint = cVal.s;
		bSlider.ScrollPoint = cVal.b;
	}
	
	public void overwriteSelectedSwatch()
	{
		// Order matters here. The swatch is painted first, the list is then rebuilt from the
		// swatches, and only then is it saved, so the new color is what gets persisted.
		selectedSwatch.setColorBlock(new HSBColor( hValue / 255f, sValue / 255f, bValue / 255f ).ToColor());
		
		matchColorListToSwatches();
		
		// Save the updated color list
		SaveColors();
	}
	
	public void useDefaultColor()
	{
		Color defaultColor = Color.white;
		
		// Guns and gun attachments supply their own default color. Any other piece falls back to
		// white.
		if(editingPiece as Gun != null)
		{
			defaultColor = (editingPiece as Gun).defaultColor;
		}
		else if(editingPiece as GunAttachment != null)
		{
			defaultColor = (editingPiece as GunAttachment).defaultColor;
		}

		HSBColor cVal =  new HSBColor(defaultColor);
		
		hValue = Mathf.RoundToInt( cVal.h * 255 );
		sValue = Mathf.RoundToInt( cVal.s * 255 );
		bValue = Mathf.RoundToInt( cVal.b * 255 );
		
		hSlider.ScrollPoint = cVal.h;
		sSlider.ScrollPoint = cVal.s;
		bSlider.ScrollPoint = cVal.b;
		
		// Clearing the flag lets the next hue move raise a low saturation or brightness again.
		movedHueSlider = false;
	}

	#endregion
}
