/*
 * Shows one squad member in a menu: a 3D soldier model parented under this object, plus name,
 * class, level, patch slots and derived health, accuracy, speed and power stats, shown either as
 * stat blocks or as LOW/MED/HIGH words. OnEnable spawns the model and calls Refresh. Start
 * registers the component as a refresh link on the selected-squad and squaddie saves, and
 * OnDestroy removes it. Refresh recomputes the stats from the saved squaddie and the model's
 * equipment. The startCheckingOut methods set flags that Update turns into one-frame animator
 * bools, and a static display mode, saved through PizzaPrefs, picks which stat summary is shown.
 */
using UnityEngine;

public class MetroSoldierPreview : MonoBehaviour, IRefreshable
{
	/// <summary>
	/// Stat display styles. hiMedLo shows LOW/MED/HIGH words and blocks shows the MetroStatBlocks
	/// summary; Refresh activates the object that matches the current mode.
	/// </summary>
	public enum statMode
	{
		hiMedLo,
		blocks,
	}
	
	/// <summary>
	/// Becomes true the first time setCurrStatMode runs; relying on the default mode alone leaves
	/// it false.
	/// </summary>
	public static bool currStatModeSet;
	public static statMode currStatMode = statMode.hiMedLo;

	public static statMode getCurrStatMode()
	{
		return currStatMode;
	}

	/// <summary>
	/// Stores the mode and saves its integer value under the CurrSoldierStatMode key; for either
	/// enum member the branch writes that member's own value.
	/// </summary>
	public static void setCurrStatMode(statMode sMode)
	{
		currStatModeSet = true;
		currStatMode = sMode;

		if (currStatMode == statMode.hiMedLo)
			PizzaPrefs.SetInt("CurrSoldierStatMode", (int)statMode.hiMedLo);
		else
			PizzaPrefs.SetInt("CurrSoldierStatMode", (int)statMode.blocks);
	}

	/// <summary>
	/// Flips between the two modes through setCurrStatMode, so the new choice is also saved.
	/// </summary>
	public static void toggleStatMode()
	{
		if (currStatMode == statMode.hiMedLo)
			setCurrStatMode(statMode.blocks);
		else
			setCurrStatMode(statMode.hiMedLo);
	}

	/// <summary>
	/// Which soldier of the squad this preview shows. It is used in the save key
	/// Sq{squad}Squaddie{index} and to fetch the model from MetroSoldierMeshes.
	/// </summary>
	public int squaddieIndex;

	/// <summary>
	/// Uniform local scale applied to the spawned soldier model.
	/// </summary>
	public float manScale = 120;

    private UILabel labelName;
    private TextMesh labelClass;
    private UILabel labelLevel;
	/// <summary>
	/// Frame of the last full Refresh. Together with the old* fields it lets Refresh skip a repeat
	/// call in the same frame when the stats have not changed.
	/// </summary>
	private int frameRefreshed = -1;
	private int squadID;
	private int squaddieID;
	/// <summary>
	/// Stats drawn by the last full Refresh, compared against on the next call.
	/// </summary>
	private int oldAcc = -2;
	private float oldMoveSpeed = -2;
	private int oldHealth = -20;
	private int lastGun;

	/// <summary>
	/// When true the preview belongs to squad creation. OnEnable neither spawns nor refreshes, the
	/// gun comes from creationGunName, and Refresh respawns the model each time it redraws.
	/// </summary>
	public bool creationMode;
	public string creationGunName;

	/// <summary>
	/// The spawned model; Refresh and Update read its gun, vest, helmet, speed modifier and
	/// animator.
	/// </summary>
	public PlayerCharacter soldierMan = null;

	/// <summary>
	/// Patch slot widgets; when patch1Icon or patch2Icon is null, Refresh leaves that slot
	/// untouched.
	/// </summary>
	public TextMesh patch1Label;
	public TextMesh patch2Label;
	public TextMesh patch1Desc;
	public TextMesh patch2Desc;
	public UISprite patch1Icon;
	public UISprite patch2Icon;

	void Start ()
	{

        labelName = MetroHelper.GetComponent<UILabel>(transform, "Name");
        labelClass = MetroHelper.GetComponent<TextMesh>(transform, "Class");
        labelLevel = MetroHelper.GetComponent<UILabel>(transform, "Level");
		
		// squadID is fixed here so OnDestroy can unregister from the same save key even after the
		// selected squad changes.
		squadID = PlayerValues.CurrentlySelectedSquadIndex;
		squaddieID = squaddieIndex;

		// Registers this IRefreshable on both saves, so a change to either one can call Refresh.
		MetroData.Instance.GetSave ("SelectedSquad").AddRefreshLink (this);
		MetroData.Instance.GetSave ("Sq"+squadID+"Squaddie"+squaddieIndex).AddRefreshLink (this);
	}

	/// <summary>
	/// Unity calls OnEnable before Start on the first activation, so the first Refresh runs before
	/// Start adds the save links. Creation previews skip this step.
	/// </summary>
	void OnEnable ()
	{
		if (!creationMode)
		{
			SpawnSoldierModel ();
			Refresh ();
		}
	}

	void OnDestroy ()
	{
		int squadIndex = PlayerValues.CurrentlySelectedSquadIndex;

		// Unregisters under the squad selected now and, further down, under the squad captured in
		// Start, which covers a selection that changed in between.
		MetroSaveDataSquaddie squaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave ("Sq"+squadIndex+"Squaddie"+squaddieIndex);
		squaddie.RemoveRefreshLink (this);
		MetroData.Instance.GetSave ("SelectedSquad").RemoveRefreshLink (this);

		MetroData.Instance.GetSave ("Sq"+squadID+"Squaddie"+squaddieIndex).RemoveRefreshLink (this);
	}

	/// <summary>
	/// Shared across all previews. A startCheckingOut call sets it, and the Update of a preview
	/// whose own flag is set clears it when it fires the animator bool.
	/// </summary>
	static bool someoneCheckingOutShotgun;
	static bool someoneCheckingOutRifle;
	static bool someoneCheckingOutGear;
	/// <summary>
	/// Per-preview requests that Update clears after one frame.
	/// </summary>
	public bool checkingOutShotgun;
	public bool checkingOutRifle;
	public bool checkingOutGear;

	/// <summary>
	/// Each frame this resets breachMan to -1 and drives the CheckedOut bools. A pending request
	/// sets its bool true for that frame; on the next frame the request is cleared and the bool
	/// goes back to false.
	/// </summary>
	void Update ()
	{
		if (soldierMan != null)
		{
			soldierMan.mecanimAnimator.SetInteger("breachMan", -1);
			soldierMan.mecanimAnimator.SetBool("CheckedOutShotgun", true);

			if (checkingOutRifle)
			{
				if (someoneCheckingOutRifle)
				{
					someoneCheckingOutRifle = false;
					soldierMan.mecanimAnimator.SetBool("CheckedOutRifle", true);
				}
				checkingOutRifle = false;
			}
			else
			{
				soldierMan.mecanimAnimator.SetBool("CheckedOutRifle", false);
			}

			if (checkingOutShotgun)
			{
				if (someoneCheckingOutShotgun)
				{
					someoneCheckingOutShotgun = false;
					soldierMan.mecanimAnimator.SetBool("CheckedOutShotgun", true);
				}
				checkingOutShotgun = false;
			}
			else
			{
				soldierMan.mecanimAnimator.SetBool("CheckedOutShotgun", false);
			}

			if (checkingOutGear)
			{
				if (someoneCheckingOutGear)
				{
					someoneCheckingOutGear = false;
					soldierMan.mecanimAnimator.SetBool("CheckedOutGear", true);
				}
				checkingOutGear = false;
			}
			else
			{
				soldierMan.mecanimAnimator.SetBool("CheckedOutGear", false);
			}
		}
	}

	void SpawnSoldierModel ()
	{
		int squadIndex = PlayerValues.CurrentlySelectedSquadIndex;

		// Any squad-creation index other than -1 takes the place of the selected squad.
		if (MetroSquadCreationData.squadIndex != -1)
			squadIndex = MetroSquadCreationData.squadIndex;

		// A fixed local position and a 168 degree turn about Y place the model under this
		// transform.
		Vector3 menuVec = new Vector3 (190, -650, -113);

		MetroSoldierMeshes.Instance.ChangeSquad(squadIndex, creationMode);

		soldierMan = MetroSoldierMeshes.Instance.GetSoldier(squaddieIndex);
		soldierMan.transform.parent = transform;
		soldierMan.transform.localScale = Vector3.one*manScale;
		
		soldierMan.transform.localPosition = menuVec;
		soldierMan.transform.localEulerAngles = new Vector3(0, 168, 0);

		// Outside creation mode, all of the squad's guns are refreshed. In creation mode only this
		// soldier's gun is set from creationGunName, at the index one below squaddieIndex.
		if (!creationMode)
			MetroSoldierMeshes.Instance.RefreshGuns (squadIndex, true);
		else
			MetroSoldierMeshes.Instance.RefreshGun (squaddieIndex-1, creationGunName);

		MetroSoldierMeshes.Instance.RefreshGear (squadIndex, creationMode);

		lastGun = soldierMan.myGun.gunIndex;
	}
	
	/// <summary>
	/// Depth-first: sets the layer on gO and then recurses into each child, so the whole hierarchy
	/// ends up on one layer.
	/// </summary>
	void SetLayerRecursive ( GameObject gO, int layer )
	{
		gO.layer = layer;

		for (int i=0; i<gO.transform.childCount; i++)
		{
			SetLayerRecursive (gO.transform.GetChild (i).gameObject, layer);
		}
	}
	
	/// <summary>
	/// Recomputes and redraws the preview from the squaddie save of the currently selected squad,
	/// not squadID.
	/// </summary>
	public void Refresh ()
	{
		int squadIndex = PlayerValues.CurrentlySelectedSquadIndex;

		MetroSaveDataSquaddie squaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave ("Sq"+squadIndex+"Squaddie"+squaddieIndex);
		
		// The model must exist first because the stats read its gun, vest, helmet and speed
		// modifier.
		if (soldierMan == null)
			SpawnSoldierModel ();

		// Accuracy is the base value plus the gun modifier, then patch 8 scales the sum. For
		// example, 50+10=60, times 1.25 gives 75.
		int effectiveAccuracy = squaddie.accuracy;
		effectiveAccuracy += soldierMan.myGun.ModifiedAccuracy;
		if (squaddie.hasPatch(8)) effectiveAccuracy = Mathf.RoundToInt(effectiveAccuracy*1.25f);

		// Speed goes through validMovementDistance, and patch 13 scales the raw speed by 1.25
		// before that call. The speed modifier is then added, the total is divided by 5 and
		// rounded to three decimals: 12.3456/5=2.46912 becomes 2469/1000=2.469.
		float moveSpeed = Statistics.validMovementDistance(squaddie.speed);
		if (squaddie.hasPatch(13)) moveSpeed = Statistics.validMovementDistance(squaddie.speed*1.25f);
		moveSpeed += soldierMan.TotalSpeedMod;
		moveSpeed /= 5;
		int msInt = Mathf.RoundToInt(moveSpeed*1000);
		moveSpeed = msInt/1000f;

		// Patch 12 scales base health before armor is added, while patch 1 scales the total
		// including armor. For example, 200 becomes 250, a 30-point vest makes 280, and patch 1
		// then gives 294.
		int health = Statistics.HealthByRating(squaddie.health);
		if (squaddie.hasPatch(12)) health = Mathf.RoundToInt(health*1.25f);
		if (soldierMan.myVest != null) health += soldierMan.myVest.health;
		if (soldierMan.myHelmet != null) health += soldierMan.myHelmet.health;
		if (squaddie.hasPatch(1)) health = Mathf.RoundToInt(health*1.05f);

		// Skips only a second call in the same frame with identical stats; a call in a later frame
		// always redraws.
		if (effectiveAccuracy == oldAcc &&
		    moveSpeed == oldMoveSpeed &&
		    health == oldHealth &&
		    frameRefreshed == Time.frameCount)
		{
			return;
		}

		oldAcc = effectiveAccuracy;
		oldMoveSpeed = moveSpeed;
		oldHealth = health;

        float power = soldierMan.myGun.ModifiedPower;
		if (squaddie.hasPatch(10)) power *= 1.25f;
		// Power is the gun's power, times 1.25 with patch 10. An overridden Weapons Sergeant class
		// also multiplies it by the multiplier for the squaddie's special rating at distance 0.
		if (squaddie.myOverridenClass() == CharacterInfo.EnumeratedSpec.WeaponsSergeant) power *= Statistics.damageMultiplierForDistance(squaddie.special,0);

		frameRefreshed = Time.frameCount;

		// Creation previews respawn the model on every full redraw.
		if (creationMode)
			SpawnSoldierModel ();

		// Re-registers on the squaddie save of the currently selected squad, removing the link
		// first so that a repeated redraw does not add a second one.
		squaddie.RemoveRefreshLink (this);
		squaddie.AddRefreshLink (this);

		// Only previews with a SummaryHiMedLo child switch between the two summaries; other
		// previews keep their layout.
		Transform hiMedLo = MetroHelper.GetComponent<Transform>(transform, "SummaryHiMedLo");
		if (hiMedLo != null)
		{
			if (getCurrStatMode() == statMode.blocks)
			{
				MetroHelper.GetComponent<Transform>(transform, "Summary").gameObject.SetActive(true);
				hiMedLo.gameObject.SetActive(false);
			}
			else if (getCurrStatMode() == statMode.hiMedLo)
			{
				MetroHelper.GetComponent<Transform>(transform, "Summary").gameObject.SetActive(false);
				hiMedLo.gameObject.SetActive(true);
			}
		}

        // Everything below depends on the Name label; previews without it only update the model
        // and the links.
        if (MetroHelper.GetComponent<UILabel>(transform, "Name") != null)
        {
			MetroHelper.GetComponent<UILabel>(transform, "Name").text = squaddie.name;
			MetroHelper.GetComponent<TextMesh>(transform, "Class").text = "<color='black'>"+squaddie.mySpecializationString()+"</color>";

			MetroHelper.GetComponent<UILabel>(transform, "NameHiMedLo").text = squaddie.name;
			MetroHelper.GetComponent<TextMesh>(transform, "ClassHiMedLo").text = "<color='black'>"+squaddie.mySpecializationString()+"</color>";

			MetroHelper.GetComponent<TextMesh>(transform, "EffectiveAccuracy").text = "<color='black'>EFFECTIVE ACCURACY: "+effectiveAccuracy+"</color>";
			MetroHelper.GetComponent<TextMesh>(transform, "EffectiveAccuracy").text = "<color='black'>EFFECTIVE ACCURACY: "+effectiveAccuracy+"</color>";
			MetroHelper.GetComponent<TextMesh>(transform, "MoveSpeed").text = "<color='black'>MOVE SPEED: "+moveSpeed+" m/s</color>";
			MetroHelper.GetComponent<TextMesh>(transform, "HitPoints").text = "<color='black'>"+health+"</color>";
			
			UISprite patch1 = MetroHelper.GetComponent<UISprite>(transform, "Patch1Icon");
			UISprite patch2 = MetroHelper.GetComponent<UISprite>(transform, "Patch2Icon");

			// A patchID of -1 hides the icon and description and shows the slot's placeholder
			// label. Any other ID sets the icon sprite and short text from the patch tables below.
			if (squaddie.patchID != -1)
			{
				if (patch1Icon != null)
				{
					patch1Icon.gameObject.SetActive(true);
					patch1Icon.spriteName = patchSprite(squaddie.patchID);
					patch1Desc.text = patchDescriptionShort (squaddie.patchID, squaddie);
					patch1Label.gameObject.SetActive(false);
				}
			}
			else
			{
				if (patch1Icon != null)
				{
					patch1Icon.gameObject.SetActive(false);
					patch1Desc.text = string.Empty;
					patch1Label.gameObject.SetActive(true);
				}
			}

			// The second patch slot follows the same rules, using patchID2 and the patch2 widgets.
			if (squaddie.patchID2 != -1)
			{
				if (patch2Icon != null)
				{
					patch2Icon.gameObject.SetActive(true);
					patch2Icon.spriteName = patchSprite(squaddie.patchID2);
					patch2Desc.text = patchDescriptionShort (squaddie.patchID2, squaddie);
					patch2Label.gameObject.SetActive(false);
				}
			}
			else
			{
				if (patch2Icon != null)
				{
					patch2Icon.gameObject.SetActive(false);
					patch2Desc.text = string.Empty;
					patch2Label.gameObject.SetActive(true);
				}
			}

			// Prefixing string.Empty turns the int level into text.
			MetroHelper.GetComponent<UILabel>(transform, "Level").text = string.Empty+squaddie.level;
			MetroHelper.GetComponent<UILabel>(transform, "LevelHiMedLo").text = string.Empty+squaddie.level;

			MetroHelper.GetComponent<Transform> (transform, "DetailedStats").gameObject.SetActive (false);

			// Each stat block gets its value with a min and max: health 50-600, accuracy 0-200,
			// speed 1.2-4.2 and power 0-200.
			MetroStatBlocks healthBlocks = MetroHelper.GetComponent<MetroStatBlocks>(transform, "StatBlocksHealth");
			healthBlocks.setValue (health, 50, 600);

			MetroStatBlocks accuracyBlocks = MetroHelper.GetComponent<MetroStatBlocks>(transform, "StatBlocksAccuracy");
			accuracyBlocks.setValue (effectiveAccuracy, 0, 200);

			MetroStatBlocks speedBlocks = MetroHelper.GetComponent<MetroStatBlocks>(transform, "StatBlocksSpeed");
			speedBlocks.setValue (moveSpeed, 1.2f, 4.2f);

			MetroStatBlocks damageBlocks = MetroHelper.GetComponent<MetroStatBlocks>(transform, "StatBlocksPower");
			damageBlocks.setValue (power, 0, 200);

			// The percentSetTo each block reports picks the word for hiMedLo mode: below 0.3 gives
			// LOW, above 0.7 gives HIGH, and anything else gives MED.
			float healthPercent = healthBlocks.percentSetTo;
			float accuracyPercent = accuracyBlocks.percentSetTo;
			float speedPercent = speedBlocks.percentSetTo;
			float damagePercent = damageBlocks.percentSetTo;

			if (healthPercent < .3f) MetroHelper.GetComponent<TextMesh>(transform, "HealthHiLo").text = "LOW";
			else if (healthPercent > .7f) MetroHelper.GetComponent<TextMesh>(transform, "HealthHiLo").text = "HIGH";
			else MetroHelper.GetComponent<TextMesh>(transform, "HealthHiLo").text = "MED";

			if (accuracyPercent < .3f) MetroHelper.GetComponent<TextMesh>(transform, "AccuracyHiLo").text = "LOW";
			else if (accuracyPercent > .7f) MetroHelper.GetComponent<TextMesh>(transform, "AccuracyHiLo").text = "HIGH";
			else MetroHelper.GetComponent<TextMesh>(transform, "AccuracyHiLo").text = "MED";

			if (speedPercent < .3f) MetroHelper.GetComponent<TextMesh>(transform, "SpeedHiLo").text = "LOW";
			else if (speedPercent > .7f) MetroHelper.GetComponent<TextMesh>(transform, "SpeedHiLo").text = "HIGH";
			else MetroHelper.GetComponent<TextMesh>(transform, "SpeedHiLo").text = "MED";

			if (damagePercent < .3f) MetroHelper.GetComponent<TextMesh>(transform, "DamageHiLo").text = "LOW";
			else if (damagePercent > .7f) MetroHelper.GetComponent<TextMesh>(transform, "DamageHiLo").text = "HIGH";
			else MetroHelper.GetComponent<TextMesh>(transform, "DamageHiLo").text = "MED";
		}
	}

	/// <summary>
	/// Long patch text for IDs 0-13. Patches 2-7 are each tied to a class: they read as a 25% boost
	/// to that class's skill when it is the squaddie's natural class, and as gaining the class
	/// otherwise. Any other ID returns an empty string.
	/// </summary>
	public string patchDescription (int patchID, MetroSaveDataSquaddie squaddie)
	{
		switch (patchID)
		{
			case 0:		return "+5% EVASION BOOST";
			case 1:		return "+5% HEALTH BOOST";
			case 2:		if (squaddie.myNaturalClass()==CharacterInfo.EnumeratedSpec.Breacher) return "+25% EXPLOSIVES BOOST"; else return "+BREACHER CLASS";
			case 3:		if (squaddie.myNaturalClass()==CharacterInfo.EnumeratedSpec.DirectAction) return "+25% INTIMIDATION BOOST"; else return "+DIRECT ACTION CLASS";
			case 4:		if (squaddie.myNaturalClass()==CharacterInfo.EnumeratedSpec.FireteamLeader) return "+25% LEADERSHIP BOOST"; else return "+FIRETEAM LEADER CLASS";
			case 5:		if (squaddie.myNaturalClass()==CharacterInfo.EnumeratedSpec.Intelligence) return "+25% INTUITION BOOST"; else return "+INTELLIGENCE CLASS";
			case 6:		if (squaddie.myNaturalClass()==CharacterInfo.EnumeratedSpec.Medic) return "+25% FIRST AID BOOST"; else return "+MEDIC CLASS";
			case 7:		if (squaddie.myNaturalClass()==CharacterInfo.EnumeratedSpec.WeaponsSergeant) return "+25% PROFICIENCY BOOST"; else return "+WEAPONS SERGEANT CLASS";
			case 8:		return "+25% ACCURACY";
			case 9:		return "+25% CHANCE OF CRITICAL SHOT";
			case 10:	return "+25% DAMAGE BOOST";
			case 11:	return "+25% EVASION BOOST";
			case 12:	return "+25% HEALTH BOOST";
			case 13:	return "+25% SPEED BOOST";
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Same mapping as patchDescription, with shorter wording and some line breaks for the patch
	/// slot text.
	/// </summary>
	public string patchDescriptionShort (int patchID, MetroSaveDataSquaddie squaddie)
	{
		switch (patchID)
		{
			case 0:		return "+5% EVASION";
			case 1:		return "+5% HEALTH";
			case 2:		if (squaddie.myNaturalClass()==CharacterInfo.EnumeratedSpec.Breacher) return "+25% EXPLOSIVES"; else return "+BREACHER CLASS";
			case 3:		if (squaddie.myNaturalClass()==CharacterInfo.EnumeratedSpec.DirectAction) return "+25% INTIMIDATION"; else return "+DIRECT ACTION\nCLASS";
			case 4:		if (squaddie.myNaturalClass()==CharacterInfo.EnumeratedSpec.FireteamLeader) return "+25% LEADERSHIP"; else return "+FIRETEAM LEADER\nCLASS";
			case 5:		if (squaddie.myNaturalClass()==CharacterInfo.EnumeratedSpec.Intelligence) return "+25% INTUITION"; else return "+INTELLIGENCE CLASS";
			case 6:		if (squaddie.myNaturalClass()==CharacterInfo.EnumeratedSpec.Medic) return "+25% FIRST AID"; else return "+MEDIC CLASS";
			case 7:		if (squaddie.myNaturalClass()==CharacterInfo.EnumeratedSpec.WeaponsSergeant) return "+25% PROFICIENCY"; else return "+WEAPONS\nSERGEANT CLASS";
			case 8:		return "+25% ACCURACY";
			case 9:		return "+25% CHANCE\nCRITICAL";
			case 10:	return "+25% DAMAGE";
			case 11:	return "+25% EVASION";
			case 12:	return "+25% HEALTH";
			case 13:	return "+25% SPEED";
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Sprite name for each patch ID from 0 to 13; any other ID returns an empty string.
	/// </summary>
	public string patchSprite (int patchID)
	{
		switch (patchID)
		{
		case 0:		return "CharityPatch1";
		case 1:		return "CharityPatch2";
		case 2:		return "BreacherPatch";
		case 3:		return "DirectActionPatch";
		case 4:		return "FireteamLeaderPatch";
		case 5:		return "IntelligencePatch";
		case 6:		return "MedicPatch";
		case 7:		return "WeaponsSergeantPatch";
		case 8:		return "AccuracyPatch";
		case 9:		return "CriticalPatch";
		case 10:	return "DamagePatch";
		case 11:	return "EvasionPatch";
		case 12:	return "HealthPatch";
		case 13:	return "SpeedPatch";
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Requests one pulse of CheckedOutRifle on this preview's model at its next Update; the
	/// shotgun and gear methods below do the same for their bools.
	/// </summary>
	public void startCheckingOutRifle ()
	{
		someoneCheckingOutRifle = true;
		checkingOutRifle = true;
	}

	public void startCheckingOutShotgun ()
	{
		someoneCheckingOutShotgun = true;
		checkingOutShotgun = true;
	}

	public void startCheckingOutGear ()
	{
		someoneCheckingOutGear = true;
		checkingOutGear = true;
	}
}
