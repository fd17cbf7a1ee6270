/*
 * Runs the title screen: Start makes sure an audio controller exists, switches to menu music and
 * initializes saves. After 1.25 seconds, a click hides the logo and shows the division choice, and
 * a division button sets debug values and starts a fade into a fixed scene.
 */
using UnityEngine;

public class QuickTapToStart : MonoBehaviour {
	float startTime;
	public UILabel tapToStart;
	public GameObject garnotixLogo;
	public GameObject squadsPanel;

	// Use this for initialization
	void Start () {

		startTime = Time.time;
		if(AudioController.Instance == null){
			Instantiate(Resources.Load("AudioManager", typeof(GameObject))
			            , Vector3.zero
			            , Quaternion.identity);
			AudioController.SetCategoryPitch("SFX", 1.0f); 
			AudioController.SetCategoryPitch("Music", 1.0f);
		}
		AudioController.StopMusic();
		AudioController.PlayMusic("MainMenu");
		
		SaveGame.Init();
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time - startTime > 1.25f && Input.GetMouseButtonDown(0)) {
			tapToStart.text = "SELECT DIVISION";

			garnotixLogo.SetActive(false);
			squadsPanel.SetActive(true);
		}
	}

	public void ButtonPressed(string buttonId){

		// An unmatched id leaves both debug values unchanged but still starts the load.
		if(buttonId == "sealsButton"){
			// selected US = true
			MainMenu_Controller.currDebugMans = true;
			MainMenu_Controller.currDebugStats = 50;

		} else if(buttonId == "jtf2Button"){
			// selected US = false
			MainMenu_Controller.currDebugMans = false;
			MainMenu_Controller.currDebugStats = 100;
		}

		// Disabling the component stops Update, so later clicks no longer reset the label and
		// panels during the fade.
		enabled = false;
		LoadScreen.levelToLoad = "SCN_OFF_RM06";
		GetComponent<PlayMakerFSM>().SendEvent("Fade");
	}
}
