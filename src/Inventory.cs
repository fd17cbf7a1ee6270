/*
 * Keeps a static equipment catalogue and per-item ownership counts. LoadInventoryItems, which the
 * constructor calls, parses the itemTypes text resource into allEquipment and then calls
 * LoadInventoryEquipmentStates. That method builds equipmentStatus from a saved JSON string and
 * gives zero counts to catalogue items that were not saved; SaveInventoryEquipmentStates writes
 * the counts back. The lookup helpers read these shared static dictionaries, so a load must run
 * first, and the availability queries throw for any id missing from equipmentStatus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;


public class Inventory
{
	/// <summary>
	/// Per-id ownership record; owned minus equipped is the spare count.
	/// </summary>
	public class InventoryEquipmentPiece
	{
		public bool isStock;
		public int owned;
		public int equipped;

		public bool Available
		{
			get {
				// Any non-zero difference counts: owned 3 and equipped 1 gives 2, which is
				// available, while owned 2 and equipped 2 gives 0, which is not.
				return owned - equipped != 0;
			}
		}
	}
	
	public static Dictionary<string, EquipmentPiece> allEquipment;
	public static Dictionary<string, InventoryEquipmentPiece> equipmentStatus;
	public Dictionary<string, int> consumables;
	public bool isSquadInventory;
	
	/// <summary>
	/// Each new instance reloads and replaces the static dictionaries that all instances share.
	/// </summary>
	public Inventory ()
	{
		LoadInventoryItems();


	}
	
	
	//Loads the equipment types from a text resource, then loads the inventory equipment states from the saved prefs
	public static void LoadInventoryItems()
	{
		ScDebug.Log("Loading inventory items");
		TextAsset itemTypes = Resources.Load("itemTypes", typeof(TextAsset)) as TextAsset;
		System.IO.StringReader fileReader = new System.IO.StringReader (itemTypes.text);
		
		string line = fileReader.ReadLine();
		
		allEquipment = new Dictionary<string, EquipmentPiece>();
		
		while(line != null)
		{
			// Comment lines and blank lines are skipped without being parsed.
			if(line.StartsWith("//") || line.Length == 0)
			{
				line = fileReader.ReadLine();
			}
			else
			{
				// Fields are id|type|silver price|gold price|stock flag, and only the exact string
				// T marks stock. A missing field or a non-numeric price throws, and so does a
				// repeated id at Add.
				string[] pieceTokens = line.Split('|');
				EquipmentPiece newEquipment = new EquipmentPiece();
				
				newEquipment.equipmentId = pieceTokens[0];
				newEquipment.silverPrice = int.Parse(pieceTokens[2]);
				newEquipment.goldPrice = int.Parse(pieceTokens[3]);
				newEquipment.equipmentType = StringToEquipmentType(pieceTokens[1]);
				newEquipment.isStock = (pieceTokens[4] == "T");
				allEquipment.Add(newEquipment.equipmentId, newEquipment);
				line = fileReader.ReadLine();
		
			}
			
			if(line == null)
				break;
		}
		
		
		fileReader.Close ();
		
		// Statuses load after the catalogue because items missing from the save are filled in from
		// allEquipment.
		LoadInventoryEquipmentStates();
	}
	
	//loads who owns what
	public static void LoadInventoryEquipmentStates()
	{
		equipmentStatus = new Dictionary<string, InventoryEquipmentPiece>();
		
		if(PizzaPrefs.HasKey("InventoryEquipmentStates"))
		{
			// Each value is an "owned,equipped,stock" string, so "3,1,0" gives owned 3, equipped 1
			// and not stock. Saved ids that are absent from the catalogue are kept as well.
			Hashtable allStates = (MiniJSON.jsonDecode(PizzaPrefs.GetString("InventoryEquipmentStates", "")) as Hashtable);
			
			foreach(string eId in allStates.Keys)
			{
				string[] states = allStates[eId].ToString().Split(',');
	
				InventoryEquipmentPiece newEquipPiece = new InventoryEquipmentPiece();
				newEquipPiece.owned = int.Parse(states[0]);
				newEquipPiece.equipped = int.Parse(states[1]);
				newEquipPiece.isStock = (int.Parse(states[2]) == 1);
				
				equipmentStatus.Add(eId, newEquipPiece);
				
			}
			
			// Catalogue items with no saved entry start at zero counts and take the catalogue's
			// stock flag.
			foreach(string eId in allEquipment.Keys)
			{
				if(!allStates.ContainsKey(eId))
				{
					InventoryEquipmentPiece newEquipPiece = new InventoryEquipmentPiece();
					newEquipPiece.owned = 0;
					newEquipPiece.equipped = 0;
					newEquipPiece.isStock = allEquipment[eId].isStock;
					equipmentStatus.Add(eId, newEquipPiece);
				}
				
			}
			
		}
		else
		{
			// When nothing has been saved, every catalogue item starts at zero.
			foreach(string eId in allEquipment.Keys)
			{
				InventoryEquipmentPiece newEquipPiece = new InventoryEquipmentPiece();
				newEquipPiece.owned = 0;
				newEquipPiece.equipped = 0;
				newEquipPiece.isStock = allEquipment[eId].isStock;
				equipmentStatus.Add(eId, newEquipPiece);
				
			}
		}
		
	}
	
	public static void SaveInventoryEquipmentStates()
	{
		Hashtable allStates = new Hashtable();
		
		foreach(string eId in equipmentStatus.Keys)
		{
			// Writes the same comma format that LoadInventoryEquipmentStates parses, with stock
			// stored as 1 or 0.
			string states = equipmentStatus[eId].owned.ToString()+","+equipmentStatus[eId].equipped.ToString()+","+ (equipmentStatus[eId].isStock? 1 : 0).ToString();
			allStates.Add(eId, states);
		}
		
		PizzaPrefs.SetString("InventoryEquipmentStates", allStates.toJson());
	}
	
	/// <summary>
	/// Matching is case-sensitive, and any unlisted string falls through to Consumable.
	/// </summary>
	public static EquipmentPiece.EquipmentType StringToEquipmentType(string s)
	{
		if(s == "uniform")
			return EquipmentPiece.EquipmentType.Uniform;
		else if(s == "bodyArmor")
			return EquipmentPiece.EquipmentType.BodyArmor;
		else if(s == "helmet")
			return EquipmentPiece.EquipmentType.Helmet;
		else if(s == "gun")
			return EquipmentPiece.EquipmentType.Gun;
		else if(s == "stock")
			return EquipmentPiece.EquipmentType.Stock;
		else if(s == "trigger")
			return EquipmentPiece.EquipmentType.Trigger;
		else if(s == "sightsOptics")
			return EquipmentPiece.EquipmentType.SightsOptics;
		else if(s == "grip")
			return EquipmentPiece.EquipmentType.Grip;
		else if(s == "railSystem")
			return EquipmentPiece.EquipmentType.RailSystem;
		else if(s == "magazine")
			return EquipmentPiece.EquipmentType.Magazine;
		else if(s == "muzzle")
			return EquipmentPiece.EquipmentType.Muzzle;
		else if(s == "upperRail")
			return EquipmentPiece.EquipmentType.UpperRail;
		else if(s == "sideRail")
			return EquipmentPiece.EquipmentType.SideRail;
		else if(s == "barrel")
			return EquipmentPiece.EquipmentType.Barrel;
		else if(s == "kitItem")
			return EquipmentPiece.EquipmentType.KitItem;
		else
			return EquipmentPiece.EquipmentType.Consumable;
	}
	
	//function to get equipment ids of a given equipment type
	public static List<string> AllEquipmentIdsOfType(EquipmentPiece.EquipmentType desiredType)
	{
		// Scans the whole catalogue, so results follow dictionary enumeration order.
		List<string> toReturn = new List<string>();
						
		foreach(string s in allEquipment.Keys)
		{
			if(allEquipment[s].equipmentType == desiredType)
				toReturn.Add(s);
		}
		
		return toReturn;
	}
	
	//ditto but with equipment piece
		public static List<EquipmentPiece> AllEquipmentPiecesOfType(EquipmentPiece.EquipmentType desiredType)
	{
		List<EquipmentPiece> toReturn = new List<EquipmentPiece>();
						
		foreach(string s in allEquipment.Keys)
		{
			if(allEquipment[s].equipmentType == desiredType)
				toReturn.Add(allEquipment[s]);
		}
		
		return toReturn;
	}
	
	
	public static bool isItemAvailable(string itemID)
	{
		return equipmentStatus[itemID].Available;
	}
	public static bool isItemAvailable(EquipmentPiece eP)
	{
		return equipmentStatus[eP.equipmentId].Available;
	}
	
	public static int numAvailableInInventory(string itemID)
	{
		// Returns as a number the same difference that Available tests against zero.
		return equipmentStatus[itemID].owned - equipmentStatus[itemID].equipped;
	}
	
	public static int numAvailableInInventory(EquipmentPiece eP)
	{
		return numAvailableInInventory(eP.equipmentId);
	}
	
}
