using UnityEngine;

public class MainMenu_Splash : MonoBehaviour 
{	
	// Use this for initialization
	void Start () {	
		
	}
	
	// Update is called once per frame
	void Update () 
	{	
			PizzaPrefs.SetInt("ComingFromSplash",1);
			Application.LoadLevel("MainMenuMinotro");
	}
}
