/*
 * Fills one memorial card with a fallen soldier's saved record. The record is read from the
 * PizzaPrefs key "DeadSoldier" plus the index, then decoded from JSON into a Hashtable.
 */
using UnityEngine;
using System.Collections;

public class SoldierMemorialHolder : MonoBehaviour {

	public UISprite portrait;
	public UILabel nameLabel;
	public UILabel classLabel;
	public UILabel levelLabel;
	public UILabel squadLabel;
	public UILabel killAmountLabel;
	public UILabel assistAmountLabel;
	public UILabel damageTakenAmountLabel;
	public UILabel specialActionsAmountLabel;
	public GameObject divider;
	
	public void setToFallenSoldier(int id)	{
		
		
		// The divider is hidden on the last card only: with numDead 3, ids 0 and 1 show it and id
		// 2 hides it.
		int numDead = PizzaPrefs.GetInt("numDeadGuys", 0);
		if(id >= (numDead-1))	{
			divider.SetActive(false);
		}	else	{
			divider.SetActive(true);
		}

		string deadSoldierString = PizzaPrefs.GetString("DeadSoldier" + (id), string.Empty);
		Hashtable temp = MiniJSON.jsonDecode(deadSoldierString) as Hashtable;
		
		// A record that is missing or cannot be decoded leaves every label unchanged. A decoded
		// record needs every key read below, and its number fields must be stored as integer text
		// for int.Parse.
		if(temp != null)	{
			string firstName = temp["FirstName"].ToString();
			string lastName = temp["LastName"].ToString();
			string sqName = temp["SquadName"].ToString();
			
			nameLabel.text = firstName + " " + lastName;
			squadLabel.text = "SQUAD: " + sqName;
			
			int spec = int.Parse(temp["Spec"].ToString());
			int level = int.Parse(temp["Level"].ToString());
		
			int mugshot = int.Parse(temp["Mugshot"].ToString());
			int killAmount = int.Parse(temp["LifetimeKills"].ToString());
			int assAmount = int.Parse(temp["LifetimeAssists"].ToString());
			int dmgAmount = int.Parse(temp["LifetimeDamageTaken"].ToString());
			int specialAmount = int.Parse(temp["LifetimeSpecialActions"].ToString());
					
			// Sprite names pad the number to two digits: 7 gives MugShot_07 and 12 gives
			// MugShot_12.
			if(mugshot < 10)	{
				portrait.spriteName = "MugShot_0" + (mugshot);
			}	else	{
				portrait.spriteName = "MugShot_" + (mugshot);
			}
		levelLabel.text = "LEVEL " + level;
		// The spec number is cast to CharacterInfo.EnumeratedSpec, and that enum name is the
		// LocStrings key for the class label.
		string speccy = LocStrings.strings[((CharacterInfo.EnumeratedSpec)spec).ToString()];
		classLabel.text = speccy;
		killAmountLabel.text = killAmount + string.Empty;
		assistAmountLabel.text = assAmount + string.Empty;
		damageTakenAmountLabel.text = dmgAmount + string.Empty;
		specialActionsAmountLabel.text = specialAmount + string.Empty;
		}
	}
}
