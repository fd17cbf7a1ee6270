/*
 * Button that writes the preferences to disk and plays a click sound.
 */
using UnityEngine;

public class PCSaveButton : MonoBehaviour 
{
	public void OnClick()
	{
		PizzaPrefs.SaveToDisk();
		AudioController.Play("UI_Click");
	}
}
