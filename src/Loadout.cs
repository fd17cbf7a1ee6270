/*
 * Holds a loadout's weapon parts, inventory slots and clothing as string ids, and keeps the shared
 * equipped counts in Inventory.equipmentStatus in step as weapon parts change. Each get method
 * looks its id up in Inventory.allEquipment. Each weapon-part swap lowers the outgoing id's count,
 * raises the incoming one's, then stores the new id. Save and Load turn the weapon and
 * inventory-slot ids into a star-separated string and back. RestoreEquippedItemsToPool hands every
 * fitted non-stock part back to the pool.
 */
using System;

public class Loadout
{
    /// <summary>
    /// Copy carries this value over, but no method here sets it, and Save and Load leave it out, so
    /// it does not survive a round trip through a string.
    /// </summary>
    public int metroGunID;
	public string gunId;
    public string stockId;
    public string triggerId;
    public string magazineId;
    public string opticsId;
    public string barrelId;
    public string railSystemId;
    public string upperRailId;
    public string sideRailId;
    public string gripId;
    public string muzzleId;
	public  string invSlot0;
	public string invSlot1;
	
	public string uniform;
	/// <summary>
	/// These alternate and facegear fields start as empty strings under every constructor, while
	/// the other ids stay null unless a constructor or Load sets them.
	/// </summary>
	public string alternateUniform = string.Empty;
	public string vest;
	public string helmet;
	public string alternateHelmet = string.Empty;
	public string facegear = string.Empty;
	public string alternateFacegear = string.Empty;
	
	/// <summary>
	/// Leaves every id null except the four initialized above; Copy uses this and then fills every
	/// field itself.
	/// </summary>
	public Loadout()
	{
	}

	/// <summary>
	/// Passing false gives the same result as the parameterless constructor. With true, upper rail,
	/// side rail and grip are empty, meaning no part fitted, both inventory slots hold the literal
	/// "none", and uniform, vest and helmet are set to empty by one chained assignment.
	/// </summary>
	public Loadout(bool defaultLoadout)
	{
		if (defaultLoadout)
		{
			this.gunId = "gunM4";
			this.triggerId = "triggerMILSPEC";
			this.stockId = "stockLE6";
			this.magazineId = "magazineUSGI30";
			this.opticsId = "opticsCarryHandle";
			this.barrelId = "barrel145";
			this.muzzleId = "muzzleA2Birdcage";
			this.railSystemId = "railSystemM4Grips";
			this.upperRailId = string.Empty;
			this.sideRailId = string.Empty;
			this.gripId = string.Empty;
			this.invSlot0 = "none";
			this.invSlot1 = "none";
			this.uniform = this.vest = this.helmet = string.Empty;
		}
	}

	/// <summary>
	/// An empty string makes Load return at once, so the result then matches the parameterless
	/// constructor.
	/// </summary>
	public Loadout(string loadoutFromString)
	{
		Load(loadoutFromString);
	}
	
	/// <summary>
	/// Sets only the gun and the two inventory slots; every part id stays null and no equipped
	/// count changes.
	/// </summary>
	public Loadout(string _gunId, string _invSlot0, string _invSlot1)
	{
		gunId = _gunId;
		invSlot0 = _invSlot0;
		invSlot1 = _invSlot1;
	}
	
	/// <summary>
	/// Strings are immutable, so copying the references is enough for the copy and this object to
	/// change independently; no equipped counts are raised, so the copy's parts are not counted a
	/// second time.
	/// </summary>
	public Loadout Copy()
	{
		Loadout copiedLoadout = new Loadout();
		
		copiedLoadout.metroGunID = metroGunID;
		
		copiedLoadout.gunId = gunId;
		copiedLoadout.stockId = stockId;
		copiedLoadout.triggerId = triggerId;
		copiedLoadout.magazineId = magazineId;
		copiedLoadout.opticsId = opticsId;
		copiedLoadout.barrelId = barrelId; 
		copiedLoadout.railSystemId = railSystemId;
		copiedLoadout.upperRailId = upperRailId;
		copiedLoadout.sideRailId = sideRailId;
		copiedLoadout.gripId = gripId;
		copiedLoadout.muzzleId = muzzleId;
		copiedLoadout.invSlot0 = invSlot0;
		copiedLoadout.invSlot1 = invSlot1;
		
		copiedLoadout.uniform = uniform;
		copiedLoadout.alternateUniform = alternateUniform;
		copiedLoadout.vest = vest;
		copiedLoadout.helmet = helmet;
		copiedLoadout.alternateHelmet = alternateHelmet;
		copiedLoadout.facegear = facegear;
		copiedLoadout.alternateFacegear = alternateFacegear;
		
		return copiedLoadout;
	}
	
	//modifies the loadout using the passed in value
    public void Load(string s)
    {
		if (s.Length == 0)
			return;
		
        // Needs at least 13 star-separated fields in the order Save writes them, or indexing
        // throws IndexOutOfRangeException; fields past the thirteenth are ignored. An empty field,
        // as between the stars in "a**b", becomes string.Empty, which the swap methods treat as no
        // part. No equipped counts change here.
        string[] loadoutStuff = s.Split(new char[] { '*' });
        gunId = loadoutStuff[0];
        stockId = loadoutStuff[1];
        triggerId = loadoutStuff[2];
        magazineId = loadoutStuff[3];
        opticsId = loadoutStuff[4];
        barrelId = loadoutStuff[5];
        railSystemId = loadoutStuff[6];
        // Index 7 is the side rail and index 8 the upper rail, the reverse of their declaration
        // order, and Save writes them in this same order.
        sideRailId = loadoutStuff[7];
        upperRailId = loadoutStuff[8];
        gripId = loadoutStuff[9];
        muzzleId = loadoutStuff[10];
        invSlot0 = loadoutStuff[11];
        invSlot1 = loadoutStuff[12];
    }
	
	//currently just returns a string, does not actually modify or use the string
    public string Save()
    {
		// Writes exactly 13 fields joined by 12 stars; metroGunID and the clothing fields are left
		// out, and a null id concatenates as nothing, so it reads back as string.Empty. The
		// default loadout gives
		// "gunM4*stockLE6*triggerMILSPEC*magazineUSGI30*opticsCarryHandle*barrel145*railSystemM4Grips****muzzleA2Birdcage*none*none",
		// where the four stars hold the empty side rail, upper rail and grip.
		string s = 
			gunId + "*" +
			stockId + "*" +
			triggerId + "*" +
			magazineId + "*" +
			opticsId + "*" +
			barrelId + "*" +
			railSystemId + "*" +
			sideRailId + "*" +
			upperRailId + "*" +
			gripId + "*" +
			muzzleId + "*" +
			invSlot0 + "*" + 
			invSlot1;
        return s;
    }

    public void RestoreEquippedItemsToPool()  //All the stuff that's equipped returns to pool
    {
        // Only the eleven weapon-part ids are released; inventory slots and clothing are skipped.
        // An empty id means nothing is fitted, and parts flagged isStock are left alone. The ids
        // themselves stay in place, so each further call lowers the same counts again.
        if (gunId != string.Empty && !Inventory.equipmentStatus[gunId].isStock)
            Inventory.equipmentStatus[gunId].equipped--;
        if (stockId != string.Empty && !Inventory.equipmentStatus[stockId].isStock)
            Inventory.equipmentStatus[stockId].equipped--;
        if (triggerId != string.Empty && !Inventory.equipmentStatus[triggerId].isStock)
            Inventory.equipmentStatus[triggerId].equipped--;
        if (magazineId != string.Empty && !Inventory.equipmentStatus[magazineId].isStock)
            Inventory.equipmentStatus[magazineId].equipped--;
        if (opticsId != string.Empty && !Inventory.equipmentStatus[opticsId].isStock)
            Inventory.equipmentStatus[opticsId].equipped--;
        if (barrelId != string.Empty && !Inventory.equipmentStatus[barrelId].isStock)
            Inventory.equipmentStatus[barrelId].equipped--;
        if (railSystemId != string.Empty && !Inventory.equipmentStatus[railSystemId].isStock)
            Inventory.equipmentStatus[railSystemId].equipped--;
        if (sideRailId != string.Empty && !Inventory.equipmentStatus[sideRailId].isStock)
            Inventory.equipmentStatus[sideRailId].equipped--;
        if (upperRailId != string.Empty && !Inventory.equipmentStatus[upperRailId].isStock)
            Inventory.equipmentStatus[upperRailId].equipped--;
        if (gripId != string.Empty && !Inventory.equipmentStatus[gripId].isStock)
            Inventory.equipmentStatus[gripId].equipped--;
        if (muzzleId != string.Empty && !Inventory.equipmentStatus[muzzleId].isStock)
            Inventory.equipmentStatus[muzzleId].equipped--;
    }
    
    public EquipmentPiece getGun() 
    {
		// Logs the id before it is looked up.
		ScDebug.Log( "gunID: " + gunId );
		return Inventory.allEquipment[gunId];
    }

    public bool swapGun(string _gunID) 
    {
        // Unlike the other swaps, an empty id is refused here, so this method never leaves the
        // loadout without a gun; the same id also returns false with no count change.
        if (gunId == _gunID || _gunID == string.Empty)
            return false;


        // The old gun's count drops before the new one's rises, so one equipped count moves from
        // the old entry to the new. The isStock flag is not checked here or in the other swaps.
        if (gunId != string.Empty)
            Inventory.equipmentStatus[gunId].equipped--;
        Inventory.equipmentStatus[_gunID].equipped++;
        gunId = _gunID;
        return true;
    }

    public EquipmentPiece getStock() 
    {
        return Inventory.allEquipment[stockId];
    }

    public bool swapStock(string _stockID) 
    {
        // Returns false and changes nothing when this id is already fitted. Passing string.Empty
        // removes the part: the old count drops by one and nothing rises. Swapping "stockLE6" for
        // "" lowers stockLE6's equipped count by one and leaves stockId empty. Each part swap
        // below follows this pattern.
        if (stockId == _stockID)
            return false;

        if (stockId != string.Empty)
            Inventory.equipmentStatus[stockId].equipped--;
        if (_stockID != string.Empty)
            Inventory.equipmentStatus[_stockID].equipped++;
        stockId = _stockID;
        return true;
    }

    public EquipmentPiece getTrigger() 
    {
        return Inventory.allEquipment[triggerId];
    }

    public bool swapTrigger(string _triggerID) 
    {
        if (triggerId == _triggerID)
            return false;

        if (triggerId != string.Empty)
            Inventory.equipmentStatus[triggerId].equipped--;
        if (_triggerID != string.Empty)
            Inventory.equipmentStatus[_triggerID].equipped++;
        triggerId = _triggerID;
        return true;
    }

    public EquipmentPiece getMagazine() 
    {
        return Inventory.allEquipment[magazineId];
    }

    public bool swapMagazine(string _magazineID) 
    {
        if (magazineId == _magazineID)
            return false;

        if (magazineId != string.Empty)
            Inventory.equipmentStatus[magazineId].equipped--;
        if (_magazineID != string.Empty)
            Inventory.equipmentStatus[_magazineID].equipped++;
        magazineId = _magazineID;
        return true;
    }

    public EquipmentPiece getOptics() 
    {
        return Inventory.allEquipment[opticsId];
    }

    public bool swapOptics(string _opticsID) 
    {
        if (opticsId == _opticsID)
            return false;

        if (opticsId != string.Empty)
            Inventory.equipmentStatus[opticsId].equipped--;
        if (_opticsID != string.Empty)
            Inventory.equipmentStatus[_opticsID].equipped++;
        opticsId = _opticsID;
        return true;
    }

    public EquipmentPiece getBarrel() 
    {
        return Inventory.allEquipment[barrelId];
    }

    public bool swapBarrel(string _barrelID) 
    {
        if (barrelId == _barrelID)
            return false;

        if (barrelId != string.Empty)
            Inventory.equipmentStatus[barrelId].equipped--;
        if (_barrelID != string.Empty)
            Inventory.equipmentStatus[_barrelID].equipped++;
        barrelId = _barrelID;
        return true;
    }

    public EquipmentPiece getRailSystem() 
    {
        return Inventory.allEquipment[railSystemId];
    }

    public bool swapRailSystem(string _railSystemID)
    {
        if (railSystemId == _railSystemID)
            return false;

        if (railSystemId != string.Empty)
            Inventory.equipmentStatus[railSystemId].equipped--;
        if (_railSystemID != string.Empty)
            Inventory.equipmentStatus[_railSystemID].equipped++;
        railSystemId = _railSystemID;
        return true;
    }

    public EquipmentPiece getUpperRail() 
    {
        return Inventory.allEquipment[upperRailId];
    }

    public bool swapUpperRail(string _upperRailID) 
    {
        // In the default loadout the upper rail starts empty, so the first swap onto it only
        // raises the new part's count.
        if (upperRailId == _upperRailID)
            return false;

        if (upperRailId != string.Empty)
            Inventory.equipmentStatus[upperRailId].equipped--;
        if (_upperRailID != string.Empty)
            Inventory.equipmentStatus[_upperRailID].equipped++;
        upperRailId = _upperRailID;
        return true;
    }

    public EquipmentPiece getSideRail() 
    {
        return Inventory.allEquipment[sideRailId];
    }

    /// <summary>
    /// Save writes and Load reads the side rail before the upper rail, so swaps here and in
    /// swapUpperRail persist under those fixed positions.
    /// </summary>
    public bool swapSideRail(string _sideRailID) 
    {
        if (sideRailId == _sideRailID)
            return false;

        if (sideRailId != string.Empty)
            Inventory.equipmentStatus[sideRailId].equipped--;
        if (_sideRailID != string.Empty)
            Inventory.equipmentStatus[_sideRailID].equipped++;
        sideRailId = _sideRailID;
        return true;
    }

    public EquipmentPiece getGrip() 
    {
        return Inventory.allEquipment[gripId];
    }

    public bool swapGrip(string _gripID) 
    {
        if (gripId == _gripID)
            return false;

        if (gripId != string.Empty)
            Inventory.equipmentStatus[gripId].equipped--;
        if (_gripID != string.Empty)
            Inventory.equipmentStatus[_gripID].equipped++;
        gripId = _gripID;
        return true;
    }

    public EquipmentPiece getMuzzle() 
    {
        return Inventory.allEquipment[muzzleId];
    }

    public bool swapMuzzle(string _muzzleID) 
    {
        if (muzzleId == _muzzleID)
            return false;

        if (muzzleId != string.Empty)
            Inventory.equipmentStatus[muzzleId].equipped--;
        if (_muzzleID != string.Empty)
            Inventory.equipmentStatus[_muzzleID].equipped++;
        muzzleId = _muzzleID;
        return true;
    }
	
	public EquipmentPiece getInvSlot0() 
    {
        return Inventory.allEquipment[invSlot0];
    }

    /// <summary>
    /// Returns true even when the slot already held the same id, so callers cannot use the result
    /// to detect a change.
    /// </summary>
    public bool swapInvSlot0(string _invSlot0) 
    {
		//I think invSlot0 is not a paintable piece and so it doesn't need to use the equipment status, unlike the rest.
		invSlot0 = _invSlot0;
        return true;
    }
	
	public EquipmentPiece getInvSlot1() 
    {
        return Inventory.allEquipment[invSlot1];
    }
    /// <summary>
    /// RestoreEquippedItemsToPool skips both inventory slots as well, so only Save and Load carry
    /// their values.
    /// </summary>
    public bool swapInvSlot1(string _invSlot1) {
		//I think invSlot1 is not a paintable piece and so it doesn't need to use the equipment status, unlike the rest.
        invSlot1 = _invSlot1;
        return true;
    }
	
}
