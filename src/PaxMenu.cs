/*
 * Drives a tap-to-start menu that leads to a level map, a mission briefing popup and a unit
 * choice, then hands off to the loading scene. Update waits for the first tap, then reacts to the
 * transitioning flag. ButtonPressed sets that flag when a level button is pressed, and Update
 * applies it on its next frame by hiding the maps and opening the popup. The level id, level name,
 * unit choice and briefing side are kept in fields shared by these methods. StartMission relies on
 * an earlier level button having set lvlId and lvlName.
 */
using UnityEngine;

public class PaxMenu : MonoBehaviour {

	public GameObject nylon;
	public GameObject nylonRetina;

	public UIPanel turkeyMap;
	public UIPanel kabulMap;

	public UIPanel turkeyMap2;
	public UIPanel kabulMap2;

	public UIPanel mainPopup;

	public TextMesh location;
	public TextMesh selectedUnit;
	public UISprite navySealsBG;
	public UISprite jtf2BG;
	public TextMesh operationText;
	public TextMesh operationTime;
	public TextMesh operationFlavor;
	public UISprite singleArrow;

	public UISprite kabulArt;
	public UISprite turkeyArt;

	public UISprite flagUS;
	public UISprite flagCanada;
	public UISprite flagTurkey;
	public UISprite flagAfghanistan;

	/// <summary>
	/// Always assigned turkeyMap's GameObject by a level button; Update re-activates it before
	/// hiding the maps.
	/// </summary>
	GameObject flickerMe;
	float lastFlickerTime;
	/// <summary>
	/// Set by a level button and cleared by the next Update, so the popup opens one frame later;
	/// ButtonPressed ignores input while it is set.
	/// </summary>
	bool transitioning;
	float transitionStartTime;
	bool missionOne;

	bool selectedUS;
	bool selectedLocationTurkey;

	/// <summary>
	/// Chooses which briefing text the arrow shows: the front narrative or the back objective
	/// summary.
	/// </summary>
	bool flavorTextFront = true;
	/// <summary>
	/// The line breaks and hyphenation are written into the text, so wrapping is fixed by the
	/// strings themselves.
	/// </summary>
	string flavKabulFront = "A highly organized insurgent force punched through multiple\nstreet checkpoints in Kabul, then assaulted and " +
		"occupied the\nAfghan Economic Cooperation Committee’s newly built offic-\nes. It is believed that 20 insurgents are barricaded inside, how-\n" +
		"ever local CIA intel shows a lot of foot traffic in and out,\nso those numbers could be incorrect.";
	/// <summary>
	/// The color tags are rich-text markup that colour each heading in the same orange used for the
	/// mission location.
	/// </summary>
	string flavKabulBack = "<color=#f26f21>Objective:</color> Eliminate all enemy threats within target building.\n\n" +
		"<color=#f26f21>Terrain/Building:</color> Target is a modern building in the economic\ndistrict, downtown Kabul.\n\n" +
		"<color=#f26f21>Hostiles:</color> Moderately trained and armed with an assortment of\nAKs, PKMs, and other Eastern Bloc equipment.";

	string   flavTurkeyFront = "An orbital drone picked up the heat signatures of "+
		"several armed\nmen entering the central building of the Sultan Bazaar in Sivas,\n" +
		"Turkey, two hours ago. It is our understanding that the hostiles\nbarricaded "+
		"themselves inside and are armed with AKs. Don’t\nexpect much of a fight. "+
		"Intelligence gathered from the area\ntells us these guys are sloppy and not well trained.";
	string flavTurkeyBack = "<color=#f26f21>Objective:</color> Eliminate all enemy threats within target building.\n\n" +
		"<color=#f26f21>Terrain/Building:</color> Target is a marketplace/bazaar in a densely\npopulated shopping district, outskirts Sivas.\n\n" +
		"<color=#f26f21>Hostiles:</color> Low Skill armed with an assortment of AKs, PKMs,\nand other Eastern Bloc equipment.";

	/// <summary>
	/// Starts true, so Update does nothing but watch for the first tap; BackToMap can set it back
	/// to true.
	/// </summary>
	bool waitingForTapToStart = true;
	public GameObject tapToStartGroup;

	// Use this for initialization
	void Start () {

		Debug.Log (Screen.width);
		// Only a screen exactly 2048 pixels wide swaps in the retina version of the nylon object.
		if (Screen.width == 2048) {
			Debug.Log(Screen.height);
			nylon.SetActive(false);
			nylonRetina.SetActive(true);	
		}
		
		// timeScale is global and outlives scene loads, so it is reset here to run the menu at
		// normal speed.
		Time.timeScale = 1;
		// Creates the audio manager prefab only when none exists yet, and resets its pitches only
		// in that case.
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

		if(waitingForTapToStart){
			// Taps within 1.5 seconds of the level loading are ignored.
			if(Time.timeSinceLevelLoad > 1.5f && Input.GetMouseButtonDown(0)) {
				waitingForTapToStart = false;
				tapToStartGroup.SetActive(false);
				mainPopup.transform.parent.gameObject.SetActive(true);
			}
			// Until the first tap, none of the transition handling below runs.
			return;
		}

		if(transitioning){
			transitioning = false;

			flickerMe.SetActive(true);
			selectedUS = true;
			
			turkeyMap.gameObject.SetActive(false);
			kabulMap.gameObject.SetActive(false);
			
			turkeyMap2.gameObject.SetActive(false);
			kabulMap2.gameObject.SetActive(false);

			mainPopup.gameObject.SetActive(true);
			flavorTextFront = true;
			// Mathf.Abs makes the arrow's x scale positive again, matching the reset to the front
			// briefing text.
			singleArrow.transform.localScale = new Vector3(Mathf.Abs(singleArrow.transform.localScale.x), 
					singleArrow.transform.localScale.y, singleArrow.transform.localScale.z);


			SelectUnit();
			location.text = lvlName;
		}
	}

	/// <summary>
	/// Written by a level button and read by Update and StartMission; both stay null until a level
	/// button is pressed.
	/// </summary>
	string lvlName;
	string lvlId;

	public void ButtonPressed(string buttonId){

		// Input is dropped during the one-frame transition, and for good once StartMission has
		// disabled the component.
		if(transitioning || !enabled)return;

		if(buttonId.StartsWith("LvlButton,")){
			transitioning = true;
			transitionStartTime = Time.time;
			// The id must have at least three comma-separated parts. For example,
			// "LvlButton,7,KABUL" gives lvlId "7" and lvlName "KABUL", so selectedLocationTurkey
			// is false.
			string[] strs = buttonId.Split(',');
			lvlName = strs[2];
			lvlId = strs[1];
			selectedLocationTurkey = lvlName == "SIVAS";	// the Turkey map's level (Sivas), as its flavour text tells


			flickerMe = turkeyMap.gameObject;

		}

		if(buttonId == "ArrowRight"){
			flavorTextFront = !flavorTextFront;

			// Negating x mirrors the arrow on each press: a scale of 1 becomes -1 for the back
			// text, then 1 again.
			singleArrow.transform.localScale = new Vector3(singleArrow.transform.localScale.x * -1.0f, 
					singleArrow.transform.localScale.y, singleArrow.transform.localScale.z);

			operationFlavor.text = (selectedLocationTurkey) ? (flavorTextFront ? flavTurkeyFront : flavTurkeyBack) : (flavorTextFront ? flavKabulFront : flavKabulBack);
		}

		if(buttonId == "BackToMap"){
			

			// The first press closes an open popup and shows all four maps again; a press with no
			// popup returns to the tap-to-start screen.
			if(mainPopup.gameObject.activeSelf){
				mainPopup.gameObject.SetActive(false);
				kabulMap.gameObject.SetActive(true);
				turkeyMap.gameObject.SetActive(true);
				turkeyMap2.gameObject.SetActive(true);
				kabulMap2.gameObject.SetActive(true);
			} else {
				mainPopup.transform.parent.gameObject.SetActive(false);
				tapToStartGroup.SetActive(true);
				waitingForTapToStart = true;

			}
		}

		if(buttonId == "CanadaButton"){
			selectedUS = false;
			SelectUnit();
		}
		if(buttonId == "USAButton"){
			selectedUS = true;
			SelectUnit();
		}

		if(buttonId == "StartMission"){
			// Disabling the component stops Update and makes ButtonPressed ignore anything else
			// pressed during the fade.
			enabled = false;
			if (selectedUS) {
				// selected US = true
				MainMenu_Controller.currDebugMans = true;
				MainMenu_Controller.currDebugStats = 50;
			} else {
				// selected US = false
				MainMenu_Controller.currDebugMans = false;
				MainMenu_Controller.currDebugStats = 100;
			}

			Debug.Log(missionOne);

			// Hands the level chosen by the earlier level button to the loading screen.
			LoadScreen.levelToLoad = lvlId;

			LoadScreen.missionLocation = "<color=#d4641d>"+lvlName+"</color>";
			AudioController.StopMusic(1.0f);
			// Needs a PlayMakerFSM on this same GameObject to receive the Fade event.
			GetComponent<PlayMakerFSM>().SendEvent("Fade");
		}

	}

	public void SelectUnit(){

		// The chosen unit's background gets the lighter gray (0.79) and the other the darker gray
		// (0.30), with the same alpha on both.
		navySealsBG.color = selectedUS ? new Color(0.7921569f, 0.7921569f, 0.7921569f, 0.6784314f) : new Color(0.29803923f, 0.29803923f, 0.29803923f, 0.6784314f);
		jtf2BG.color = !selectedUS ? new Color(0.7921569f, 0.7921569f, 0.7921569f, 0.6784314f) : new Color(0.29803923f, 0.29803923f, 0.29803923f, 0.6784314f);

		// Only the US and Canada flags are switched here.
		flagUS.enabled = selectedUS;
		flagCanada.enabled = !selectedUS;

		selectedUnit.text = (selectedUS) ? "NAVY SEALS" : "JTF2";
	}
}
