// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class PlayerCharacter : Character {
	public int specialActionsPerformed;
	public bool isFinalTacticAvailable;
	public bool isExtracted;
	public bool dontLoadGun;

	public bool[] enemyKills;
	public bool[] enemyAssists;

	public Renderer faceRenderer;
	public Renderer armRenderer;
	public ManFace newFace;
	public Material whiteGuyMaterialArms;
	public Material blackGuyMaterialArms;

	public GameObject myPatch;
	public GameObject myPatch2;
	public Transform patchParent;
	public Transform patchParent2;

	void Awake() {
		mecanimAnimator = GetComponentInChildren<Animator>();
	}

	public bool isOutOfTheGame() {
		return false;
	}

	public bool IsWhiteGuy() {
		return false;
	}

	public bool IsWhiteGuy(int portrait) {
		return false;
	}
}
