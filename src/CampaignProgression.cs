using UnityEngine;

// The legacy campaign's fuel: each deploy from the map spends some; kept in the save.
public class CampaignProgression {
	public const int startingFuel = 20;

	public static int fuel {
		get { return PizzaPrefs.GetInt("CampaignFuel", startingFuel); }
		set { PizzaPrefs.SetInt("CampaignFuel", value); }
	}

	public static void UseFuel(int amount) {
		fuel = Mathf.Max(0, fuel - amount);
	}
}
