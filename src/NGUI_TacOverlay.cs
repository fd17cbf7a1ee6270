/*
 * Awake publishes the instance in tacOverlay, and Start hides the transient parts and shows the
 * bomb panels only in bomb defusal. Each frame Update re-checks the breach button while doors are
 * chosen, drops the shoulder view once playback ends, hides planning controls outside planning and
 * writes the phase label. Button presses arrive in ButtonPressed as "Name" or "Name,argument"
 * strings and are routed to GameManager.m. Other code calls the Update… and Toggle… methods to
 * refresh portraits, and buttonFor's names tie tactic variations to both labels and button
 * highlights.
 */
using UnityEngine;

//the mission's HUD: the soldiers' portraits, the tactic choices, undo, the breach/go button and the end of mission popup
public class NGUI_TacOverlay : MonoBehaviour {
	public enum MoveType {move};

	/// <summary>
	/// Set in Awake, so it holds the overlay that woke last.
	/// </summary>
	public static NGUI_TacOverlay tacOverlay;

	public DoorEntryManager doorEntryManager;
	public OverlayElement verticalFinger;
	public GameObject funFinger;
	public GameObject undoButton;
	public GameObject cameraButton;
	public GameObject replayButton;
	public GameObject replayUpload;
	public GameObject prePostActionPopup;
	public GameObject missionCompleteTextHolder;
	public GameObject bombHealthStuff;
	public GameObject timeRemainingStuff;
	public GameObject xpGoldSilver;
	public UILabel quitButtonText;
	public UISprite isoBox;
	public UISprite topDownBox;
	public Transform[] stars;
	public Blammo[] blammos;
	public UISprite[] statusIcons;
	public GameObject[] squadTabs;

	//the breach (first turn) or go button, and the tactic buttons that slide in while a soldier's turn is planned
	public GameObject breachButton;
	public UILabel breachButtonText;
	public GameObject choicesPanel;
	public GameObject[] tacticButtons;
	//on each portrait: the soldier's name and health, his tactic, the frame of the one being planned
	public UILabel[] soldierLabels;
	public UILabel[] tacticLabels;
	public UISprite[] portraitHighlights;
	public UILabel commandPanelText;
	public UILabel phaseText;
	public UILabel bombTimeText;
	public GameObject popup;
	public UILabel popupTitle;
	public UILabel popupBody;

	/// <summary>
	/// Soldier whose tactic button is re-highlighted after a successful tactic choice.
	/// </summary>
	public int currentMan;
	public int[] soldierCurrInv = new int[4];
	public MoveType[] soldierCurrMoves = new MoveType[4];
	/// <summary>
	/// -1 when there is no shoulder view; otherwise the soldier it follows.
	/// </summary>
	public int lastPortraitPressedInAction = -1;
	/// <summary>
	/// -1 for none; otherwise an index into squadTabs that funFinger is moved onto each frame.
	/// </summary>
	public int currentlyFlashingSoldierMug = -1;
	/// <summary>
	/// True while broCamera replaces the main game camera.
	/// </summary>
	public bool behindShoulderMode;

	/// <summary>
	/// Receives a PopupClosed message when OK is pressed; null means the popup just closes.
	/// </summary>
	GameObject popupCallback;

	void Awake() {
		tacOverlay = this;
	}

	void Start() {
		choicesPanel.SetActive(false);
		undoButton.SetActive(false);
		breachButton.SetActive(false);
		replayButton.SetActive(false);
		replayUpload.SetActive(false);
		prePostActionPopup.SetActive(false);
		missionCompleteTextHolder.SetActive(false);
		popup.SetActive(false);
		if (funFinger != null) {
			funFinger.SetActive(false);
		}
		bombHealthStuff.SetActive(GameManager.m.doingBombDefusal());
		timeRemainingStuff.SetActive(GameManager.m.doingBombDefusal());
		foreach (Transform star in stars) {
			star.gameObject.SetActive(false);
		}
		// The two boxes mirror the camera mode, so exactly one of them is enabled.
		isoBox.enabled = GameManager.m.gameCamera.isometricMode;
		topDownBox.enabled = !isoBox.enabled;
		UpdateSoldierHealthOverlays();
		UpdateManBarTactics();
	}

	void Update() {
		GameManager gm = GameManager.m;
		// Re-checked every frame because door assignments and BreachingReorderer.resolving can
		// change between frames.
		if (gm.choosingDoors) {
			checkBreachButtonActive();
		}
		// The shoulder view exists only during playback; in any other state the main camera is
		// restored.
		if (behindShoulderMode && gm.state != GameManager.GameState.TurnPlayback) {
			leaveShoulderView();
		}
		if (!gm.isPlanningPhase()) {
			choicesPanel.SetActive(false);
			undoButton.SetActive(false);
			commandPanelText.text = string.Empty;
			// During door choice checkBreachButtonActive owns the breach button, so it is not
			// hidden here.
			if (!gm.choosingDoors) {
				breachButton.SetActive(false);
			}
		}
		if (bombTimeText != null && gm.doingBombDefusal()) {
			// Example: with a 0.02 s tick, 12.004 left becomes 11.994 and shows 12, where a plain
			// ceiling would show 13.
			bombTimeText.text = Mathf.CeilToInt(gm.timeForBombsToGoOff - GameRecording.recordingDeltaTime / 2).ToString();	//whole seconds, up to the float drift of the ticks
		}
		// The range check keeps -1 or a stale index from reading outside squadTabs.
		if (funFinger != null && funFinger.activeSelf && currentlyFlashingSoldierMug >= 0 && currentlyFlashingSoldierMug < squadTabs.Length) {
			funFinger.transform.position = squadTabs[currentlyFlashingSoldierMug].transform.position;
		}
		phaseText.text = phase();
	}

	string phase() {
		GameManager gm = GameManager.m;
		// A fly-by outranks every state; door choice is checked only after the state cases, and
		// anything left is planning.
		if (gm.flyingBy) {
			return "FLY-BY";
		}
		switch (gm.state) {
		case GameManager.GameState.UavReveal:
			return "UAV";
		case GameManager.GameState.BreachingCutscene:
			return "BREACH";
		case GameManager.GameState.TurnPlayback:
			return gm.doingInstantReplay ? "REPLAY" : "TURN " + (gm.currentTurn + 1);
		case GameManager.GameState.GameOver:
			return gm.doingInstantReplay ? "REPLAY" : (gm.missionSuccess ? LocStrings.strings["success"] : LocStrings.strings["failure"]).ToUpper();
		}
		if (gm.choosingDoors) {
			return "CHOOSE DOORS";
		}
		// The first turn plans currentTurn+1, later ones currentTurn+2: with currentTurn 0 that
		// reads PLAN TURN 1 and then PLAN TURN 2.
		return "PLAN TURN " + (gm.currentTurn + (gm.isFirstTurn ? 1 : 2));
	}

	public void ButtonPressed(string buttonName) {
		GameManager gm = GameManager.m;
		// parts[0] picks the case and parts[1] is a soldier index or tactic name; int.Parse throws
		// when the index is missing or not a number, and an unknown name only plays the click.
		string[] parts = buttonName.Split(',');
		playButtonSound();
		switch (parts[0]) {
		case "PortraitHolder":
			int soldier = int.Parse(parts[1]);
			// During planning a portrait selects the soldier; during playback it is forwarded as a
			// shoulder-camera press; in other states it does nothing.
			if (gm.isPlanningPhase()) {
				if (funFinger != null) {
					funFinger.SetActive(false);
				}
				gm.selectSoldier(soldier);
			} else if (gm.state == GameManager.GameState.TurnPlayback) {
				ButtonPressed("ThirdPersonCamButton," + soldier);
			}
			break;
		case "ThirdPersonCamButton":
			int shoulder = int.Parse(parts[1]);
			// Pressing the followed soldier again leaves the view; any soldier can be followed
			// only during playback, while visible and with the action camera idle.
			if (behindShoulderMode && lastPortraitPressedInAction == shoulder) {
				leaveShoulderView();
			} else if (gm.state == GameManager.GameState.TurnPlayback && !gm.playerCharacters[shoulder].isHidden && gm.gameCamera.actionCam.actionCamMode == ActionCamera.ActionCamMode.Idle) {
				behindShoulderMode = true;
				lastPortraitPressedInAction = shoulder;
				gm.gameCamera.camera.enabled = false;
				gm.gameCamera.broCamera.enabled = true;
			}
			break;
		case "Tactic":
			// The highlight is updated only when GameManager accepts the tactic.
			if (gm.chooseTactic(parts[1])) {
				ToggleActiveTacticVariation(currentMan);
			}
			break;
		case "UndoButton":
			gm.undo();
			break;
		case "ConfirmButton":
			gm.confirmCurrentTactic(true);
			break;
		case "BreachButton":
			// Re-checking first means a press while any soldier still lacks a door does nothing.
			if (gm.choosingDoors) {
				checkBreachButtonActive();
				if (breachButton.activeSelf) {
					doorEntryManager.AssignSpawnPoints();
					endDoorSelection();
				}
			} else {
				gm.playTurn();
			}
			break;
		case "QuitButton":
			// With the door entry view open, Quit only closes it and restores the camera, camera
			// button and label; otherwise it abandons the mission.
			if (doorEntryManager != null && doorEntryManager.isActive) {
				doorEntryManager.Hide();
				gm.gameCamera.ToggleOutsideDoor(null, false);
				gm.overlayCam.enabled = true;
				cameraButton.SetActive(true);
				quitButtonText.text = "QUIT";
			} else {
				gm.abandonMission();
			}
			break;
		case "CameraButton":
			gm.gameCamera.isometricMode = !gm.gameCamera.isometricMode;
			// The choice is stored in Unity's PlayerPrefs under IsometricCamera, not in
			// PizzaPrefs.
			PlayerPrefs.SetInt("IsometricCamera", gm.gameCamera.isometricMode ? 1 : 0);
			isoBox.enabled = gm.gameCamera.isometricMode;
			topDownBox.enabled = !isoBox.enabled;
			gm.gameCamera.TransitionCameraView();
			break;
		case "ViewAARButton":
			// The report opens only at game over and not during an instant replay.
			if (gm.state == GameManager.GameState.GameOver && !gm.doingInstantReplay) {
				gm.viewAfterActionReport();
			}
			break;
		case "ReplayButton":
			gm.startInstantReplay();
			break;
		case "PopupOkButton":
			popup.SetActive(false);
			if (popupCallback != null) {
				popupCallback.SendMessage("PopupClosed", SendMessageOptions.DontRequireReceiver);
			}
			break;
		}
	}

	void leaveShoulderView() {
		behindShoulderMode = false;
		lastPortraitPressedInAction = -1;
		GameCamera cam = GameManager.m.gameCamera;
		// The flags are always cleared, but the cameras are swapped back only while the action
		// camera is idle.
		if (cam.actionCam.actionCamMode == ActionCamera.ActionCamMode.Idle) {
			cam.broCamera.enabled = false;
			cam.camera.enabled = true;
		}
	}

	public void playButtonSound() {
		AudioController.Play("UI_Click");
	}

	//the tactic buttons come in for the soldier being planned
	public void slideInChoices() {
		if (GameManager.m.isPlanningPhase()) {
			choicesPanel.SetActive(true);
		}
	}

	public void UpdateSoldierHealthOverlays() {
		GameManager gm = GameManager.m;
		if (gm.playerCharacters == null) {
			return;
		}
		// Bounded by both arrays, so extra labels stay untouched; health shows clamped at 0,
		// EXTRACTED wins over DOWN, and KIA replaces DOWN for a permadead soldier, e.g. "NAME 0/10
		// KIA".
		for (int i = 0; i < soldierLabels.Length && i < gm.playerCharacters.Length; i++) {
			PlayerCharacter pc = gm.playerCharacters[i];
			string text = pc.myInfo.lastName.ToUpper() + " " + Mathf.Max(pc.visualHealth, 0) + "/" + pc.maxHealth;
			if (pc.isExtracted) {
				text += " EXTRACTED";
			} else if (pc.visualHealth <= 0) {
				text += pc.isPermadead() ? " KIA" : " DOWN";
			}
			soldierLabels[i].text = text;
		}
	}

	public void UpdateManBarTactics() {
		GameManager gm = GameManager.m;
		if (gm.playerCharacters == null) {
			return;
		}
		for (int i = 0; i < tacticLabels.Length && i < gm.playerCharacters.Length; i++) {
			PlayerCharacter pc = gm.playerCharacters[i];
			// A soldier out of the game shows "-" instead of a tactic.
			tacticLabels[i].text = pc.isOutOfTheGame() ? "-" : tacticName(pc.tacticVariation);
		}
	}

	public void updateCommandPanelText() {
		PlayerCharacter pc = GameManager.m.currentlyFocusedOnSoldier;
		commandPanelText.text = pc == null ? string.Empty : pc.myInfo.lastName.ToUpper() + " (" + pc.myInfo.mySpecializationString() + "): " + tacticName(pc.tacticVariation);
	}

	//the frame on the portrait of the soldier being planned (4: none)
	public void ToggleActiveSoldierMug(int soldier) {
		for (int i = 0; i < portraitHighlights.Length; i++) {
			portraitHighlights[i].enabled = i == soldier;
		}
	}

	//lights the tactic button of that soldier's tactic
	public void ToggleActiveTacticVariation(int soldier) {
		string chosen = buttonFor(GameManager.m.playerCharacters[soldier].tacticVariation);
		foreach (GameObject button in tacticButtons) {
			UISprite sprite = button.GetComponent<UISprite>();
			if (sprite != null) {
				// Buttons are matched by the name "Tactic,<buttonFor>"; an unmapped tactic yields
				// "Tactic,", which matches none, so all buttons turn gray.
				sprite.color = button.name == "Tactic," + chosen ? Color.white : Color.gray;
			}
		}
	}

	//during the door choice: breach once every soldier has a door; while planning: go
	public void checkBreachButtonActive() {
		GameManager gm = GameManager.m;
		bool active = false;
		if (gm.choosingDoors) {
			// Breach needs the manager, its assignments and no reorder in progress, and every
			// soldier must have a door (no entry below 0).
			active = doorEntryManager != null && doorEntryManager.doorAssignments != null && !BreachingReorderer.resolving;
			if (active) {
				foreach (int door in doorEntryManager.doorAssignments) {
					if (door < 0) {
						active = false;
					}
				}
			}
		} else {
			active = gm.isPlanningPhase();
		}
		breachButton.SetActive(active);
		// The label reads BREACH during door choice or on the first turn, GO afterwards.
		breachButtonText.text = gm.choosingDoors || gm.isFirstTurn ? "BREACH" : "GO";
	}

	//the doors are chosen (or there was no door to choose): the planning of the first turn begins
	public void endDoorSelection() {
		GameManager gm = GameManager.m;
		if (gm.overlayCam != null) {
			gm.overlayCam.enabled = true;
		}
		cameraButton.SetActive(true);
		quitButtonText.text = "QUIT";
		UpdateSoldierHealthOverlays();
		// The camera, button and labels are restored before GameManager is told door selection is
		// over.
		gm.doorSelectionDone();
	}

	public void makePopUp(string title, string body, GameObject callbackTarget) {
		popupTitle.text = title;
		popupBody.text = body;
		// A new popup replaces the previous callback target, so only the latest caller gets
		// PopupClosed.
		popupCallback = callbackTarget;
		popup.SetActive(true);
	}

	/// <summary>
	/// The names are the suffixes of the tactic buttons after "Tactic,"; a variation not listed
	/// gives an empty string.
	/// </summary>
	static string buttonFor(Character.TacticVariation variation) {
		switch (variation) {
		case Character.TacticVariation.Move: return "Move";
		case Character.TacticVariation.HalfSpeed: return "HalfSpeed";
		case Character.TacticVariation.Sprint: return "Sprint";
		case Character.TacticVariation.HoldPosition: return "Hold";
		case Character.TacticVariation.Suppression: return "Suppress";
		case Character.TacticVariation.UseGrenade: return "Grenade";
		case Character.TacticVariation.ThrowAndGo: return "ThrowAndGo";
		case Character.TacticVariation.CatchTactic: return "Catch";
		case Character.TacticVariation.UseConsumable: return "Consumable";
		case Character.TacticVariation.Stabilize: return "Stabilize";
		case Character.TacticVariation.WedgeDoor: return "WedgeDoor";
		case Character.TacticVariation.Surprise: return "Surprise";
		case Character.TacticVariation.Regeneration: return "Regeneration";
		case Character.TacticVariation.FirstShot: return "FirstShot";
		case Character.TacticVariation.Ghost: return "Ghost";
		case Character.TacticVariation.DrawFire: return "DrawFire";
		}
		return string.Empty;
	}

	static string tacticName(Character.TacticVariation variation) {
		string name = buttonFor(variation);
		// Unmapped variations show "-", others the button name in upper case.
		return name == string.Empty ? "-" : name.ToUpper();
	}
}
