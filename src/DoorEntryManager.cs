/*
 * Runs the door-entry planning screen: one icon and one letter button per insertion point, a panel
 * for the door being viewed, an entry method per door and a door per soldier. AfterUav builds the
 * buttons and calls Initialize, which copies the squad and insertion points and reads the lockpick
 * and breach-charge counts. ButtonPressed routes each UI press and changes currentDoorId,
 * entryTypes, doorAssignments and the two counts, while LateUpdate keeps the icons and highlights
 * in step every frame. AssignSpawnPoints ends the screen by placing the squad at their doors.
 */
using System;
using UnityEngine;

public class DoorEntryManager : MonoBehaviour
{
	public BreachingReorderer reorderer;

	public int startFrame;

	public TextMesh doorName;

	public TextMesh methodHeader;

	public TextMesh methodDesc;

	private PlayerCharacter[] squad;

	private GameManager.InsertionPoint[] insertionPoints;

	[NonSerialized]
	public DoorEntryManager.EntryType[] entryTypes;

	public TextMesh[] lastNames;

	public TextMesh[] specNames;

	public TextMesh[] currentDoor;

	public UITexture[] portraits;

	public UISprite[] squadHealthBars;

	public Transform[] squadHealthTicks;

	public Transform[] squadHealthSexyLines;

	public UISprite[] pieceOfShitXThings;

	public TextMesh[] positionNotYetSet;

	[NonSerialized]
	public int[] doorAssignments;

	/// <summary>
	/// Index into insertionPoints of the door shown in the panel; DisplayDoor sets it and
	/// NextDoorButton cycles it.
	/// </summary>
	private int currentDoorId;

	public EntryDoorButton entryDoorPrefab;

	public UISprite[] doorIcons;

	public TextMesh[] doorIconNames;

	public EntryOtherDoorButton otherDoorPrefab;

	public EntryOtherDoorButton[] otherDoorButtons;

	public GameObject extraBreachButton;

	public UISprite altBreachBg;

	public TextMesh altBreachText;

	public GameObject normalXOut;

	public GameObject explosiveXOut;

	public GameObject shotgunXOut;

	public GameObject lockpickXOut;

	public UISprite breachOpen;

	public UISprite breachBorder;

	public UISprite pickOpen;

	public UISprite pickBorder;

	public UISprite regularOpen;

	public UISprite regularBorder;

	public UISprite shotgunOpen;

	public UISprite shotgunBorder;

	public TextMesh breachChargeQtyText;

	public TextMesh lockPickQtyText;

	/// <summary>
	/// Inventory count minus the charges already chosen for doors; changeDoorType takes one when a
	/// door switches to Charge and gives it back when the door leaves it.
	/// </summary>
	private int breachChargeQuantity;

	private int lockPickQuantity;

	public GameObject nextDoorButton;

	public bool isActive;

	public TextMesh nextDoorText;

	public UISprite nextDoorButtonSprite;

	/// <summary>
	/// Makes Initialize run once, since both AfterUav and DisplayDoor call it.
	/// </summary>
	private bool initialized;

	private void Awake()
	{
	}

	public void AfterUav()
	{
		// In extraction mode no door is chosen: door selection ends and only the reorderer is set
		// up.
		if (GameManager.m.doingExtraction())
		{
			NGUI_TacOverlay.tacOverlay.endDoorSelection();
			reorderer.Init();
			return;
		}
		doorAssignments = new int[4];
		for (int i = 0; i < 4; i++)
		{
			doorAssignments[i] = -1;
		}
		doorIcons = new UISprite[GameManager.m.levelManager.insertionPoints.Length];
		doorIconNames = new TextMesh[GameManager.m.levelManager.insertionPoints.Length];
		otherDoorButtons = new EntryOtherDoorButton[GameManager.m.levelManager.insertionPoints.Length];
		for (int j = 0; j < GameManager.m.levelManager.insertionPoints.Length; j++)
		{
			EntryDoorButton entryDoorButton = UnityEngine.Object.Instantiate(entryDoorPrefab, Vector3.zero, Quaternion.identity) as EntryDoorButton;
			entryDoorButton.transform.parent = base.transform;
			entryDoorButton.transform.localScale = Vector3.one;
			// The icon's name "DoorButton,j" carries the door index, which ButtonPressed reads
			// back from after the comma.
			entryDoorButton.name = "Door " + j;
			doorIcons[j] = entryDoorButton.doorIcon;
			doorIcons[j].name = "DoorButton," + j.ToString();
			doorIconNames[j] = entryDoorButton.doorName;
			entryDoorButton.gameObject.SetActive(true);
			EntryOtherDoorButton entryOtherDoorButton = UnityEngine.Object.Instantiate(otherDoorPrefab, Vector3.zero, Quaternion.identity) as EntryOtherDoorButton;
			entryOtherDoorButton.transform.parent = lastNames[0].transform.parent.parent;
			entryOtherDoorButton.transform.localScale = Vector3.one;
			// Letter buttons sit 90 units apart starting at x = -400, so door 2 is at -220; the
			// letter is A for door 0, B for door 1.
			entryOtherDoorButton.transform.localPosition = new Vector3((float)(-400 + 90 * j), 138f, -86f);
			entryOtherDoorButton.name = "DoorButton," + j.ToString();
			entryOtherDoorButton.doorLetter.text = ((char)(65 + j)).ToString();
			if (j == GameManager.m.levelManager.insertionPoints.Length - 1)
			{
				entryOtherDoorButton.extension.color = Color.clear;
			}
			entryOtherDoorButton.gameObject.SetActive(true);
			otherDoorButtons[j] = entryOtherDoorButton;
		}
		if (GameManager.m.levelManager.insertionPoints.Length < 2)
		{
			nextDoorButton.SetActive(false);
		}
		Initialize();
		reorderer.Init();
		// The bomb-defusal popup shows once; the saved key stops it on later runs.
		if (GameManager.m.doingBombDefusal() && !PizzaPrefs.HasKey("BombWelcome"))
		{
			PizzaPrefs.SetInt("BombWelcome", 1);
			NGUI_TacOverlay.tacOverlay.makePopUp("WELCOME TO BOMB DEFUSAL", "In this game mode, you win by defusing all the bombs\nin the area. Bomb(s) are hidden somewhere on the\nmission and will be revealed as doors open. You have\na limited time to defuse the bombs before game\nover. Use your time wisely.", null);
		}
	}

	private void LateUpdate()
	{
		// Icons are projected only while the first one exists and is enabled; DisplayDoor disables
		// them and AssignSpawnPoints destroys their holder.
		if (doorIcons[0] && doorIcons[0].enabled)
		{
			// The UI is laid out at a height of 768, with the width following the aspect ratio: at
			// 1920x1080 uiWidth is 1365, and a door at screen x 1440 lands at UI x 341.
			int uiWidth = Mathf.RoundToInt((float)Screen.width / (float)Screen.height * 768f);
			Camera activeCamera = GameManager.m.gameCamera.ActiveCamera;
			for (int i = 0; i < doorIcons.Length; i++)
			{
				Vector3 screenPoint = activeCamera.WorldToScreenPoint(GameManager.m.levelManager.insertionPoints[i].doorIconDrawPoint.transform.position);
				doorIcons[i].transform.parent.localPosition = new Vector3(((screenPoint.x - (float)(Screen.width / 2)) * ((float)uiWidth / (float)Screen.width)), ((screenPoint.y - (float)(Screen.height / 2)) * (768f / Screen.height)), 50f);
				doorIconNames[i].text = "<color=black>" + ((char)(65 + i)).ToString() + "</color>";
			}
		}
		if (isActive)
		{
			// If the viewed door forbids a normal breach, a Regular choice is switched to Shotgun
			// here; neither method uses inventory, so no count changes.
			if (insertionPoints[currentDoorId].allowNormalBreach)
			{
				normalXOut.SetActive(false);
			}
			else
			{
				if (entryTypes[currentDoorId] == EntryType.Regular)
				{
					entryTypes[currentDoorId] = EntryType.Shotgun;
				}
				normalXOut.SetActive(true);
			}
			if (insertionPoints[currentDoorId].allowExplosiveBreach)
			{
				explosiveXOut.SetActive(false);
			}
			else
			{
				explosiveXOut.SetActive(true);
			}
			if (insertionPoints[currentDoorId].allowShotgunBreach)
			{
				shotgunXOut.SetActive(false);
			}
			else
			{
				shotgunXOut.SetActive(true);
			}
			if (insertionPoints[currentDoorId].allowLockpickBreach)
			{
				lockpickXOut.SetActive(false);
			}
			else
			{
				lockpickXOut.SetActive(true);
			}
			// The chosen method gets a white fill and an orange border; the others stay grey.
			breachOpen.color = ((entryTypes[currentDoorId] == EntryType.Charge) ? Color.white : Color.gray);
			breachBorder.color = ((entryTypes[currentDoorId] == EntryType.Charge) ? new Color(0.957f, 0.5f, 0.004f, 1f) : Color.gray);
			pickOpen.color = ((entryTypes[currentDoorId] == EntryType.Pick) ? Color.white : Color.gray);
			pickBorder.color = ((entryTypes[currentDoorId] == EntryType.Pick) ? new Color(0.957f, 0.5f, 0.004f, 1f) : Color.gray);
			regularOpen.color = ((entryTypes[currentDoorId] == EntryType.Regular) ? Color.white : Color.gray);
			regularBorder.color = ((entryTypes[currentDoorId] == EntryType.Regular) ? new Color(0.957f, 0.5f, 0.004f, 1f) : Color.gray);
			shotgunOpen.color = ((entryTypes[currentDoorId] == EntryType.Shotgun) ? Color.white : Color.gray);
			shotgunBorder.color = ((entryTypes[currentDoorId] == EntryType.Shotgun) ? new Color(0.957f, 0.5f, 0.004f, 1f) : Color.gray);
			if (entryTypes[currentDoorId] == EntryType.Regular)
			{
				methodHeader.text = LocStrings.strings["normal"].ToUpper();
				methodDesc.text = LocStrings.strings["normalProCon"];
			}
			else if (entryTypes[currentDoorId] == EntryType.Charge)
			{
				methodHeader.text = LocStrings.strings["explosive"].ToUpper();
				methodDesc.text = LocStrings.strings["explosiveProCon"];
			}
			else if (entryTypes[currentDoorId] == EntryType.Shotgun)
			{
				methodHeader.text = LocStrings.strings["shotgun"].ToUpper();
				methodDesc.text = LocStrings.strings["shotgunProCon"];
			}
			else if (entryTypes[currentDoorId] == EntryType.Pick)
			{
				methodHeader.text = LocStrings.strings["pickLock"].ToUpper();
				methodDesc.text = LocStrings.strings["pickLockProCon"];
			}
			// The viewed door's letter button is drawn solid and orange, the other doors faded and
			// grey.
			for (int j = 0; j < GameManager.m.levelManager.insertionPoints.Length; j++)
			{
				otherDoorButtons[j].circle.color = ((currentDoorId == j) ? Color.black : new Color(0f, 0f, 0f, 0.4f));
				otherDoorButtons[j].doorLetter.text = ((currentDoorId == j) ? "<color=#d4641d>" : "<color=#bebebe>") + ((char)(65 + j)).ToString() + "</color>";
			}
		}
	}

	/// <summary>
	/// Copies the squad and insertion points, fills the four soldier labels, clears door
	/// assignments, sets every door to Regular and reads item counts. It needs at least four squad
	/// members and four entries in each label array.
	/// </summary>
	public void Initialize()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		squad = GameManager.m.playerCharacters;
		insertionPoints = GameManager.m.levelManager.insertionPoints;
		for (int i = 0; i < 4; i++)
		{
			lastNames[i].text = squad[i].myInfo.lastName.ToUpper();
			specNames[i].text = "<color=#fe9600ff>" + squad[i].myInfo.mySpecializationString() + "</color>";
		}
		doorAssignments = new int[4];
		for (int j = 0; j < 4; j++)
		{
			doorAssignments[j] = -1;
		}
		entryTypes = new EntryType[insertionPoints.Length];
		for (int k = 0; k < entryTypes.Length; k++)
		{
			entryTypes[k] = DoorEntryManager.EntryType.Regular;
		}
		// HasItem's result is used as the item count, and both counts are shown on their labels.
		MetroSaveDataInventory inventory = MetroData.Instance.CreateInventoryObject();
		lockPickQuantity = inventory.HasItem("conLockpick");
		breachChargeQuantity = inventory.HasItem("conBreachCharge");
		breachChargeQtyText.text = LocStrings.strings["quantityAbbreviation"] + ": " + breachChargeQuantity;
		lockPickQtyText.text = LocStrings.strings["quantityAbbreviation"] + ": " + lockPickQuantity;
	}

	/// <summary>
	/// Refunds the consumable of the door's old method, then spends one for the new method; only
	/// Charge and Pick have counts. With 2 charges and 1 pick, Regular to Charge leaves 1 charge,
	/// then Charge to Pick gives back 2 charges and 0 picks. Stock is not checked here, so callers
	/// test it first.
	/// </summary>
	public void changeDoorType(EntryType openDoorType)
	{
		if (entryTypes[currentDoorId] == openDoorType)
		{
			return;
		}
		switch (entryTypes[currentDoorId])
		{
		case EntryType.Charge:
			breachChargeQuantity++;
			break;
		case EntryType.Pick:
			lockPickQuantity++;
			break;
		}
		entryTypes[currentDoorId] = openDoorType;
		switch (openDoorType)
		{
		case EntryType.Charge:
			breachChargeQuantity--;
			break;
		case EntryType.Pick:
			lockPickQuantity--;
			break;
		}
		breachChargeQtyText.text = LocStrings.strings["quantityAbbreviation"] + ": " + breachChargeQuantity;
		lockPickQtyText.text = LocStrings.strings["quantityAbbreviation"] + ": " + lockPickQuantity;
	}

	/// <summary>
	/// A method is applied only if the viewed door allows it, and Charge or Pick only while its
	/// stock is above zero. The button colours are then redrawn, and the door's breach cutscene
	/// gets the current method even when nothing changed.
	/// </summary>
	public void OpenDoorType(string openDoorType)
	{
		if (openDoorType == "BreachOpenButton")
		{
			if (insertionPoints[currentDoorId].allowExplosiveBreach && entryTypes[currentDoorId] != EntryType.Charge && breachChargeQuantity > 0)
			{
				changeDoorType(EntryType.Charge);
			}
		}
		else if (openDoorType == "RegularOpenButton")
		{
			if (insertionPoints[currentDoorId].allowNormalBreach)
			{
				changeDoorType(EntryType.Regular);
			}
		}
		else if (openDoorType == "PickOpenButton")
		{
			if (insertionPoints[currentDoorId].allowLockpickBreach && entryTypes[currentDoorId] != EntryType.Pick && lockPickQuantity > 0)
			{
				changeDoorType(EntryType.Pick);
			}
		}
		else if (openDoorType == "ShotgunOpenButton" && insertionPoints[currentDoorId].allowShotgunBreach)
		{
			changeDoorType(EntryType.Shotgun);
		}
		breachOpen.color = ((entryTypes[currentDoorId] == EntryType.Charge) ? Color.white : Color.gray);
		breachBorder.color = ((entryTypes[currentDoorId] == EntryType.Charge) ? new Color(0.957f, 0.5f, 0.004f, 1f) : Color.gray);
		pickOpen.color = ((entryTypes[currentDoorId] == EntryType.Pick) ? Color.white : Color.gray);
		pickBorder.color = ((entryTypes[currentDoorId] == EntryType.Pick) ? new Color(0.957f, 0.5f, 0.004f, 1f) : Color.gray);
		regularOpen.color = ((entryTypes[currentDoorId] == EntryType.Regular) ? Color.white : Color.gray);
		regularBorder.color = ((entryTypes[currentDoorId] == EntryType.Regular) ? new Color(0.957f, 0.5f, 0.004f, 1f) : Color.gray);
		shotgunOpen.color = ((entryTypes[currentDoorId] == EntryType.Shotgun) ? Color.white : Color.gray);
		shotgunBorder.color = ((entryTypes[currentDoorId] == EntryType.Shotgun) ? new Color(0.957f, 0.5f, 0.004f, 1f) : Color.gray);
		GameManager.m.levelManager.insertionPoints[currentDoorId].breachCutscene.entryType = entryTypes[currentDoorId];
	}

	/// <summary>
	/// Opens the panel for doorId and redraws each soldier's row: the letter of that soldier's
	/// door, or the X marker and the position-not-set text while unassigned. The door icons in the
	/// world are hidden while the panel is up.
	/// </summary>
	public void DisplayDoor(int doorId)
	{
		isActive = true;
		Initialize();
		lastNames[0].transform.parent.parent.gameObject.SetActive(true);
		currentDoorId = doorId;
		string breadCrumb = LocStrings.strings["doorBreadCrumb"];
		// The {index} placeholder in the localized breadcrumb becomes the door letter, C for door
		// 2.
		breadCrumb = breadCrumb.Replace("{index}", ((char)(65 + doorId)).ToString());
		doorName.text = breadCrumb;
		for (int i = 0; i < 4; i++)
		{
			currentDoor[i].text = ((doorAssignments[i] == -1) ? string.Empty : ((char)(65 + doorAssignments[i])).ToString());
			if (doorAssignments[i] == -1)
			{
				pieceOfShitXThings[i].gameObject.SetActive(true);
			}
			else
			{
				pieceOfShitXThings[i].gameObject.SetActive(false);
			}
			positionNotYetSet[i].text = ((doorAssignments[i] == -1) ? LocStrings.strings["positionNotSet"].ToUpper() : string.Empty);
		}
		for (int k = 0; k < doorIconNames.Length; k++)
		{
			doorIcons[k].enabled = false;
			doorIcons[k].transform.parent.gameObject.SetActive(false);
			doorIconNames[k].text = string.Empty;
		}
		// Moves the XP panel to x = 120 and hides the squad tabs and bomb UI; Hide moves and shows
		// them again.
		NGUI_TacOverlay.tacOverlay.xpGoldSilver.transform.localPosition = new Vector3(120f, NGUI_TacOverlay.tacOverlay.xpGoldSilver.transform.localPosition.y, 0f);
		NGUI_TacOverlay.tacOverlay.squadTabs[0].transform.parent.gameObject.SetActive(false);
		NGUI_TacOverlay.tacOverlay.bombHealthStuff.SetActive(false);
	}

	/// <summary>
	/// Closes the panel and brings back the door icons and their letters; the bomb UI returns only
	/// in bomb-defusal mode.
	/// </summary>
	public void Hide()
	{
		isActive = false;
		lastNames[0].transform.parent.parent.gameObject.SetActive(false);
		doorName.text = string.Empty;
		for (int i = 0; i < doorIconNames.Length; i++)
		{
			doorIcons[i].transform.parent.gameObject.SetActive(true);
			doorIcons[i].enabled = true;
			doorIconNames[i].text = "<color=black>" + ((char)(65 + i)).ToString() + "</color>";
		}
		NGUI_TacOverlay.tacOverlay.xpGoldSilver.transform.localPosition = new Vector3(0f, NGUI_TacOverlay.tacOverlay.xpGoldSilver.transform.localPosition.y, 0f);
		NGUI_TacOverlay.tacOverlay.squadTabs[0].transform.parent.gameObject.SetActive(true);
		if (GameManager.m.doingBombDefusal())
		{
			NGUI_TacOverlay.tacOverlay.bombHealthStuff.SetActive(true);
		}
	}

	public void ButtonPressed(string buttonId)
	{
		// Presses are ignored while the reorderer is resolving.
		if (BreachingReorderer.resolving)
		{
			return;
		}
		// Door icons and letter buttons are both named "DoorButton,index", so either one opens
		// that door's view with the outside-door camera.
		if (buttonId.Split(',')[0] == "DoorButton")
		{
			PizzaPrefs.SetInt("PressedDoorButton", 1);
			int doorIndex = int.Parse(buttonId.Split(',')[1]);
			GameManager.m.overlayCam.enabled = false;
			NGUI_TacOverlay.tacOverlay.cameraButton.SetActive(false);
			GameManager.m.gameCamera.ToggleOutsideDoor(GameManager.m.levelManager.insertionPoints[doorIndex].cameraPoint, true);
			NGUI_TacOverlay.tacOverlay.doorEntryManager.DisplayDoor(doorIndex);
			NGUI_TacOverlay.tacOverlay.quitButtonText.text = LocStrings.strings["back"].ToUpper();
			NGUI_TacOverlay.tacOverlay.playButtonSound();
		}
		else if (buttonId == "NextDoorButton")
		{
			// Wraps round: with three doors, door 2 goes back to 0.
			if (currentDoorId == GameManager.m.levelManager.insertionPoints.Length - 1)
			{
				currentDoorId = 0;
			}
			else
			{
				currentDoorId++;
			}
			GameManager.m.gameCamera.ToggleOutsideDoor(GameManager.m.levelManager.insertionPoints[currentDoorId].cameraPoint, true);
			DisplayDoor(currentDoorId);
			NGUI_TacOverlay.tacOverlay.playButtonSound();
		}
		else if (buttonId == "BreachOpenButton" || buttonId == "RegularOpenButton" || buttonId == "PickOpenButton" || buttonId == "ShotgunOpenButton")
		{
			OpenDoorType(buttonId);
			NGUI_TacOverlay.tacOverlay.playButtonSound();
		}
		else
		{
			// Any other id is read as a soldier button, "name,index". Pressing a soldier already
			// at this door clears their door, and otherwise moves them here, so each soldier holds
			// at most one door. An id with no number after a comma makes the split index or Parse
			// throw.
			int soldierIndex = int.Parse(buttonId.Split(',')[1]);

			if (doorAssignments[soldierIndex] == currentDoorId)
			{
				doorAssignments[soldierIndex] = -1;
			}
			else
			{
				doorAssignments[soldierIndex] = currentDoorId;
			}
			DisplayDoor(currentDoorId);
			NGUI_TacOverlay.tacOverlay.playButtonSound();
		}
	}

	/// <summary>
	/// Places the squad at their doors, ends the planning screen and returns the door with the most
	/// soldiers. Every soldier must have a door, because -1 would index out of range, and each door
	/// needs one spawn point per soldier sent to it.
	/// </summary>
	public int AssignSpawnPoints()
	{
		int[] soldiersAtDoor = new int[GameManager.m.levelManager.insertionPoints.Length];
		// Soldiers are taken through reversePortraitLocations from its last slot to its first, and
		// that order fixes each soldier's place in their door's stack.
		for (int i = 3; i >= 0; i--)
		{
			int soldierIndex = reorderer.reversePortraitLocations[i];
			int doorIndex = doorAssignments[soldierIndex];
			GameManager.m.levelManager.insertionPoints[doorIndex].spawnPoints[soldiersAtDoor[doorIndex]].PlaceInWorld(squad[soldierIndex], null, true);
			squad[soldierIndex].setPortraitNum(squad[soldierIndex].myInfo.portrait);
			squad[soldierIndex].loadMyGear();
			squad[soldierIndex].placeInStack = soldiersAtDoor[doorIndex];
			squad[soldierIndex].insertionPoint = GameManager.m.levelManager.insertionPoints[doorIndex];
			// breachMan is the 1-based place in the stack, so the first soldier at a door gets 1.
			squad[soldierIndex].mecanimAnimator.SetInteger("breachMan", soldiersAtDoor[doorIndex] + 1);
			squad[soldierIndex].setupGridCoordinates();
			squad[soldierIndex].recalculateVisibleCells();
			GameManager.InsertionPoint insertionPoint = GameManager.m.levelManager.insertionPoints[doorIndex];
			// The entry door is the grid-0 cell at the door cell's rounded coordinates.
			squad[soldierIndex].entryDoor = GridManager.gridManager.grids[0][Mathf.RoundToInt(insertionPoint.doorCell.x), Mathf.RoundToInt(insertionPoint.doorCell.y)];
			if (insertionPoint.startsOpen)
			{
				var entryDoor = squad[soldierIndex].entryDoor;
				entryDoor.openDoor(false, 0f, squad[soldierIndex]);
			}
			soldiersAtDoor[doorIndex]++;
			SkinnedMeshRenderer[] componentsInChildren =  squad[soldierIndex].GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (SkinnedMeshRenderer skinnedMeshRenderer in componentsInChildren)
			{
				Bounds localBounds = skinnedMeshRenderer.localBounds;
				// Each skinned renderer's local bounds become a box of extents 2 around its
				// centre, and Unity culls by these bounds.
				localBounds.extents = new Vector3(2f, 2f, 2f);
				skinnedMeshRenderer.localBounds = localBounds;
			}
		}
		// Enemies that are not hidden are shown, and so are bombs in bomb-defusal mode.
		foreach(var enemyCharacter in GameManager.m.enemyCharacters){
			if(!enemyCharacter.isHidden){
				enemyCharacter.definitelyShowMe();
			}

		}
		if (GameManager.m.doingBombDefusal())
		{
			foreach(var bomb in GameManager.m.bombs){
				if(!bomb.isHidden){
					bomb.definitelyShowMe();
				}
			}
		}
		Hide();
		GameManager.m.gameCamera.ToggleOutsideDoor(null, false);
		AudioController.Play(GameManager.m.playerCharacters[0].voiceType + "Stackup", 0.7f, 0.5f);
		// Destroys the GameObject two levels above the first door icon, which takes that icon with
		// it.
		UnityEngine.Object.Destroy(doorIcons[0].transform.parent.parent.gameObject);
		int mostSoldiers = 0;
		int result = -1;
		// Strict greater-than gives ties to the lower index: counts 2, 2, 0 return 0. The result
		// stays -1 only if every count is zero.
		for (int l = 0; l < soldiersAtDoor.Length; l++)
		{
			if (soldiersAtDoor[l] > mostSoldiers)
			{
				result = l;
				mostSoldiers = soldiersAtDoor[l];
			}
		}
		NGUI_TacOverlay.tacOverlay.UpdateSoldierHealthOverlays();
		return result;
	}

	/// <summary>
	/// Charge and Pick draw on inventory counts; Regular is every door's starting method.
	/// </summary>
	public enum EntryType
	{
		Charge,
		Pick,
		Regular,
		Shotgun
	}
}
