/*
 * Drives one inventory card in the menu: serialized fields hold the item's name, count, icon,
 * atlas, target panel and soldier, and each property setter both stores the value and pushes it to
 * the child TextMesh, UILabel and UISprite. Start finds those children, then replays every stored
 * value through its setter, because setters called earlier skip the UI while the references are
 * null. The two SetData overloads fill the card either from a catalogue item or from a saved
 * custom gun, and pass that source on to the MetroEquipEvent component.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Item Card")]
public class MetroItemCard : MonoBehaviour {
    public string name;
    public int count;
    public string icon;
    public UIAtlas atlas;
    public string jumpPanel;
    public int selectSoldierID;
    public MetroWorkbenchDetailsPanel workbench;
    public int equippedBy;
    public int consumableSlot;

    private TextMesh labelName;
    private UILabel labelCount;
    private UISprite spriteIcon;
    private MetroJumpToEvent jumpToEvent;
    private MetroEquipEvent equipEvent;
    public Color nameColor;

    public string Name {
        get { return name; }
        set {
            name = value;
            if (labelName != null) {
                // The name is wrapped in a rich-text color tag built from nameColor, so changing
                // nameColor alone does not recolor the text until Name is set again.
                labelName.text = "<color='#" + LocalizedUILabel.ColorToHex(nameColor) + "'>" + name + "</color>";
            }
        }
    }

    public int Count {
        get { return count; }
        set {
            count = value;
            if (labelCount != null) {
                // The count is given as a number. If the number is zero or negative, we
                // need to hide the whole text label.
                if (count <= 0)
                {
                    int unused_count = 0;
                    // The label is cleared only if it currently holds a number, so text that is
                    // not a number is left alone even when the count drops to zero.
                    if (labelCount.text != string.Empty && int.TryParse(labelCount.text, out unused_count))
                    {
                        labelCount.text = string.Empty;
                    }
                }
                else
                {
                    int unused_label_int = 0;
                    // Likewise a positive count only overwrites an empty or numeric label, never
                    // other text placed there.
                    if (labelCount.text == string.Empty || int.TryParse(labelCount.text, out unused_label_int))
                    {
                        labelCount.text = string.Empty + count;
                    }
                }
            }
        }
    }

    public string Icon {
        get { return icon; }
        set {
            icon = value;
            if (spriteIcon != null) {
                if (atlas != null) {
                    spriteIcon.atlas = atlas;
                }
                spriteIcon.spriteName = icon;
                // The height is fixed at 114 and the width follows the sprite's aspect ratio; if
                // that exceeds 200, the width is capped at 200 and the height shrinks to keep the
                // ratio. With a ratio of 2, for example, 228x114 becomes 200x100.
                float spriteSizeRatio = spriteIcon.sprite.inner.width / spriteIcon.sprite.inner.height;
                spriteIcon.transform.localScale = new Vector3(114 * spriteSizeRatio, 114, spriteIcon.transform.localScale.z);
                if (spriteIcon.transform.localScale.x > 200) {
                    spriteIcon.transform.localScale = new Vector3(200, 200 / spriteSizeRatio, spriteIcon.transform.localScale.z);
                }
            }
        }
    }

    public UIAtlas Atlas {
        get { return atlas; }
        set {
            atlas = value;
            if (spriteIcon != null) {
                spriteIcon.atlas = atlas;
            }
        }
    }

    public string JumpPanel {
        get { return jumpPanel; }
        set {
            jumpPanel = value;
            if (jumpToEvent != null) {
                jumpToEvent.panelName = value;
            }
        }
    }

    public int SelectSoldierID {
        get { return selectSoldierID; }
        set {
            selectSoldierID = value;
            // A positive ID makes a tap equip the item on that soldier; zero or less makes it open
            // JumpPanel instead. The ID is forwarded in both cases.
            if (selectSoldierID > 0) {
                GetComponent<MetroEquipEvent>().enabled = true;
                GetComponent<MetroJumpToEvent>().enabled = false;
            } else {
                GetComponent<MetroEquipEvent>().enabled = false;
                GetComponent<MetroJumpToEvent>().enabled = true;
            }
            GetComponent<MetroEquipEvent>().soldierID = value;
        }
    }

	private void Start () {
        labelName = MetroHelper.GetComponent<TextMesh>(transform, "Name");
        labelCount = MetroHelper.GetComponent<UILabel>(transform, "Count");
        spriteIcon = MetroHelper.GetComponent<UISprite>(transform, "Icon");
        jumpToEvent = GetComponent<MetroJumpToEvent>();
        equipEvent = GetComponent<MetroEquipEvent>();
        // The workbench and slot are copied once here, so changes made to these fields after Start
        // do not reach the equip event.
        equipEvent.workbench = workbench;
        equipEvent.consumableSlot = consumableSlot;

        // A missing Count child is tolerated, because its setter checks for null, but the card
        // removes itself without Name or Icon.
        if (labelName == null || spriteIcon == null) {
            Debug.Log("One or more UI elements missing from child objects!");
            Destroy(this);
            return;
        }

        Name = name;
        Icon = icon;
        Count = count;
        JumpPanel = jumpPanel;
        SelectSoldierID = selectSoldierID;
	}

    public void SetData(string aPanelName, MetroListDataItem aData, int aSolidierID) {
        // The lookup tries an abbreviated localized name, then the full localized name, then the
        // raw item name.
        if (LocStrings.strings.ContainsKey(aData.name + "_abbrev")) {
            Name = LocStrings.strings[aData.name + "_abbrev"];
        } else if (LocStrings.strings.ContainsKey(aData.name)) {
            Name = LocStrings.strings[aData.name];
        } else {
            Name = aData.name;
        }

        if (aData.hasIconAtlas()) {
            // The atlas is assigned before Icon so that the sprite name is resolved in the item's
            // own atlas.
            Atlas = aData.getIconAtlas();
        }
        MetroSaveDataInventory inventorySaveData = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");

        Icon = aData.icon;
        // Items named "None" keep their previous count. Other items take their count from the
        // inventory save, keyed by the item's GameObject name.
        if (aData.name != "None") {
            Count = inventorySaveData.HasItem(aData.gameObject.name);
        }
        JumpPanel = aPanelName;
        SelectSoldierID = aSolidierID;

        GetComponent<MetroEquipEvent>().data = aData;
        GetComponent<MetroEquipEvent>().gunData = null;
        MetroHelper.GetComponent<UISprite>(transform, "Wrench").enabled = false;
    }

    public void SetData(string aPanelName, MetroGunSaveInfo aData, int aSoldierID) {
        Name = aData.customName;
        MetroListDataItem dataBaseGun = MetroData.Instance.Get("Guns", aData.baseGunId);
        MetroListDataItem dataModBaseGun = MetroData.Instance.Get("Guns", aData.originalGunId);
        // The icon comes from the original gun if it exists, then from the base gun in "Guns",
        // then from "Premium", or is cleared.
        if (dataModBaseGun != null) {
            Icon = dataModBaseGun.icon;
        } else if (dataBaseGun != null) {
            Icon = dataBaseGun.icon;
        } else {
            dataBaseGun = MetroData.Instance.Get("Premium", aData.baseGunId);
            if (dataBaseGun != null) {
                Icon = dataBaseGun.icon;
            } else {
                Icon = null;
            }
        }

        JumpPanel = aPanelName;
        SelectSoldierID = aSoldierID;

        GetComponent<MetroEquipEvent>().data = null;
        GetComponent<MetroEquipEvent>().gunData = aData;
        // The wrench marker shows only for guns whose attachments differ from their original's
        // defaults.
        MetroHelper.GetComponent<UISprite>(transform, "Wrench").enabled = IsModifiedGun(aData);
    }

	public static bool IsModifiedGun(MetroGunSaveInfo gunData) {
		MetroListDataWeapon originalGun =
			MetroData.Instance.Get("Guns", gunData.originalGunId) as MetroListDataWeapon;
		// An unknown original gun, or one that is not a weapon entry, is reported as unmodified.
		// Any one of the seven part IDs differing makes it modified.
		if (originalGun == null) return false;
		if (originalGun.includedParts.suppId == gunData.suppId &&
			originalGun.includedParts.triggerId == gunData.triggerId &&
			originalGun.includedParts.gripId == gunData.gripId &&
			originalGun.includedParts.sightsId == gunData.sightsId &&
			originalGun.includedParts.irId == gunData.irId &&
			originalGun.includedParts.lightId == gunData.lightId &&
			originalGun.includedParts.gasId == gunData.gasId)
			{
				return false;
			}
		return true;
	}
}
