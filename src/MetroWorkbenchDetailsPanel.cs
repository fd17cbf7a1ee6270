/*
 * Shows and edits one customized gun on a workbench panel. SetData must run first: it builds
 * previewObj from the base gun's resource and sets each attachment card icon, and then RefreshGun
 * fits the saved attachments and colors onto the preview. RecalcStats then reads the preview's
 * stats into the stat rows. SetIcon and SetColor change customGun, move attachments between the
 * gun and the inventory, refresh the preview and save all data.
 */
using UnityEngine;

public class MetroWorkbenchDetailsPanel : MonoBehaviour
{
	public GameObject statPrefab;
	public MetroGunSaveInfo customGun;
	public MetroListDataWeapon baseGun;
	public EquipmentPiece.EquipmentType selectedEquipment = EquipmentPiece.EquipmentType.Grip;
	public GameObject previewObj;
	
	/// <summary>
	/// Attachment list loaded on first use and kept static, so all panels share it after the first
	/// lookup.
	/// </summary>
	private static System.Collections.Generic.List<MetroListDataItem> category;
	
	public void SetData( MetroListDataWeapon aBaseWeapon, MetroGunSaveInfo aGunInfo )
	{
		// With no base weapon given, it is looked up by the save info's baseGunId.
		baseGun = aBaseWeapon != null ? aBaseWeapon : (MetroListDataWeapon)MetroData.Instance.Get( "Guns", aGunInfo.baseGunId );
		customGun = aGunInfo;
		
		MetroHelper.GetComponent<UILabel>( transform, "GunName" ).text = customGun.customName;

        if (previewObj != null)
            Destroy(previewObj);


		// Any earlier preview is destroyed first, so only one preview exists. The new one is
		// placed at the base offset plus (-125, 70) and scaled to 65 percent; for example, a
		// preview scale of 2 gives 1.3.
		previewObj = (GameObject)Instantiate( Resources.Load( baseGun.previewResourceString ) as GameObject );
		previewObj.name = "PreviewObj";
		previewObj.transform.parent = transform.FindChild("Preview").gameObject.transform;
		previewObj.transform.localPosition = baseGun.previewPosition + new Vector3(-125,70);
		float scale = baseGun.previewScale*0.65f;
		previewObj.transform.localScale = new Vector3(scale,scale,scale);
		MetroHelper.SetChildLayers( previewObj.transform, 0 );
		
		MetroHelper.GetComponent<MetroFullscreenView>( transform, "Fullscreen" ).SetFocus( previewObj );
		
		// A slot the base gun lacks passes "DISABLE", which blanks its card and turns its collider
		// off.
		QuickSetIcon( (baseGun.lightSlot) ? GetDataFromAttachmentID(customGun.lightId) : "DISABLE", "Lights" );	
		QuickSetIcon( (baseGun.opticSlot) ? GetDataFromAttachmentID(customGun.sightsId) : "DISABLE", "Optics" );	
		QuickSetIcon( (baseGun.suppressorSlot) ? GetDataFromAttachmentID(customGun.suppId) : "DISABLE", "Suppressors" );	
		QuickSetIcon( (baseGun.gripSlot) ? GetDataFromAttachmentID(customGun.gripId) : "DISABLE", "Grips" );
		QuickSetIcon( (baseGun.irSlot) ? GetDataFromAttachmentID(customGun.irId) : "DISABLE", "IR Devices" );
		QuickSetIcon( (baseGun.gasSystemSlot) ? GetDataFromAttachmentID(customGun.gasId) : "DISABLE", "Mods" );
		QuickSetIcon( (baseGun.triggerSlot) ? GetDataFromAttachmentID(customGun.triggerId) : "DISABLE", "Triggers" );

		RefreshGun();
	}
	
	public void SetColor( Color aColor )
	{
		Gun gun = previewObj.GetComponent<Gun>();
		gun.SetColor( selectedEquipment, MetroColorpicker.ColorToInt(aColor) );
		
		// The color is stored only for the equipment types listed here; for other types only the
		// preview changes.
		if ( selectedEquipment == EquipmentPiece.EquipmentType.Grip ) customGun.gripColor = MetroColorpicker.ColorToInt(aColor);
		else if ( selectedEquipment == EquipmentPiece.EquipmentType.SightsOptics ) customGun.sightsColor = MetroColorpicker.ColorToInt(aColor);
		else if ( selectedEquipment == EquipmentPiece.EquipmentType.SideRail ) customGun.lightColor = MetroColorpicker.ColorToInt(aColor);
		else if ( selectedEquipment == EquipmentPiece.EquipmentType.UpperRail ) customGun.irColor = MetroColorpicker.ColorToInt(aColor);
		else if ( selectedEquipment == EquipmentPiece.EquipmentType.Muzzle ) customGun.suppColor = MetroColorpicker.ColorToInt(aColor);
		else if ( selectedEquipment == EquipmentPiece.EquipmentType.Gun ) customGun.baseGunColor = MetroColorpicker.ColorToInt(aColor);
		
		// A color with r, g and b all zero rebuilds the whole preview through SetData, which
		// reapplies the stored attachments and colors.
		if ( aColor.r == 0f && aColor.g == 0f && aColor.b == 0f )
		{
			SetData( baseGun, customGun );
		}
		
		MetroData.Instance.SaveAll();
	}

	/// <summary>
	/// Converts an internal attachment id to its attachment's GameObject name, which the inventory
	/// calls use. It returns an empty string when no attachment matches.
	/// </summary>
	public static string GetDataFromAttachmentID( string aID )
	{
		if ( category == null ) category = MetroData.Instance.GetCategory("Attachments");

		for ( int i=0 ; i<category.Count ; i++ )
		{
			MetroListDataAttachment att = (MetroListDataAttachment)category[i];
			if ( att.internalAttachmentId == aID )
			{
				return ((MetroListDataAttachment)category[i]).gameObject.name;
			}
		}
		
		return string.Empty;
	}

    public void RefreshGun()
	{
	    if (customGun != null)
	    {

	        Gun gun = previewObj.GetComponent<Gun>();
	        // Each slot either attaches its part, found by "MK_" plus the stored id with the
	        // slot's color, or detaches that equipment type.
	        if (customGun.gripId != string.Empty)
	            gun.AttachPart("MK_" + customGun.gripId, customGun.gripColor);
	        else
	            gun.DetachPart(EquipmentPiece.EquipmentType.Grip);
	        if (customGun.suppId != string.Empty)
	            gun.AttachPart("MK_" + customGun.suppId, customGun.suppColor);
	        else
	            gun.DetachPart(EquipmentPiece.EquipmentType.Muzzle);
	        if (customGun.sightsId != string.Empty)
	            gun.AttachPart("MK_" + customGun.sightsId, customGun.sightsColor);
	        else
	            gun.DetachPart(EquipmentPiece.EquipmentType.SightsOptics);
	        if (customGun.irId != string.Empty)
	            gun.AttachPart("MK_" + customGun.irId, customGun.irColor);
	        else
	            gun.DetachPart(EquipmentPiece.EquipmentType.UpperRail);
	        if (customGun.lightId != string.Empty)
	            gun.AttachPart("MK_" + customGun.lightId, customGun.lightColor);
	        else
	            gun.DetachPart(EquipmentPiece.EquipmentType.SideRail);
	        // Trigger and gas-system ids are used without the "MK_" prefix, and -1 is passed as
	        // their color.
	        if (customGun.triggerId != string.Empty)
	            gun.AttachPart(customGun.triggerId, -1);
	        else
	            gun.DetachPart(EquipmentPiece.EquipmentType.Trigger);
	        if (customGun.gasId != string.Empty)
	            gun.AttachPart(customGun.gasId, -1);
	        else
	            gun.DetachPart(EquipmentPiece.EquipmentType.GasSystem);

	        gun.SetColor(EquipmentPiece.EquipmentType.Gun, customGun.baseGunColor);
	    }
		
		MetroHelper.SetChildLayers( previewObj.transform, 0 );

		RecalcStats();
	}
	
	private void RecalcStats()
	{
		Gun gun = previewObj.GetComponent<Gun>();		
		// A temporary weapon record holds the preview's base and modified stats, so its stat
		// accessors give each row's name, value, description and attribute; it is destroyed after
		// reading.
		MetroListDataWeapon temp = new MetroListDataWeapon();
		temp.usesBaseStats = true;
		temp.baseAccuracy = gun.accuracy;
		temp.baseDamage = gun.power;
		temp.baseFireDelay = gun.timeBetweenShots;
		temp.baseNoise = gun.noise;
		temp.baseWeight = gun.speedImpact;
		temp.accuracy = gun.ModifiedAccuracy;
		temp.damage = gun.ModifiedPower;
		temp.fireDelay = gun.ModifiedTimeBetweenShots;
		temp.noise = gun.ModifiedNoiseUnmultiplied;
		temp.range = gun.range;
		
		for ( int i=0 ; i<temp.GetStatCount() ; i++ )
		{
			string desc = temp.GetStatDesc( i );
			AddStat( i, temp.GetStatName( i ).ToUpper(), temp.GetStatValue( i ), desc, temp.GetAttribute(i) );
		}
		
		Destroy( temp );
	}
	
	private void AddStat( int aIndex, string aName, float aValue, string desc, string attribute )
	{
		// Reuses an existing "StatN" row, or creates one from the prefab. Rows are stacked 101
		// units apart downward, so row 3 sits at y = -303.
		Transform child = MetroHelper.GetChild( transform, "Stat" + aIndex );
		GameObject childObj = null;
		if ( child == null )
		{
			childObj = (GameObject)Instantiate( statPrefab );
		}
		else
		{
			childObj = child.gameObject;
		}
		childObj.name = "Stat" + aIndex;
		childObj.transform.parent = MetroHelper.GetChild( transform, "StatBox" );
		childObj.transform.localPosition = new Vector3( 10, aIndex*-101, 0f );
		childObj.transform.localScale = new Vector3( 1f, 1f, 1f );

        MetroStatBlocks block = MetroHelper.GetComponent<MetroStatBlocks>(childObj.transform, "StatBlocks");
		MetroHelper.GetComponent<TextMesh>( childObj.transform, "Name" ).text = aName;
		// The bar shows the stat's magnitude, so negative values draw like positive ones.
		block.setPercent( System.Math.Abs( aValue ) );
        block.setSpriteIcon(attribute);
		MetroHelper.GetComponent<TextMesh>( childObj.transform, "Description" ).text = desc;
	}

	private void QuickSetIcon( string aAttachmentID, string aCardName )
	{
		Transform obj = MetroHelper.GetChild( transform, aCardName );
		// Three cases: "DISABLE" blanks the icon and blocks clicks; an empty id leaves the card
		// clickable with the empty-attachment sprite; any other id shows the attachment's icon, or
		// the empty sprite if the lookup fails.
		if ( aAttachmentID == "DISABLE" )
		{
			obj.collider.enabled = false;
			MetroHelper.GetComponent<UISprite>( obj, "Icon" ).spriteName = "Blank";
		}
		else if ( aAttachmentID != string.Empty )
		{
			obj.collider.enabled = true;
			MetroListDataAttachment attach = (MetroListDataAttachment)MetroData.Instance.Get( "Attachments", aAttachmentID );
			if ( attach != null )
			{
				MetroHelper.GetComponent<UISprite>( obj, "Icon" ).spriteName = attach.icon;
			}
			else
			{
				MetroHelper.GetComponent<UISprite>( obj, "Icon" ).spriteName = "BlankAttachment";
			}
		}
		else
		{
			obj.collider.enabled = true;
			MetroHelper.GetComponent<UISprite>( obj, "Icon" ).spriteName = "BlankAttachment";
		}
	}
	
	public void SetIcon( MetroListDataAttachment.AttachmentType aAttachment, string aIconName, string aAttachmentId )
	{
		string removedAttachmentId = string.Empty;
		// The attachment now in this slot is found first, so it can go back to the inventory
		// before the slot is overwritten.
		if ( aAttachment == MetroListDataAttachment.AttachmentType.GasSystem ) removedAttachmentId = customGun.gasId;
		else if ( aAttachment == MetroListDataAttachment.AttachmentType.Grip ) removedAttachmentId = customGun.gripId;
		else if ( aAttachment == MetroListDataAttachment.AttachmentType.IRDevice ) removedAttachmentId = customGun.irId;
		else if ( aAttachment == MetroListDataAttachment.AttachmentType.Light ) removedAttachmentId = customGun.lightId;
		else if ( aAttachment == MetroListDataAttachment.AttachmentType.Optic ) removedAttachmentId = customGun.sightsId;
		else if ( aAttachment == MetroListDataAttachment.AttachmentType.Suppressor ) removedAttachmentId = customGun.suppId;
		else if ( aAttachment == MetroListDataAttachment.AttachmentType.Trigger ) removedAttachmentId = customGun.triggerId;
		removedAttachmentId = GetDataFromAttachmentID(removedAttachmentId);
		if ( removedAttachmentId != string.Empty )
		{
			MetroData.Instance.CreateInventoryObject().AddItem( removedAttachmentId, "Attachments", 0);
		}
		
		// Choosing "Blank" empties the slot, and the card shows the empty-attachment sprite.
		if ( aIconName == "Blank" )
		{
			aAttachmentId = string.Empty;
			aIconName = "BlankAttachment";
		}
		
		string cardName = string.Empty;
		// Gas systems use the "Mods" card; each other type stores its new id in the matching save
		// field.
		if ( aAttachment == MetroListDataAttachment.AttachmentType.GasSystem )
		{
			cardName = "Mods";
			customGun.gasId = aAttachmentId;
		}
		else if ( aAttachment == MetroListDataAttachment.AttachmentType.Grip )
		{
			cardName = "Grips";
			customGun.gripId = aAttachmentId;
		}
		else if ( aAttachment == MetroListDataAttachment.AttachmentType.IRDevice )
		{
			cardName = "IR Devices";
			customGun.irId = aAttachmentId;
		}
		else if ( aAttachment == MetroListDataAttachment.AttachmentType.Light )
		{
			cardName = "Lights";
			customGun.lightId = aAttachmentId;
		}
		else if ( aAttachment == MetroListDataAttachment.AttachmentType.Optic )
		{
			cardName = "Optics";
			customGun.sightsId = aAttachmentId;
		}
		else if ( aAttachment == MetroListDataAttachment.AttachmentType.Suppressor )
		{
			cardName = "Suppressors";
			customGun.suppId = aAttachmentId;
		}
		else if ( aAttachment == MetroListDataAttachment.AttachmentType.Trigger )
		{
			cardName = "Triggers";
			customGun.triggerId = aAttachmentId;
		}
		
		// The newly fitted attachment is taken out of the inventory, so an item counts once,
		// either fitted or stored.
		removedAttachmentId = GetDataFromAttachmentID(aAttachmentId);
		if ( removedAttachmentId != string.Empty )
		{
			MetroData.Instance.CreateInventoryObject().Remove( removedAttachmentId );
		}
		
		Transform obj = MetroHelper.GetChild( transform, cardName );
		MetroHelper.GetComponent<UISprite>( obj, "Icon" ).spriteName = aIconName;
		
		// The preview and stats are rebuilt from the updated save info before it is saved.
		RefreshGun();
		
		MetroData.Instance.SaveAll();
	}
}
