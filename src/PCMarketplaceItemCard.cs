using UnityEngine;

//Represents a single item on the marketplace page.  Primarily used to set the visual look and functionality of the card.
public class PCMarketplaceItemCard : MonoBehaviour 
{
	//reference to the marketplace page
	public PCMarketplacePage marketPage;

	//references to the children sprite (the item's icon sprite) and its label
	public UISprite sprite;
	public UILabel label;

	//reference to the metroitemdata, stored in the MetroListDataItem wrapper
	public MetroListDataItem data;

	//facilitates quick reference to the actual data structure when the player is looking at their inventory
	public int gunId;

	//tells whether this card is "None"
	public bool isBlank;

	//whether the locked status (level lock) is publicized
	public UILabel lockedLabel;

	//what level this item is locked until
	public UILabel lockedStarsCountLabel;
	public UISprite lockedStar;
	
	//Wrench over card to see if gun has been modified
	public UISprite wrench;

	//ToolTip for card, which shows modded contents
	public PCTooltipObject toolTip;

	private UIButtonScale scaley;

	//the sprite's tint before any locked styling was applied
	private Color spriteColor;
	
	/// <summary>
	/// Keeps the unlocked tint so setData can restore it after a locked card was tinted black.
	/// </summary>
	void Awake()
	{
		scaley = GetComponent<UIButtonScale>();
		spriteColor = sprite.color;
		toolTip.enabled = false;
	}

	void OnClick()
	{
		marketPage.selectCard(this);
	}

	//A big function that sets every aspect of the data of the object.
	public void setData(MetroListDataItem _data)
	{
		// A card can be set again, so first undo whatever an earlier call left: hidden tooltip and
		// wrench, original tint, clickable collider and scaling.
		toolTip.enabled = false;
		wrench.enabled = false;
		sprite.color = spriteColor;
		collider.enabled = true;
		if ((bool)scaley)
		{
			scaley.enabled = true;
		}
		
		if (isBlank)
		{
			label.text 				= "NONE";
			sprite.spriteName 	= "Blank";
			lockedLabel.text 		= string.Empty;
			lockedStarsCountLabel.text 	= string.Empty;
			lockedStar.gameObject.SetActive( false );
		} 
		else 
		{
			data = _data;

			//sets the sprite's text to either the abbreviated version if available not, or it forces it to upper case if no abbreviation is available
			if (LocStrings.strings.ContainsKey(data.name + "_abbrev"))
				label.text = LocStrings.strings[data.name + "_abbrev"].ToUpper();
			else if (LocStrings.strings.ContainsKey(data.name))
				label.text = LocStrings.strings[data.name].ToUpper();
			else
				label.text = data.name.ToUpper();


			//attachment icons have a "_Trans" at the end of the name.  We need to detect if there's a reference to a "_Trans" icon before we perform the sizing
			//if there's no attachment icon, we'll find the reference to the base icon, since they are guaranteed to have one.
			if (sprite.atlas.GetListOfSprites().Contains(data.icon + "_Trans"))
			{
				//set sprite icon
				sprite.spriteName = data.icon + "_Trans";


				//sprite settings for sprites too big to fit on cards
				if(sprite.spriteName == "Light_Surefire_M300a_Trans")
				{
					// This size check comes before the oversize check, so this sprite always gets
					// this size even if it is larger than the card.
					sprite.transform.localScale = new Vector3(153, 72, 1);
				}
				else if(sprite.sprite.outer.width > 185 || sprite.sprite.outer.height > 90)
				{
					
					// 2.0555 is about 185/90, the card's width-to-height ratio. A sprite of
					// 370x100 counts as wide (370 >= 205.5) and becomes 185x50. A sprite of
					// 200x150 does not (200 < 308.3) and becomes 120x90.
					bool isWide = sprite.sprite.outer.width >= sprite.sprite.outer.height * 2.0555f;
					
					
					if(isWide)
					{
						float sclaedHeight = 185/sprite.sprite.outer.width * sprite.sprite.outer.height;
						sprite.transform.localScale = new Vector3(185, sclaedHeight, 1);
					}
					else
					{
						float scaledWidth = 90/sprite.sprite.outer.height * sprite.sprite.outer.width;
						sprite.transform.localScale = new Vector3( scaledWidth, 90, 1);
					}
				}
				else if(sprite.spriteName == "Suppressor_Knights_Short_Trans")
				{
					// Reached only when this sprite already fits within 185x90.
					sprite.transform.localScale = new Vector3(101, 46, 1);
				}
				else if(sprite.spriteName == "IR_PEQ_15_Trans")
				{
					sprite.transform.localScale = new Vector3(120f, 69f, 1);
				}
				else
				{
					// Sprites that fit and have no fixed size are shown at their own pixel size.
					sprite.transform.localScale = new Vector3( sprite.sprite.outer.width, sprite.sprite.outer.height, 1);
					
				}
			}
			else
			{
				//set sprite icon
				sprite.spriteName = data.icon;
			}

			//set the "locked" label. do this last so we can override all the other settings
			if (PlayerValues.totalStars < data.starsRequired && marketPage.isMarketplace && !marketPage.isSellback)
			{
				// Locks apply only when buying. Sellback and inventory views never lock a card.
				lockedLabel.text 				= "LOCKED";
				lockedStarsCountLabel.text 	= "" + data.starsRequired;
				lockedStar.gameObject.SetActive( true );

				// Hides the icon and name. With the collider off, OnClick never fires, so a locked
				// card cannot be selected.
				sprite.color = Color.black;
				label.text = string.Empty;

				collider.enabled = false;
				UIButtonScale scale = GetComponent<UIButtonScale>();
				if (scale != null)
				{
					scale.enabled = false;
				}
			}
			else
			{
				lockedLabel.text 				= string.Empty;
				lockedStarsCountLabel.text 	= string.Empty;
				lockedStar.gameObject.SetActive( false );
			}

			//set the tooltip only if this card represents a gun on the inventory screen on view players page
			if (marketPage != null && data != null && data.isGun)
			{
				// gunId must already point at this gun's save entry before setData is called.
				toolTip.bodyText = marketPage.getAttachmentsList(gunId);
			}
			else toolTip.bodyText = string.Empty;

		
			//activate the wrench graphic
			if (!marketPage.isMarketplace || marketPage.isSellback)
			{
				// In inventory and sellback, weapon cards show the saved custom name in place of
				// the localized name, and gunId must index GunSave.
				if (data is MetroListDataWeapon)
				{
					wrench.enabled = MetroItemCard.IsModifiedGun( MetroSaveDataGuns.GunSave[gunId] );
					label.text = MetroSaveDataGuns.GunSave[gunId].customName;
				}
			}
		}
	}

	//runs on the mouse's hover over the card.  Highlights the card green atop its background.
	public void highlight()
	{
		myHighlight.SetActive(true);
		// scaley may be absent, so highlighting also works on cards without a UIButtonScale.
		if ((bool)scaley)
		{
			scaley.hoverLocked = true;
		}
	}

	//runs on the mouse's nohover over the card.  UNhighlights the card green atop its background.
	public void unhighlight()
	{
		myHighlight.SetActive(false);
		if((bool)scaley)
		{
			scaley.hoverLocked = false;
		}
	}
	
	//this highlights the object on the back layer given to it
	public GameObject myHighlight;
}
