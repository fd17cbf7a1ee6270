/*
 * Sets up an unlock banner for an item: its uppercased name followed by " UNLOCKED!", plus its
 * icon. The name is taken from the localized "_abbrev" entry, else the localized full name, else
 * the raw object name. If the atlas holds the icon's "_Trans" variant, that sprite is used and
 * scaled into a 185 × 90 box.
 */
using System;
using UnityEngine;

public class UnlockedGunDisplay : MonoBehaviour
{
	public void Setup(MetroListDataItem data)
	{
		string gunName = string.Empty;
		if (LocStrings.strings.ContainsKey(data.name + "_abbrev"))
		{
			gunName = LocStrings.strings[data.name + "_abbrev"].ToUpper();
		}
		else if (LocStrings.strings.ContainsKey(data.name))
		{
			gunName = LocStrings.strings[data.name].ToUpper();
		}
		else
		{
			gunName = data.name.ToUpper();
		}
		unlockedText.text = gunName + " UNLOCKED!";
		if (gunSprite.atlas.GetListOfSprites().Contains(data.icon + "_Trans"))
		{
			gunSprite.spriteName = data.icon + "_Trans";
			if (gunSprite.sprite.outer.width > 185f || gunSprite.sprite.outer.height > 90f)
			{
				// 2.0555 is about 185/90. For a 370 × 100 sprite, 370 ≥ 205.55 counts as wide and
				// gives 185 × 50. For a 200 × 150 sprite, the height limits it and gives 120 × 90.
				bool wide = gunSprite.sprite.outer.width >= gunSprite.sprite.outer.height * 2.0555f;
				if (wide)
				{
					float y = 185f / gunSprite.sprite.outer.width * gunSprite.sprite.outer.height;
					gunSprite.transform.localScale = new Vector3(185f, y, 1f);
				}
				else
				{
					float x = 90f / gunSprite.sprite.outer.height * gunSprite.sprite.outer.width;
					gunSprite.transform.localScale = new Vector3(x, 90f, 1f);
				}
			}
			else if (gunSprite.spriteName == "Suppressor_Knights_Short_Trans")
			{
				gunSprite.transform.localScale = new Vector3(101f, 46f, 1f);
			}
			else if (gunSprite.spriteName == "IR_PEQ_15_Trans")
			{
				gunSprite.transform.localScale = new Vector3(120f, 69f, 1f);
			}
			else
			{
				gunSprite.transform.localScale = new Vector3(gunSprite.sprite.outer.width, gunSprite.sprite.outer.height, 1f);
			}
		}
		else
		{
			// Without a "_Trans" variant, the plain icon is used and the scale is left unchanged.
			gunSprite.spriteName = data.icon;
		}
	}

	public UISprite gunSprite;

	public TextMesh unlockedText;
}
