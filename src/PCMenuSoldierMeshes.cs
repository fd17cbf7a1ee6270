/*
 * Builds and dresses the four soldier models shown in the menu, and drives their short checkout
 * animations. ChangeSquad destroys any existing models, picks one prefab from the squad type and
 * spawns four copies. Outside creation mode it then calls RefreshGuns and RefreshGear, which apply
 * each squaddie's saved patches, gun, gear, portrait and skin. The characters array is the shared
 * state: most methods index it by slot 0 to 3 and expect ChangeSquad to have filled it first,
 * while GetSoldier takes slots 1 to 4. Checkout sets an animator flag and a timer in
 * checkoutCountdowns, and Update clears all three flags once that timer runs out.
 */
using UnityEngine;

public class PCMenuSoldierMeshes : MonoBehaviour {
	/// <summary>
	/// Static handle set in Awake, so whichever instance awakens last is the one returned by
	/// Instance.
	/// </summary>
	private static PCMenuSoldierMeshes instance;
	public PlayerCharacter prefabSeal;
	public PlayerCharacter prefabRangers;
	public PlayerCharacter prefabSf;
	public PlayerCharacter prefabJtf2;
	public PlayerCharacter prefabSAS;
	public PlayerCharacter prefabKSK;
	public PlayerCharacter prefabSpetsnaz;
    public PlayerCharacter prefabFrozenSynapse;
	/// <summary>
	/// Always four slots, one per squaddie; the slot number i matches save key suffix i+1.
	/// </summary>
	public PlayerCharacter[] characters;
	/// <summary>
	/// Seconds left per slot before the checkout flags are cleared; -666 marks a slot with no
	/// countdown running.
	/// </summary>
	private float[] checkoutCountdowns;
	/// <summary>
	/// Starts at -2 and records the squad index passed to ChangeSquad.
	/// </summary>
	private int currSquad = -2;
	/// <summary>
	/// Set by ChangeSquad, so Start skips its default load when a squad was already chosen before
	/// the first frame.
	/// </summary>
	private bool hasChangedSquad = false;
	
	public static PCMenuSoldierMeshes Instance{
		get{
			return instance;
		}
		set{
			instance = value;
		}
	}
	void Awake () {
		instance = this;
		characters = new PlayerCharacter[4];
		checkoutCountdowns = new float[4];
		checkoutCountdowns[0] = checkoutCountdowns[1] = checkoutCountdowns[2] = checkoutCountdowns[3] - 666;
	}

	void Start () {
		// A selected index of 0 or more loads that saved squad; -1 loads nothing; any other
		// negative index is passed through in creation mode.
		if(!hasChangedSquad){
			if(PlayerValues.CurrentlySelectedSquadIndex >= 0){
				ChangeSquad(PlayerValues.CurrentlySelectedSquadIndex, false);
			}else if(PlayerValues.CurrentlySelectedSquadIndex != -1){
				ChangeSquad(PlayerValues.CurrentlySelectedSquadIndex, true);
			}
		}
	}

	void Update () {
		// For each live model, a running countdown drops by the frame time. When it reaches zero
		// all three checkout flags are reset together and the slot returns to the -666 sentinel,
		// so the reset runs once. Example: after Checkout(1, 0) sets 2.25, the rifle flag is
		// cleared on the first frame where the accumulated frame time reaches 2.25 seconds.
		for(int i = 0; i < 4; i++){
			if(characters[i]){
				if(checkoutCountdowns[i] != -666){
					checkoutCountdowns[i] -= Time.deltaTime;
				}
				
				if(checkoutCountdowns[i] <= 0 && checkoutCountdowns[i] != -666){
					characters[i].mecanimAnimator.SetBool("CheckedOutRifle", false);
					characters[i].mecanimAnimator.SetBool("CheckedOutShotgun", false);
					characters[i].mecanimAnimator.SetBool("CheckedOutGear", false);
					checkoutCountdowns[i] = -666;
				}
			}
		}
	}

	/// <summary>
	/// Type 1 plays the rifle checkout for 2.25 seconds, types 2 and 3 play shotgun and gear for 3
	/// seconds; any other type changes nothing. index is a 0-based slot and must hold a model.
	/// </summary>
	public void Checkout(int checkoutType, int index){
		Debug.Log("!!! "+checkoutType+" "+index);
		if(checkoutType == 1){
			characters[index].mecanimAnimator.SetBool("CheckedOutRifle", true);
			checkoutCountdowns[index] = 2.25f;
		}else if(checkoutType == 2){
			characters[index].mecanimAnimator.SetBool("CheckedOutShotgun", true);
			checkoutCountdowns[index] = 3f;
		}else if(checkoutType == 3){
			characters[index].mecanimAnimator.SetBool("CheckedOutGear", true);
			checkoutCountdowns[index] = 3f;
		}
	}

	/// <summary>
	/// Takes a 1-based soldier number: GetSoldier(1) returns slot 0 and GetSoldier(4) returns slot
	/// 3.
	/// </summary>
	public PlayerCharacter GetSoldier(int index){
		return characters[index-1];
	}
	
	/// <summary>
	/// Replaces all four models. With creationMode false, squad is a save slot whose stored
	/// squadType chooses the prefab; with creationMode true, squad is used directly as the squad
	/// type.
	/// </summary>
	public void ChangeSquad(int squad, bool creationMode){
		hasChangedSquad = true;
		currSquad = squad;
		for(int i = 0; i < 4; i++){
			// Old models are destroyed first so repeated calls do not pile up copies.
			if(characters[i] != null) {
				Destroy(characters[i].gameObject);
			}
		}
		int squadType = squad;
		if(!creationMode){ // /Squad creation mode checks the squadType of the squad selected in the squad select screen. Regular mode checks the currently equipped squad, 
			// Reads the save entry keyed "Squad" plus the index, e.g. squad 2 reads "Squad2".
			MetroSaveDataSquad equippedSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + squad);
			squadType = equippedSquad.squadType;
		}
		MetroListDataSquad listSquad = (MetroListDataSquad)MetroData.Instance.Get("Squads", "Squad" + squadType);
		// Squad types 1 to 8 each map to one prefab. Copies spawn at (1000, 1000, 1000) and stay
		// there until lineup4Guys or positionGuyForNaming moves them.
		for(int i = 0; i < 4; i++){
			if(squadType == 1){
				characters[i] = Instantiate(prefabSeal, Vector3.one*1000f, Quaternion.identity) as PlayerCharacter;
			}else if(squadType == 2){
				characters[i] = Instantiate(prefabSf, Vector3.one*1000f, Quaternion.identity) as PlayerCharacter;
			}else if(squadType == 3){
				characters[i] = Instantiate(prefabRangers, Vector3.one*1000f, Quaternion.identity) as PlayerCharacter;
			}else if(squadType == 4){
				characters[i] = Instantiate(prefabJtf2, Vector3.one*1000f, Quaternion.identity) as PlayerCharacter;
			}else if(squadType == 5){
				characters[i] = Instantiate(prefabSAS, Vector3.one*1000f, Quaternion.identity) as PlayerCharacter;
			}else if(squadType == 6){
				characters[i] = Instantiate(prefabKSK, Vector3.one*1000f, Quaternion.identity) as PlayerCharacter;
			}else if(squadType == 7){
				characters[i] = Instantiate(prefabSpetsnaz, Vector3.one*1000f, Quaternion.identity) as PlayerCharacter;
			}else if(squadType == 8){
				characters[i] = Instantiate(prefabFrozenSynapse, Vector3.one*1000f, Quaternion.identity) as PlayerCharacter;
			}
			
			characters[i].transform.localScale = .28f*Vector3.one;
			// Marks the model so it does not load a gun itself; guns are attached later by
			// RefreshGuns or RefreshGun.
			characters[i].dontLoadGun = true;
			characters[i].mecanimAnimator.SetInteger("breachMan", -1);
			// Layer 0 is set here and overwritten with layer 10 at the end of ChangeSquad, after
			// guns and gear have been added.
			SetLayerRecursive(characters[i].gameObject, 0);
		}
		// Only saved squads carry squaddie data, so creation mode leaves the models with their
		// prefab gear and no gun.
		if(!creationMode && squad != -1){
			RefreshGuns(squad, false);
			RefreshGear(squad);
		}
		
		// Runs last so that the gun and gear objects created by RefreshGuns and RefreshGear, which
		// set layer 0, also end up on layer 10.
		for(int i = 0; i < 4; i++){
			characters[i].gameObject.SetLayerRecursively(10);
		}
	}

	public void setGear(int soldierIndex, string uniformToLoad, string vestToLoad, string helmetToLoad, string facegearToLoad){
		// Loads the given gear names with all three colour values passed as 0, then puts the whole
		// model back on layer 0.
		characters[soldierIndex].LoadGear(false, uniformToLoad, vestToLoad, helmetToLoad, facegearToLoad, 0, 0, 0);
		SetLayerRecursive(characters[soldierIndex].gameObject, 0);
	}

	public void parentGuysToTransform(Transform t){
		// Each model keeps its world placement rules relative to t from now on; lineup4Guys needs
		// this parent to be set, as it reads the parent's name.
		for(int i = 0; i < characters.Length; i++){
			characters[i].transform.parent = t;
		}
	}
	
	public void lineup4Guys(float yPos){
		UnityEngine.Debug.Log("lining up guys, parent: "+characters[0].transform.parent.name);
		// Places the four models left to right at fixed x offsets along one row at depth 1000 in
		// the parent's space; yPos sets the row height.
		characters[0].transform.localPosition = new Vector3(-637.1f, yPos, (1000));
		characters[1].transform.localPosition = new Vector3(-458.4f, yPos, (1000));
		characters[2].transform.localPosition = new Vector3(-282.4f, yPos, (1000));
		characters[3].transform.localPosition = new Vector3(-113.4f, yPos, (1000));
		for(int i = 0; i < 4; i++){
			characters[i].transform.localScale = new Vector3(75f, 75f, 75f);
			// Each model gets its own animation speed between 0.7 and 1.3, so the four do not move
			// in step.
			characters[i].mecanimAnimator.speed = Random.Range(.7f, 1.3f);
		}
	}
	
	public void positionGuyForNaming(int index){
		// Moves one model to a fixed spot and enlarges it to 90, against the 75 used by
		// lineup4Guys.
		characters[index].transform.localPosition = new Vector3(-185f, -207f, (1000));
		characters[index].transform.localScale = new Vector3(90f, 90f, 90f);
	}

	public void hideDudes(){
		for(int i = 0; i < 4; i++){
			// Empty or destroyed slots are skipped, so this can run before ChangeSquad.
			if(characters[i]){
				characters[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void showDudes(){
		for(int i = 0; i < 4; i++){
			showDude(i);
		}
	}

	public void showDude(int i){
		characters[i].gameObject.SetActive(true);
		// Showing a model also resets its breachMan animator value to -1, as ChangeSquad does on
		// spawn.
		characters[i].mecanimAnimator.SetInteger("breachMan", -1);
	}
	
	public void hideDude(int i){
		characters[i].gameObject.SetActive(false);
	}

	/// <summary>
	/// Depth-first walk that sets the layer on the object and every descendant.
	/// </summary>
	public void SetLayerRecursive(GameObject gO, int layer){
		gO.layer = layer;
		for(int i = 0; i < gO.transform.childCount; i++){
			SetLayerRecursive(gO.transform.GetChild(i).gameObject, layer);
		}
	}

	/// <summary>
	/// For each squaddie this reads save key "Sq" + squad + "Squaddie" + n, e.g. squad 2 slot 0
	/// reads "Sq2Squaddie1". It rebuilds both shoulder patches and, unless the right gun is already
	/// held, reloads the gun and updates the animator.
	/// </summary>
	public void RefreshGuns(int squad, bool updateAttachments){
		for(int i = 0; i < 4; i++){
			MetroSaveDataSquaddie squaddie = MetroData.Instance.GetSave("Sq"+squad+"Squaddie"+(i+1)) as MetroSaveDataSquaddie;
            
            ///patch system
            if (characters[i].myPatch != null) {
                // The old patch is destroyed before a new one is made, so a patch ID outside 0 to
                // 13 leaves the slot with no patch.
                Destroy(characters[i].myPatch);
            }
            if (squaddie.patchID == 0) {//"charity1"
                GameObject myP = Instantiate(Resources.Load("Prefab_CharityPatch_OperationWard57", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 1) {//"charity2"
                GameObject myP = Instantiate(Resources.Load("Prefab_CharityPatch_YellowRibbonFund", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 2) {//"class1"
                GameObject myP = Instantiate(Resources.Load("Prefab_ClassPatch_Breacher", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 3) {//"class2"
                GameObject myP = Instantiate(Resources.Load("Prefab_ClassPatch_DirectAction", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 4) {//"class3"
                GameObject myP = Instantiate(Resources.Load("Prefab_ClassPatch_FireteamLeader", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 5) {//"class4"
                GameObject myP = Instantiate(Resources.Load("Prefab_ClassPatch_Intelligence", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 6) {//"class5"
                GameObject myP = Instantiate(Resources.Load("Prefab_ClassPatch_Medic", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 7) {//"class6"
                GameObject myP = Instantiate(Resources.Load("Prefab_ClassPatch_WeaponsSargeant", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 8) {//"attribute1"
                GameObject myP = Instantiate(Resources.Load("Prefab_AttributePatch_Accuracy", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 9) {//"attribute2"
                GameObject myP = Instantiate(Resources.Load("Prefab_AttributePatch_Critical", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 10) {//"attribute3"
                GameObject myP = Instantiate(Resources.Load("Prefab_AttributePatch_Damage", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 11) {//"attribute4"
                GameObject myP = Instantiate(Resources.Load("Prefab_AttributePatch_Evasion", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 12) {//"attribute5"
                GameObject myP = Instantiate(Resources.Load("Prefab_AttributePatch_Health", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }else if (squaddie.patchID == 13) {//"attribute6"
                GameObject myP = Instantiate(Resources.Load("Prefab_AttributePatch_Speed", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = myP;
            }
            // The patch is placed under patchParent with a fixed local pose; when the base uniform
            // name contains "Tshirt" (case-sensitive), a second pose is used instead. The check
            // reads squaddie.uniform, not alternateUniform.
            if (characters[i].myPatch != null) {
                GameObject m = characters[i].myPatch;
                m.transform.parent = characters[i].patchParent;
                m.transform.localPosition = new Vector3(0.004507295f,-0.00268031f,0.01009823f);
                m.transform.localEulerAngles = new Vector3(0.006566447f,0.006566447f,0.07f);
                m.transform.localScale = Vector3.one;
                if(squaddie.uniform.Contains("Tshirt")) {
                    m.transform.localPosition = new Vector3(0.01994456f,0.01988539f,-0.03111141f);
                    m.transform.localEulerAngles = new Vector3(356.36f,11.0691f,9.048568f);
                }
            }
            
            if (characters[i].myPatch2 != null) {
                Destroy(characters[i].myPatch2);
            }
            if (squaddie.patchID2 == 0) {//"charity1"
                GameObject myP = Instantiate(Resources.Load("Prefab_CharityPatch_OperationWard57", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 1) {//"charity2"
                GameObject myP = Instantiate(Resources.Load("Prefab_CharityPatch_YellowRibbonFund", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 2) {//"class1"
                GameObject myP = Instantiate(Resources.Load("Prefab_ClassPatch_Breacher", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 3) {//"class2"
                GameObject myP = Instantiate(Resources.Load("Prefab_ClassPatch_DirectAction", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 4) {//"class3"
                GameObject myP = Instantiate(Resources.Load("Prefab_ClassPatch_FireteamLeader", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 5) {//"class4"
                GameObject myP = Instantiate(Resources.Load("Prefab_ClassPatch_Intelligence", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 6) {//"class5"
                GameObject myP = Instantiate(Resources.Load("Prefab_ClassPatch_Medic", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 7) {//"class6"
                GameObject myP = Instantiate(Resources.Load("Prefab_ClassPatch_WeaponsSargeant", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 8) {//"attribute1"
                GameObject myP = Instantiate(Resources.Load("Prefab_AttributePatch_Accuracy", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 9) {//"attribute2"
                GameObject myP = Instantiate(Resources.Load("Prefab_AttributePatch_Critical", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 10) {//"attribute3"
                GameObject myP = Instantiate(Resources.Load("Prefab_AttributePatch_Damage", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 11) {//"attribute4"
                GameObject myP = Instantiate(Resources.Load("Prefab_AttributePatch_Evasion", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 12) {//"attribute5"
                GameObject myP = Instantiate(Resources.Load("Prefab_AttributePatch_Health", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }else if (squaddie.patchID2 == 13) {//"attribute6"
                GameObject myP = Instantiate(Resources.Load("Prefab_AttributePatch_Speed", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = myP;
            }
            // Same placement for the second patch under patchParent2, with its own pose. Here the
            // match is on "hirt", so any base uniform name containing that text takes the
            // alternate pose. The scale of (1, -1, -1) mirrors the patch on its y and z axes.
            if (characters[i].myPatch2 != null) {
                GameObject m = characters[i].myPatch2;
                m.transform.parent = characters[i].patchParent2;
                m.transform.localPosition = new Vector3(-0.03312334f,-0.038451f,-0.002735049f);
                m.transform.localEulerAngles = new Vector3(359.4489f,5f,321f);
                if(squaddie.uniform.Contains("hirt")) {
                    m.transform.localPosition = new Vector3(-0.00488f,0.0003487f,0.0224f);
                    m.transform.localEulerAngles = new Vector3(358.58f,357.3257f,332.0331f);
                }
                m.transform.localScale = new Vector3(1,-1,-1);
            }
			// Patches are rebuilt before this check, so they refresh even when the gun is skipped.
			if(characters[i].myGun && characters[i].myGun.gunIndex == squaddie.gunId && !updateAttachments){
				continue; //if we've already got the right gun, don't load it, since everything might be destroyed.
			}
			if(characters[i].myGun){
				Destroy(characters[i].myGun.gameObject);
			}
			// The old gun is destroyed before the new one is loaded, so each model holds one gun
			// at a time.
			characters[i].LoadGunFromMetroDatabase(squaddie.gunId, true);
			if(characters[i].myGun.LeftHandGrip){
                // The left hand's IK target follows the gun's LeftHandGrip when it has one, else
                // the gun's root. Its local pose is zeroed so the hand sits exactly on that point.
                characters[i].ikLimb.target.parent = characters[i].myGun.LeftHandGrip;
            }else{
                characters[i].ikLimb.target.parent = characters[i].myGun.transform;
            }
            characters[i].ikLimb.target.localPosition = Vector3.zero;
            characters[i].ikLimb.target.localEulerAngles = Vector3.zero;
			SetLayerRecursive(characters[i].myGun.gameObject, 0);
			// foregripping is true only when the gun has a grip attachment.
			characters[i].mecanimAnimator.SetBool("foregripping", characters[i].myGun.gripAttachment != null);
			if(characters[i].myGun.myType == Gun.gunType.shotgun){
				characters[i].mecanimAnimator.SetFloat("HoldingShotgun", 1f);
			}else{
				characters[i].mecanimAnimator.SetFloat("HoldingShotgun", 0f);
			}
			// The P90-style hold is chosen by exact match on the gun object's name, for these two
			// names only.
			if(characters[i].myGun.name == "Prefab_PDW" || characters[i].myGun.name == "Prefab_CTAR-21"){
				characters[i].mecanimAnimator.SetFloat("HoldingP90", 1f);
			}else{
				characters[i].mecanimAnimator.SetFloat("HoldingP90", 0f);
			}
			// Puts the model and the newly loaded gun on layer 10, the same layer ChangeSquad
			// finishes with.
			characters[i].gameObject.SetLayerRecursively(10);
		}
	}
	
	/// <summary>
	/// Loads a gun by name into slot i for preview, without touching the save data. Like
	/// RefreshGuns, it reattaches the IK target and sets foregripping, but it leaves HoldingShotgun
	/// and HoldingP90 unchanged.
	/// </summary>
	public void RefreshGun(int i, string previewGun){
		characters[i].LoadGun(previewGun);
		if(characters[i].myGun.LeftHandGrip){
            characters[i].ikLimb.target.parent = characters[i].myGun.LeftHandGrip;
        }else{
            characters[i].ikLimb.target.parent = characters[i].myGun.transform;
        }
        characters[i].ikLimb.target.localPosition = Vector3.zero;
        characters[i].ikLimb.target.localEulerAngles = Vector3.zero;
		SetLayerRecursive(characters[i].myGun.gameObject, 0);
		characters[i].mecanimAnimator.SetBool("foregripping", characters[i].myGun.gripAttachment != null);
	}

	/// <summary>
	/// Reads the same per-squaddie save keys as RefreshGuns and applies portrait, gear and skin
	/// colour to each of the four models.
	/// </summary>
	public void RefreshGear(int squad){
		for(int i = 0; i < 4; i++){
            MetroSaveDataSquaddie squaddie = MetroData.Instance.GetSave("Sq"+squad+"Squaddie"+(i+1)) as MetroSaveDataSquaddie;
            int squaddiePortrait = squaddie.portrait;
            characters[i].setPortraitNum(squaddiePortrait);
            string helmet = squaddie.helmet;
            // Each alternate helmet, facegear or uniform replaces the base one unless it equals
            // string.Empty. The vest has no alternate, and all three colours always come from the
            // base fields.
            if(squaddie.alternateHelmet != string.Empty){
                helmet = squaddie.alternateHelmet;
            }
            string facegear = squaddie.facegear;
            if(squaddie.alternateFacegear != string.Empty){
                facegear = squaddie.alternateFacegear;
            }
            string uniform = squaddie.uniform;
            if(squaddie.alternateUniform != string.Empty){
                uniform = squaddie.alternateUniform;
            }

            characters[i].LoadGear(false, uniform, squaddie.vest, helmet, facegear, squaddie.uniformColor, squaddie.vestColor, squaddie.helmetColor);
			SetLayerRecursive(characters[i].gameObject, 0);
			// Must follow LoadGear, because SetSkinColor reads myUniform of the gear just loaded.
			SetSkinColor(i, squaddiePortrait);
		}
	}

    public void SetSkinColor(int model, int portrait){
		Material skin;
		// Example: portrait 8 takes blackGuyMaterialArms and SetSkin(false); portrait 3 takes
		// whiteGuyMaterialArms and SetSkin(true). SetSkin is called only when the uniform has
		// armsOverride.
		if(portrait == 2 || portrait == 7 || portrait == 8 || portrait == 9 || portrait == 10){ //black portraits
			skin = characters[model].blackGuyMaterialArms;
			if(characters[model].myUniform.armsOverride){ 
				characters[model].myUniform.SetSkin(false);
			}
		}else{
			skin = characters[model].whiteGuyMaterialArms;
			if(characters[model].myUniform.armsOverride){
				characters[model].myUniform.SetSkin(true);
			}
		}
		
		// Renderer.materials returns a copy, so every entry of the copy is set to the chosen skin
		// and the array is assigned back for the change to take effect.
		Material[] m = characters[model].armRenderer.materials;
		for(int mats = 0; mats < m.Length; mats++){
			m[mats] = skin;
		}
		characters[model].armRenderer.materials = new Material[m.Length];
		characters[model].armRenderer.materials = m;
		
		// Face texture and renderer refresh use the same portrait number that chose the arm
		// material.
		characters[model].SetFaceTexture(portrait);
		characters[model].setMyRenderers();
	}
}
