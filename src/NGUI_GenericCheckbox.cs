/*
 * Passes a tick on to the map group or, failing that, the team creation screen; unticking does
 * nothing.
 */
using UnityEngine;

public class NGUI_GenericCheckbox : MonoBehaviour 
{
	public MainMenu_TeamCreate teamCreate;
	public MainMenu_MapGroup answerTo;
	public int numberToReport;
	
	public void OnActivate( bool state )
	{
		Debug.Log("Activated!");
		if ( state && (bool)answerTo ) {
			Debug.Log("Map Screen");
			answerTo.ChoiceSelected(numberToReport);
		} else if ( state && (bool)teamCreate ) {
			
			// Values above 5 are clamped, and the field keeps the clamped value.
			if(numberToReport > 5)
			{
				numberToReport = 5;
			}
			teamCreate.changeSpecialization(numberToReport);
		}
	}
}
