/*
 * On click, flips one of two global flags chosen by togType and shows the flag's new state as text
 * in currentSquadText.
 */
using UnityEngine;

[AddComponentMenu( "MetroUI/Temp Toggle Active Squad" )]
public class MetroToggleActiveSquadTemp : MonoBehaviour 
{
	public enum TogType {SwapSquad, Uav}
	public TogType togType;
	
	public UILabel currentSquadText;
	
	void OnClick()
	{
		if (togType == TogType.SwapSquad)
		{
			MainMenu_Controller.currDebugMans = !MainMenu_Controller.currDebugMans;
		
			// When currDebugMans is true the label reads Navy SEALs; when false it reads JTF2.
			currentSquadText.text = MainMenu_Controller.currDebugMans ? "Navy SEALs" : "JTF2";
		}
		
		else if (togType == TogType.Uav)
		{
			GameManager.useUav = !GameManager.useUav;
			currentSquadText.text = GameManager.useUav ? "HELL YEAH!" : "NO WAY!";
		}
	}
}
