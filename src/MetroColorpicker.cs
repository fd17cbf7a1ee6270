/*
 * A singleton color-picker panel lets the user pick a color with hue, saturation and brightness
 * sliders and keeps a persistent bank of swatches. Show sets the start color and callbacks and
 * activates the panel, and OnEnable lays it out. LateUpdate then scales the panel up, or down to
 * inactive once Hide sets the hiding flag. Slider changes and SetColor both update the preview
 * star and report through onColorUpdate. The star can be dragged onto swatches to store its color.
 * Swatch colors are loaded from PizzaPrefs in Awake and saved in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MetroColorpicker : MonoBehaviour
{
	private const float scaleSpeed = 10.0f;

	/// <summary>
	/// Assigned in Awake, so the static members below need Awake to have run on an instance first.
	/// </summary>
	public static MetroColorpicker Instance;
	public UIAtlas atlas;
	public Color[] defaultColors = new Color[10];

	private Color startColor;
	private UISprite star;
	private UIScrollBar hueSlider;
	private UIScrollBar saturationSlider;
	private UIScrollBar brightnessSlider;
	private float h = 0.0f;
	private float s = 0.5f;
	private float b = 0.5f;
	/// <summary>
	/// Swatch colors in grid order; index 0 is forced to black in Awake, which SetSwatchColor
	/// renders as the current equipment's default color.
	/// </summary>
	private List<HSBColor> colorList = new List<HSBColor>(10);
	private List<HSBColor> defaultList = new List<HSBColor>(10);
	private List<GameObject> swatchList;
	private GameObject dragStar;
	private float swatchSize = 48;
	private float swatchPadding = 20;
	private int swatchColumns = 5;
	/// <summary>
	/// Scale the panel grows back to on each show, captured in Awake before the panel is
	/// deactivated.
	/// </summary>
	private Vector3 finalScale;
	/// <summary>
	/// While true, LateUpdate shrinks the panel and deactivates it; OnDisable clears it so the next
	/// show grows again.
	/// </summary>
	private bool hiding;

	private Action<Color> onColorConfirm;
	private Action<Color> onColorUpdate;

	/// <summary>
	/// Sets the callbacks before SetColor, so onColorUpdate immediately receives the start color.
	/// </summary>
	public static void Show(Color aStartColor, Action<Color> aOnColorConfirm = null, Action<Color> aOnColorUpdate = null)
	{
		Instance.startColor = aStartColor;
		Instance.onColorConfirm = aOnColorConfirm;
		Instance.onColorUpdate = aOnColorUpdate;
		Instance.SetColor(aStartColor);
		Instance.gameObject.SetActive(true);
		MetroUISlider.Instance.enableSliding = false;
	}

	public static bool IsActive
	{
		get
		{
			return Instance.gameObject.activeSelf;
		}
	}

	/// <summary>
	/// Reports startColor through onColorConfirm, so closing this way hands the caller its original
	/// color back.
	/// </summary>
	public static void Hide()
	{
		Instance.hiding = true;

		if (Instance.onColorConfirm != null)
			Instance.onColorConfirm(Instance.startColor);
	}

	void Awake()
	{
		Instance = this;
		MetroHelper.GetChild(Instance.transform, "InvisibleThis").gameObject.SetActive(true);

		// Alpha is forced to 1 because swatches are stored and compared only by their RGB-derived
		// HSB values.
		for (int i = 0; i < defaultColors.Length; ++i)
		{
			defaultColors[i].a = 1.0f;
			defaultList.Add(new HSBColor(defaultColors[i]));
			colorList.Add(new HSBColor(defaultColors[i]));
		}

		hueSlider = MetroHelper.GetChild(transform, "SliderHue").gameObject.GetComponent<UIScrollBar>();
		saturationSlider = MetroHelper.GetChild(transform, "SliderSaturation").gameObject.GetComponent<UIScrollBar>();
		brightnessSlider = MetroHelper.GetChild(transform, "SliderBrightness").gameObject.GetComponent<UIScrollBar>();
		star = MetroHelper.GetChild(transform, "PreviewStar").gameObject.GetComponent<UISprite>();

		SetColor(new HSBColor(h, s, b));

		hueSlider.onChange = OnSliders;
		saturationSlider.onChange = OnSliders;
		brightnessSlider.onChange = OnSliders;

		//load previous color bank if available
		LoadColors();
		// Overrides whatever was loaded for slot 0, so the first swatch always stays the
		// default-equipment swatch.
		colorList[0] = new HSBColor(0.0f, 0.0f, 0.0f);
		UpdateSwatches(MetroHelper.GetChild(transform, "SwatchStart").localPosition);

		finalScale = transform.localScale;

		// Deactivated last, after every child lookup, so the panel starts hidden but fully wired.
		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		// Starting from zero lets LateUpdate animate the panel up to finalScale.
		transform.localScale = Vector3.zero;

		if (MetroUISlider.Instance != null)
			MetroUISlider.Instance.enableSliding = false;

		// Converts the UI root's fixed height into a matching width for the current aspect ratio.
		// For example, manualHeight 720 on a 1920x1080 screen gives 1280, so the slider box sits
		// at (-640, -110) and the swatch box at (0, -110), each 640 by 250.
		float manualWidth = UIRoot.list[0].manualHeight * ((float) Screen.width / Screen.height);
		var offset = manualWidth/2;
		var offsetHeight = -UIRoot.list[0].manualHeight/2 + 250;
		SetSliderDimensions(new Vector2(-offset, offsetHeight),
		                    new Vector2(manualWidth/2, 250));
		SetSwatchDimensions(new Vector2(0, offsetHeight),
		                    new Vector2(manualWidth/2, 250));
	}

	void OnDisable()
	{
		if (MetroUISlider.Instance != null && MetroFullscreenView.ActiveInstance == null)
			MetroUISlider.Instance.enableSliding = true;

		hiding = false;
	}

	void OnDestroy()
	{
		SaveColors();
	}
	
	void LateUpdate()
	{
		//make drag star follow mouse without moving
		if (dragStar != null)
		{
			// Only the ray origin's x and y are used, giving the cursor's position on the UI
			// plane.
			Ray flyRay = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
			dragStar.transform.position = new Vector3(flyRay.origin.x, flyRay.origin.y, 0);
			dragStar.transform.localPosition += new Vector3(0, 0, -2400);
		}

		if (hiding)
		{
			// Lerping by scaleSpeed * deltaTime closes a fixed fraction of the gap each frame
			// (about 1/6 at 60 fps), so the scale approaches zero without reaching it; the 0.01
			// threshold ends the animation.
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, scaleSpeed * Time.deltaTime);
			if (transform.localScale.x < 0.01f)
			{
				gameObject.SetActive(false);
			}
		}
		else
		{
			transform.localScale = Vector3.Lerp(transform.localScale, finalScale, scaleSpeed * Time.deltaTime);
		}
	}

	void OnSliders(UIScrollBar aScrollBar)
	{
		h = hueSlider.scrollValue;
		// Maps the slider range 0..1 to 10/255..1 for saturation and 30/255..1 for brightness, so
		// neither reaches zero. Slider 0 gives s = 10/255 and b = 30/255, and slider 1 gives
		// exactly 1 for both.
		s = (saturationSlider.scrollValue * 245) / 255 + 10 / 255.0f;
		b = (brightnessSlider.scrollValue * 225) / 255 + 30 / 255.0f;

		star.color = new HSBColor(h, s, b).ToColor();
		// Raises each channel to a small floor (1/255 red, 20/255 green and blue), so the result
		// is never pure black; pure black is the swatch marker for the equipment default.
		star.color = new Color(
			Math.Max(1 / 255.0f, star.color.r),
			Math.Max(20 / 255.0f, star.color.g),
			Math.Max(20 / 255.0f, star.color.b));

		if (onColorUpdate != null)
			onColorUpdate(star.color);
	}

	public void OnStarPress()
	{
		//make a star at mouse spot
		if (dragStar != null)
		{
			Destroy(dragStar);
			dragStar = null;
		}
		// Any previous drag star is destroyed first, so at most one follows the pointer;
		// LateUpdate moves it each frame.
		dragStar = new GameObject("DragStar");
		UISprite sprite = dragStar.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = "IconStar";
		sprite.color = star.color;
		dragStar.transform.parent = transform;
		dragStar.transform.localScale = star.transform.localScale;
	}

	public void OnStarRelease(GameObject aSwatch)
	{
		int index = swatchList.IndexOf(aSwatch);

		// Swatch 0 is the fixed default-equipment slot and cannot be overwritten by dropping a
		// color on it.
		if (index != 0)
		{
			MetroHelper.GetComponent<UISprite>(swatchList[index].transform, "Color").color = star.color;
			colorList[index] = new HSBColor(star.color);
		}
	}

	public void OnStarDestroy()
	{
		if (dragStar != null)
		{
			Destroy(dragStar);
			dragStar = null;
		}
	}

	public void OnConfirm()
	{
		// Hide already calls onColorConfirm with startColor, so the callback runs twice here; the
		// second call carries the picked color.
		Hide();
		if (MetroFullscreenView.ActiveInstance != null)
			MetroFullscreenView.ActiveInstance.SetFullscreen(false);
		if (onColorConfirm != null)
			onColorConfirm(star.color);
	}

	//Color Bank saving/loading
	void LoadColors()
	{
		int count = PizzaPrefs.GetInt("colorpicker_swatch_count", 10);
		for (int i = 0; i < count; ++i)
		{
			// Each stored int packs a swatch's h, s and b values into the red, green and blue
			// slots, not an RGB color. The default uses the matching defaultList entry, and
			// SaveColors writes the same layout.
			Color col = IntToColor(PizzaPrefs.GetInt("colorpicker_swatch_" + i, ColorToInt(new Color (defaultList[i].h, defaultList[i].s, defaultList[i].b))));
			colorList[i] = new HSBColor(col.r, col.g, col.b);
		}
	}

	void SaveColors()
	{
		PizzaPrefs.SetInt("colorpicker_swatch_count", colorList.Count);
		for (int i = 0; i < colorList.Count; ++i)
		{
			PizzaPrefs.SetInt("colorpicker_swatch_" + i, ColorToInt(new Color (colorList[i].h, colorList[i].s, colorList[i].b)));
		}
	}

	public void SetColor(Color aColor)
	{
		HSBColor col = new HSBColor(aColor);
		SetColor(col);
	}

	public void SetColor(HSBColor aColor)
	{
		// Clamps to the lowest values OnSliders can produce before inverting its mapping. For s =
		// 1 the saturation slider gets (1 - 10/255) * 255 / 245 = 1, and for s = 0 the clamp gives
		// 0.
		float trueS = Math.Max(aColor.s, 10.0f / 255.0f);
		float trueB = Math.Max(aColor.b, 20.0f / 255.0f);
		hueSlider.scrollValue = aColor.h;
		saturationSlider.scrollValue = ((trueS - (10.0f/255.0f)) * 255) / 245;
		brightnessSlider.scrollValue = ((trueB - (30.0f/255.0f)) * 255) / 225;
		// The star takes the given color directly rather than the slider-quantized value, so
		// Show's start color is shown exactly.
		star.color = aColor.ToColor();

		if (onColorUpdate != null)
			onColorUpdate(star.color);
	}

	public void UpdateSwatches(Vector3 aStartPos)
	{
		// The grid is built only once; later calls just recolor the existing swatches.
		if (swatchList == null)
		{
			swatchList = new List<GameObject>();
			for (int i = 0; i < colorList.Count; ++i)
			{
				GameObject swatch = MakeSwatch(i);
				// Cells are swatchSize + swatchPadding = 68 units wide, centered on SwatchStart.
				// With 10 swatches in 5 columns, x runs from -146 (column 0) to 126 (column 4),
				// and rows sit at y = 44 and y = -24.
				swatch.transform.localPosition = new Vector3((i%swatchColumns)*(swatchSize + swatchPadding) + (swatchSize / 2) - swatchColumns * (swatchSize + swatchPadding) / 2, -Mathf.FloorToInt(i / swatchColumns) * (swatchSize + swatchPadding) + colorList.Count/swatchColumns * (swatchSize + swatchPadding) / 2 - (swatchSize / 2), 0);
				swatchList.Add(swatch);
			}
		}

		UpdateSwatchColors();
	}

	public void UpdateSwatchColors()
	{
		for (int i = 0; i < swatchList.Count; ++i)
		{
			SetSwatchColor(swatchList[i], colorList[i].ToColor());
		}
	}

	GameObject MakeSwatch(int i)
	{
		GameObject swatchButton = new GameObject("Swatch");
		GameObject colorSprite = new GameObject("Color");
		GameObject borderSprite = new GameObject("Border");
		swatchButton.transform.parent = MetroHelper.GetChild(Instance.transform, "SwatchStart");
		swatchButton.transform.localScale = new Vector3(1, 1, 1);
		colorSprite.transform.parent = swatchButton.transform;
		borderSprite.transform.parent = swatchButton.transform;
		UISprite sprite = colorSprite.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = "White";
		sprite.pivot = UIWidget.Pivot.Center;
		sprite = borderSprite.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = "Black";
		sprite.pivot = UIWidget.Pivot.Center;
		colorSprite.transform.localScale = new Vector3(swatchSize, swatchSize, 1);
		borderSprite.transform.localScale = new Vector3(swatchSize + 2, swatchSize + 2, 1);
		// Pushing the color sprite 1 unit toward the camera keeps it drawn over the slightly
		// larger black border, which shows as a 1-unit frame.
		colorSprite.transform.localPosition -= new Vector3(0, 0, 1);
		if (i == 0)
		{
			// The first swatch gets a wider border to set the default slot apart.
			borderSprite.transform.localScale = new Vector3(60, 60, 1);
		}
		BoxCollider box = swatchButton.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0, 0);
		// The collider is 20 units larger than the swatch so drops near the edge still hit it.
		box.size = new Vector3(swatchSize + 20, swatchSize + 20, 0);
		swatchButton.AddComponent<MetroColorpickerEndDrag>().pickerPanel = this;

		return swatchButton;
	}

	void SetSwatchColor(GameObject aSwatchObj, Color aColor)
	{
		// If black is set as swatch color, try to use the default equipment color instead.
		if (aColor.r == 0 && aColor.g == 0 && aColor.b == 0)
		{
			// White is kept when no workbench panel is found or no branch below matches.
			Color equipmentColor = Color.white;
			GameObject workbenchDetailsPanel = GameObject.Find("WorkbenchDetailsPanel");
			if (workbenchDetailsPanel != null)
			{
				// Default workbench is white
				MetroHelper.GetChild(aSwatchObj.transform, "Color").GetComponent<UISprite>().spriteName = "White";
				
				MetroWorkbenchDetailsPanel workbenchScript = workbenchDetailsPanel.GetComponent<MetroWorkbenchDetailsPanel>();
				if (workbenchScript != null && workbenchScript.previewObj != null)
				{
					Gun currentGun = workbenchScript.previewObj.GetComponent<Gun>();
					// Only the attachment type currently selected in the workbench supplies the
					// color and optional icon; a missing attachment leaves the white default.
					if (workbenchScript.selectedEquipment == EquipmentPiece.EquipmentType.Muzzle && currentGun.muzzleAttachment != null)
					{
						equipmentColor = currentGun.muzzleAttachment.defaultColor;
						if (currentGun.muzzleAttachment.defaultSwatchIcon != string.Empty)
						{
							MetroHelper.GetChild(aSwatchObj.transform, "Color").GetComponent<UISprite>().spriteName = currentGun.muzzleAttachment.defaultSwatchIcon;
						}
					}
					else if (workbenchScript.selectedEquipment == EquipmentPiece.EquipmentType.Grip && currentGun.gripAttachment != null)
					{
						equipmentColor = currentGun.gripAttachment.defaultColor;
						if (currentGun.gripAttachment.defaultSwatchIcon != string.Empty)
						{
							MetroHelper.GetChild(aSwatchObj.transform, "Color").GetComponent<UISprite>().spriteName = currentGun.gripAttachment.defaultSwatchIcon;
						}
					}
					else if (workbenchScript.selectedEquipment == EquipmentPiece.EquipmentType.SightsOptics && currentGun.sightsAttachment != null)
					{
						equipmentColor = currentGun.sightsAttachment.defaultColor;
						if (currentGun.sightsAttachment.defaultSwatchIcon != string.Empty)
						{
							MetroHelper.GetChild(aSwatchObj.transform, "Color").GetComponent<UISprite>().spriteName = currentGun.sightsAttachment.defaultSwatchIcon;
						}
					}
					else if (workbenchScript.selectedEquipment == EquipmentPiece.EquipmentType.UpperRail && currentGun.upperRailAttachment != null)
					{
						equipmentColor = currentGun.upperRailAttachment.defaultColor;
						if (currentGun.upperRailAttachment.defaultSwatchIcon != string.Empty)
						{
							MetroHelper.GetChild(aSwatchObj.transform, "Color").GetComponent<UISprite>().spriteName = currentGun.upperRailAttachment.defaultSwatchIcon;
						}
					}
					else if (workbenchScript.selectedEquipment == EquipmentPiece.EquipmentType.SideRail && currentGun.sideRailAttachment != null)
					{
						equipmentColor = currentGun.sideRailAttachment.defaultColor;
						if (currentGun.sideRailAttachment.defaultSwatchIcon != string.Empty)
						{
							MetroHelper.GetChild(aSwatchObj.transform, "Color").GetComponent<UISprite>().spriteName = currentGun.sideRailAttachment.defaultSwatchIcon;
						}
					}
					else if (workbenchScript.selectedEquipment == EquipmentPiece.EquipmentType.Gun)
					{
						equipmentColor = currentGun.defaultColor;
						if (currentGun.defaultSwatchIcon != string.Empty)
						{
							MetroHelper.GetChild(aSwatchObj.transform, "Color").GetComponent<UISprite>().spriteName = currentGun.defaultSwatchIcon;
						}
					}
				}
			}
			MetroHelper.GetChild(aSwatchObj.transform, "Color").GetComponent<UISprite>().color = equipmentColor;
		}
		else
		{
			MetroHelper.GetChild(aSwatchObj.transform, "Color").GetComponent<UISprite>().color = aColor;
		}
	}

	public void SetSliderDimensions(Vector2 aPos, Vector2 aSize)
	{
		Transform sliderBox = MetroHelper.GetChild(transform, "SliderBox");
		sliderBox.localPosition = new Vector3(aPos.x, aPos.y, -1057);
		Transform background = MetroHelper.GetChild(sliderBox, "Background");
		// The ratio of the background's old scale to the new size is applied to the three sliders
		// below.
		Vector3 multiplier = new Vector3(background.localScale.x / aSize.x, background.localScale.y / aSize.y, 1);
		background.localScale = new Vector3(aSize.x, aSize.y, 0);
		// The background sprite is centered, so shifting it by half its size puts its top-left
		// corner at the box origin.
		background.localPosition = new Vector3(background.localScale.x / 2, -background.localScale.y / 2, 0);
		MetroHelper.GetChild(sliderBox, "SliderHue").localScale = multiplier;
		MetroHelper.GetChild(sliderBox, "SliderBrightness").localScale = multiplier;
		MetroHelper.GetChild(sliderBox, "SliderSaturation").localScale = multiplier;
		MetroHelper.GetChild(sliderBox, "PreviewStar").localPosition = new Vector3(aSize.x, 0, 0);
		// Centers a 200-unit-tall slider stack vertically. For a height of 250, top is -25, and
		// the sliders sit at -75, -144 and -213, 69 units apart, each with its label 30 units
		// above.
		float top = -(aSize.y - 200) / 2;
		MetroHelper.GetChild(sliderBox, "SliderHue").localPosition = new Vector3(25, top - 50, -2);
		MetroHelper.GetChild(sliderBox, "SliderSaturation").localPosition = new Vector3(25, top - 119, -2);
		MetroHelper.GetChild(sliderBox, "SliderBrightness").localPosition = new Vector3(25, top - 188, -2);
		MetroHelper.GetChild(sliderBox, "lblHue").localPosition = new Vector3(75, top - 20, -2);
		MetroHelper.GetChild(sliderBox, "lblSaturation").localPosition = new Vector3(75, top - 89, -2);
		MetroHelper.GetChild(sliderBox, "lblBrightness").localPosition = new Vector3(75, top - 158, -2);
	}

	public void SetSwatchDimensions(Vector2 aPos, Vector2 aSize)
	{
		Transform swatchBox = MetroHelper.GetChild(transform, "SwatchBox");
		swatchBox.localPosition = new Vector3(aPos.x, aPos.y, -1057);
		Transform background = MetroHelper.GetChild(swatchBox, "Background");
		Vector3 multiplier = new Vector3(background.localScale.x / aSize.x, background.localScale.y / aSize.y, 1);
		background.localScale = new Vector3(aSize.x, aSize.y, 0);
		background.localPosition = new Vector3(background.localScale.x / 2, -background.localScale.y / 2, 0);
		float top = -(aSize.y - 200) / 2;
		Transform farBG = MetroHelper.GetChild(swatchBox, "FarBackground");
		MetroHelper.GetChild(swatchBox, "FarBackground").localPosition = new Vector3(aSize.x / 2, 0, -2);
		MetroHelper.GetChild(swatchBox, "FarBackgroundBorder").localPosition = new Vector3(aSize.x / 2, 0, -2);
		// The label, swatch grid and confirm button are placed from FarBackground's current
		// height, so they follow that sprite's scale rather than aSize.y.
		MetroHelper.GetChild(swatchBox, "lblDrag").localPosition = new Vector3(aSize.x / 2, -farBG.localScale.y + 14, -2);
		MetroHelper.GetChild(swatchBox, "SwatchStart").localPosition = new Vector3(aSize.x / 2, -farBG.localScale.y / 2, -15);
		MetroHelper.GetChild(swatchBox, "ConfirmButton").localPosition = new Vector3(aSize.x / 2, -farBG.localScale.y - 50, -2);
	}

	public static int ColorToInt(Color aColor)
	{
		// Packs 8 bits per channel as 0xRRGGBB and drops alpha; channels must lie in 0..1 to stay
		// in their byte. Flooring means (1, 0.5, 0) becomes 255, 127, 0, that is 0xFF7F00.
		int colorInt = Mathf.FloorToInt(aColor.r * 255) << 16 |
			Mathf.FloorToInt(aColor.g * 255) << 8 |
				Mathf.FloorToInt(aColor.b * 255);

		return colorInt;
	}

	public static Color IntToColor(int aColor)
	{
		float r = ((aColor & 0xFF0000) >> 16) / 255.0f;
		float g = ((aColor & 0x00FF00) >> 8) / 255.0f;
		float b = (aColor & 0x0000FF) / 255.0f;

		// Alpha is always restored as 1, matching the alpha forced in Awake.
		return new Color(r, g, b, 1);
	}

	//Tests to ensure conversions equal correct values
	static void TestColorTranslation(Color[] aColors = null)
	{
		Color col = IntToColor(ColorToInt(new Color(1, 1, 1)));
		Debug.Log("Color (" + col.r + "," + col.g + "," + col.b + ") should be -> (1,1,1)");
		col = IntToColor(ColorToInt(new Color(0, 0, 0)));
		Debug.Log("Color (" + col.r + "," + col.g + "," + col.b + ") should be -> (0,0,0)");
		// Flooring makes 0.5 return as 127/255, about 0.498, so this line and the later 0.5 checks
		// will not log exactly 0.5.
		col = IntToColor(ColorToInt(new Color(0.5f, 0.5f, 0.5f)));
		Debug.Log("Color (" + col.r + "," + col.g + "," + col.b + ") should be -> (0.5f,0.5f,0.5f)");
		col = IntToColor(ColorToInt(new Color(1, 0.5f, 0.5f)));
		Debug.Log("Color (" + col.r + "," + col.g + "," + col.b + ") should be -> (1f,0.5f,0.5f)");
		col = IntToColor(ColorToInt(new Color(0.5f, 1, 0.5f)));
		Debug.Log("Color (" + col.r + "," + col.g + "," + col.b + ") should be -> (0.5f,1f,0.5f)");
		col = IntToColor(ColorToInt(new Color(0.5f, 0.5f, 1)));
		Debug.Log("Color (" + col.r + "," + col.g + "," + col.b + ") should be -> (0.5f,0.5f,1f)");
		if (aColors != null)
		{
			for (int i = 0; i < aColors.Length; ++i)
			{
				col = IntToColor(ColorToInt(aColors[i]));
				Debug.Log("Color (" + col.r + "," + col.g + "," + col.b + ") should be -> (" + aColors[i].r + "f," + aColors[i].g + "f," + aColors[i].b + "f)");
			}
		}
	}
}
