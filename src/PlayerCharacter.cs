using UnityEngine;
using System.Collections.Generic;

//a soldier of the squad: what Character is, plus his part in the mission (kills and assists, extraction, special
//tactics), what he sees (cells he looks at are seen, the enemies there shown) and whom he shoots, and his look
//(face, arms, patches)
public class PlayerCharacter : Character {
	public int specialActionsPerformed;
	public bool isFinalTacticAvailable = true;
	public bool isExtracted;
	//a menu preview loads its own gun
	public bool dontLoadGun;

	//by the enemies' recordingId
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

	//the portraits with dark skin
	static readonly int[] blackPortraits = {2, 7, 8, 9, 10};

	int lastAngleOfView;

	void Awake() {
		myAlignment = alignment.player;
		virtuaMan = new GameObject(name + " virtuaMan").transform;
		virtuaMan.position = transform.position;
		bloodPosition = new GameObject("bloodPosition").transform;
		bloodPosition.parent = transform;
		mecanimAnimator = GetComponentInChildren<Animator>();
		if (mecanimAnimator == null) {
			mecanimAnimator = gameObject.AddComponent<Animator>();
		}
		if (internalCameraPivot != null) {
			internalCameraLocPos = internalCameraPivot.localPosition;
		}
		//in a mission, his name hangs over him
		if (GameManager.m != null) {
			GameObject nameTag = new GameObject(name + " NameTag");
			nameTag.AddComponent<UILabel>();
			myName = nameTag.AddComponent<OverlayElement>();
			myName.target = transform;
			myName.height = 2.2f;
		}
	}

	void Start() {
		if (!dontLoadGun && myGun == null) {
			if (myLoadout != null && MetroData.Instance != null && MetroData.Instance.Get("Guns", myLoadout.gunId) != null) {
				LoadGunFromMetroDatabase(myLoadout.metroGunID, false);	//a menu's gun: the database's, with its attachments and colours
			} else if (myLoadout != null && !string.IsNullOrEmpty(myLoadout.gunId)) {
				LoadMyGun();
			} else {
				LoadGun(defaultGun == null ? string.Empty : defaultGun);
			}
		}
		if (myName != null) {
			myName.name = name + " NameTag";
			myName.GetComponent<UILabel>().text = myInfo.lastName;
		}
		setMyRenderers();
	}

	//dead, down, or gone out through the extraction zone: he takes no more part
	public bool isOutOfTheGame() {
		return !isAlive() || isExtracted;
	}

	public bool IsWhiteGuy() {
		return IsWhiteGuy(myInfo.portrait);
	}

	public bool IsWhiteGuy(int portrait) {
		return System.Array.IndexOf(blackPortraits, portrait) < 0;
	}

	//the simulation moved him onto another cell: the grid knows him there (then a door there opens)
	public override void onNewCell(GridCell cell) {
		if (cell != MyGridCell) {
			setupGridCoordinates();
		}
		base.onNewCell(cell);
	}

	#region Sight
	//the cells he looks at are seen while he looks (the enemies in them shown), and an enemy he sees is shown
	public override void recalculateVisibleCells() {
		if (MyGridCell != cellLastRecalculatedAt || directionOfView != lastDirectionOfView || angleOfView != lastAngleOfView || observedDoorChange) {
			List<GridCell> cells = FieldOfViewHelper.visibleCells(this);
			foreach (GridCell cell in cells) {
				cell.seen();
			}
			foreach (GridCell cell in visibleCells) {
				cell.unseen();
			}
			visibleCells = cells;
			cellLastRecalculatedAt = MyGridCell;
			lastDirectionOfView = directionOfView;
			lastAngleOfView = angleOfView;
			observedDoorChange = false;
		}
		foreach (EnemyCharacter ec in GameManager.m.enemyCharacters) {
			if (ec.isHidden && ec.isAlive() && !ec.isPooled && canSeeTargetGuy(ec)) {
				ec.showMe();
			}
		}
	}

	//the one he is on while he still may, else the closest he can shoot
	public override bool findSomeoneToShoot() {
		if (personShootingAt != null && checkIfCanShootAtPerson(personShootingAt)) {
			return true;
		}
		personShootingAt = null;
		Character best = null;
		float bestDistance = float.MaxValue;
		numOpponentsCanSee = 0;
		List<Character> candidates = new List<Character>();
		candidates.AddRange(GameManager.m.enemyCharacters);
		if (doingFriendlyFire()) {
			candidates.AddRange(GameManager.m.playerCharacters);
		}
		foreach (Character c in candidates) {
			if (!checkIfCanShootAtPerson(c)) {
				continue;
			}
			numOpponentsCanSee++;
			float distance = distanceFromCharacter(c);
			if (distance < bestDistance) {
				bestDistance = distance;
				best = c;
			}
		}
		if (best == null) {
			return false;
		}
		acquireTarget(best);
		return true;
	}
	#endregion
}
