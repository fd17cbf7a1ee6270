/*
 * Holds the sprite, labels and icon for one inventory list entry.
 */
using UnityEngine;

public class MenuInventoryItem : MonoBehaviour
{
	public UISprite background;
	public UILabel nameLabel;
	public UILabel ownedLabel;
	public UITexture itemIcon;
}
