// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class NGUI_TacOverlay : MonoBehaviour {
	public enum MoveType {move};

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

	public int currentMan;
	public int[] soldierCurrInv;
	public MoveType[] soldierCurrMoves;
	public int lastPortraitPressedInAction;
	public int currentlyFlashingSoldierMug;
	public bool behindShoulderMode;

	public void ButtonPressed(string buttonName) {
	}

	public void playButtonSound() {
	}

	public void slideInChoices() {
	}

	public void UpdateSoldierHealthOverlays() {
	}

	public void UpdateManBarTactics() {
	}

	public void updateCommandPanelText() {
	}

	public void ToggleActiveSoldierMug(int soldier) {
	}

	public void ToggleActiveTacticVariation(int variation) {
	}

	public void checkBreachButtonActive() {
	}

	public void endDoorSelection() {
	}

	public void makePopUp(string title, string body, GameObject callbackTarget) {
	}
}
