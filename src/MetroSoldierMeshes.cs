/*
 * Builds and dresses a four-soldier preview squad from character prefabs, driven by per-squaddie
 * save data. ChangeSquad is the entry point: it destroys the current four characters, instantiates
 * new ones from the prefab picked by the squad number, and (outside creation mode) calls
 * RefreshGuns and RefreshGear. RefreshGuns attaches up to two shoulder patches and the saved gun
 * to each soldier. RefreshGear loads clothing and, outside creation mode, the portrait and skin.
 * Every method indexes the shared characters array, so ChangeSquad must have filled it before the
 * others run. The static Instance is set in Awake.
 */
using UnityEngine;

public class MetroSoldierMeshes : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the latest awakened component; the public setter lets other code replace it.
    /// </summary>
    static MetroSoldierMeshes instance;
    public PlayerCharacter prefabSeal;
    public PlayerCharacter prefabRangers;
    public PlayerCharacter prefabSf;
    public PlayerCharacter prefabJtf2;
	public PlayerCharacter prefabSAS;
	public PlayerCharacter prefabKSK;
	public PlayerCharacter prefabSpetsnaz;
	public PlayerCharacter prefabFrozenSynapse;
    /// <summary>
    /// Holds the four live soldiers, indexed 0 to 3 by every method here except GetSoldier. Awake
    /// replaces any inspector value with a new empty array of length 4.
    /// </summary>
    public PlayerCharacter[] characters;

    /// <summary>
    /// Starts at -1 so the first ChangeSquad call always rebuilds; afterwards it holds the last
    /// squad built.
    /// </summary>
    private int currSquad = -1;
    public static MetroSoldierMeshes Instance {
        get { return instance; }
        set { instance = value; }
    }

    private void Awake() {
        instance = this; characters = new PlayerCharacter[4];
    }

    /// <summary>
    /// Takes a 1-based index, so GetSoldier(1) returns characters[0] and GetSoldier(4) returns
    /// characters[3]. Values of 0 or 5 and above throw IndexOutOfRangeException.
    /// </summary>
    public PlayerCharacter GetSoldier(int index) {
        return characters[index-1];
    }

    public void ChangeSquad(int squad, bool creationMode)
    {
        // Repeating the current squad returns at once, even if creationMode differs from the
        // previous call, so no guns or gear are reloaded.
        if (squad == currSquad) { return; }
        currSquad = squad;

        // Destroys the previous four soldiers before the array slots are overwritten, so old
        // instances do not stay in the scene.
        for (int i = 0; i < 4; i++)
        {
            if (characters[i] != null) { Destroy(characters[i].gameObject); }
        }

        for (int i = 0; i < 4; i++)
        {

			// Squads 1, 2, 3, 4, 6, 7 and 8 each map to one prefab. Any other value, including 5,
			// 0 or negatives, falls through to prefabSAS.
			if (squad == 1){
            	// Each soldier is placed at Vector3.one times i times 4567, which spreads the four
            	// apart. For i = 3 that is (13701, 13701, 13701); soldier 0 sits at the origin.
            	characters[i] = Instantiate(prefabSeal, Vector3.one * i * 4567, Quaternion.identity) as PlayerCharacter;
			} else if (squad == 2){
            	characters[i] = Instantiate(prefabSf, Vector3.one * i * 4567, Quaternion.identity) as PlayerCharacter;
			} else if (squad == 3){
            	characters[i] = Instantiate(prefabRangers, Vector3.one * i * 4567, Quaternion.identity) as PlayerCharacter;
			} else if (squad == 4){
            	characters[i] = Instantiate(prefabJtf2, Vector3.one * i * 4567, Quaternion.identity) as PlayerCharacter;
			} else if (squad == 6){
				characters[i] = Instantiate(prefabKSK, Vector3.one * i * 4567, Quaternion.identity) as PlayerCharacter;
			} else if (squad == 7){
				characters[i] = Instantiate(prefabSpetsnaz, Vector3.one * i * 4567, Quaternion.identity) as PlayerCharacter;
			} else if (squad == 8){
				characters[i] = Instantiate(prefabFrozenSynapse, Vector3.one * i * 4567, Quaternion.identity) as PlayerCharacter;
			} else {
				characters[i] = Instantiate(prefabSAS, Vector3.one * i * 4567, Quaternion.identity) as PlayerCharacter;
			}



            characters[i].dontLoadGun = true;               //don't choose a random gun for the soldiers we are about to make bro!
            // Sets the "breachMan" animator integer to -1 on every new soldier.
            characters[i].mecanimAnimator.SetInteger("breachMan", -1);
            // Moves the whole new hierarchy onto layer 0, Unity's Default layer.
            SetLayerRecursive(characters[i].gameObject, 0);
		}

        // In creation mode no save data is read here, so the soldiers keep their prefab guns and
        // gear until other code refreshes them.
        if (!creationMode) {
            RefreshGuns(squad,false);
            RefreshGear(squad);
        }

    }

    /// <summary>
    /// Depth-first recursion that sets the layer on the object and on every descendant. It is
    /// called again after guns or gear are loaded because those add new child objects.
    /// </summary>
    void SetLayerRecursive(GameObject gO, int layer) {
        gO.layer = layer;
        for (int i = 0; i < gO.transform.childCount; i++) {
            SetLayerRecursive(gO.transform.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// Rebuilds both patches for each of the four soldiers, then reloads the gun. If
    /// updateAttachments is false, a soldier whose gun already matches the save keeps it.
    /// ChangeSquad must have filled characters first, because each slot is dereferenced.
    /// </summary>
    public void RefreshGuns(int squad, bool updateAttachments) {
        for (int i = 0; i < 4; i++) {
                    // The save key is built from the squad and the 1-based squaddie number: squad
                    // 2 and i = 0 give "Sq2Squaddie1". The result is cast with "as", so a missing
                    // or different save yields null.
                    MetroSaveDataSquaddie save = MetroData.Instance.GetSave(("Sq" + squad + "Squaddie" + (i + 1))) as MetroSaveDataSquaddie;

            // The old patch object is destroyed before a new one is loaded, so patches are
            // recreated on every call even when the gun is kept.
            if (characters[i].myPatch != null) {
                Destroy(characters[i].myPatch);
            }
            // Ids 0 to 13 each load one patch prefab from Resources; any other id loads no new
            // patch.
            if (save.patchID == 0) {
                GameObject patch = Instantiate(Resources.Load("Prefab_CharityPatch_OperationWard57", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 1) {
                GameObject patch = Instantiate(Resources.Load("Prefab_CharityPatch_YellowRibbonFund", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 2) {
                GameObject patch = Instantiate(Resources.Load("Prefab_ClassPatch_Breacher", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 3) {
                GameObject patch = Instantiate(Resources.Load("Prefab_ClassPatch_DirectAction", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 4) {
                GameObject patch = Instantiate(Resources.Load("Prefab_ClassPatch_FireteamLeader", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 5) {
                GameObject patch = Instantiate(Resources.Load("Prefab_ClassPatch_Intelligence", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 6) {
                GameObject patch = Instantiate(Resources.Load("Prefab_ClassPatch_Medic", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 7) {
                GameObject patch = Instantiate(Resources.Load("Prefab_ClassPatch_WeaponsSargeant", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 8) {
                GameObject patch = Instantiate(Resources.Load("Prefab_AttributePatch_Accuracy", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 9) {
                GameObject patch = Instantiate(Resources.Load("Prefab_AttributePatch_Critical", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 10) {
                GameObject patch = Instantiate(Resources.Load("Prefab_AttributePatch_Damage", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 11) {
                GameObject patch = Instantiate(Resources.Load("Prefab_AttributePatch_Evasion", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 12) {
                GameObject patch = Instantiate(Resources.Load("Prefab_AttributePatch_Health", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            else if (save.patchID == 13) {
                GameObject patch = Instantiate(Resources.Load("Prefab_AttributePatch_Speed", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch = patch;
            }
            if (characters[i].myPatch != null)
            {
                GameObject go = characters[i].myPatch;
                // The patch is parented under patchParent and given fixed local offsets, rotation
                // and unit scale relative to that anchor.
                go.transform.parent = characters[i].patchParent;
                go.transform.localPosition = new Vector3(.004507295f, -.00268031f, .01009823f);
                go.transform.localEulerAngles = new Vector3(.006566447f, .006566447f, .07f);
                go.transform.localScale = Vector3.one;
                // A uniform name containing "Tshirt" moves the first patch to a second fixed
                // position and rotation.
                if (save.uniform.Contains("Tshirt")) {
                    go.transform.localPosition = new Vector3(.01994456f, .01988539f, -.03111141f);
                    go.transform.localEulerAngles = new Vector3(356.36f, 11.0691f, 9.048568f);
                }
            }








            // The second patch repeats the same id-to-prefab table, driven by patchID2 and
            // attached under patchParent2.
            if (characters[i].myPatch2 != null) {
                Destroy(characters[i].myPatch2);
            }
            if (save.patchID2 == 0) {
                GameObject patch = Instantiate(Resources.Load("Prefab_CharityPatch_OperationWard57", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 1) {
                GameObject patch = Instantiate(Resources.Load("Prefab_CharityPatch_YellowRibbonFund", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 2) {
                GameObject patch = Instantiate(Resources.Load("Prefab_ClassPatch_Breacher", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 3) {
                GameObject patch = Instantiate(Resources.Load("Prefab_ClassPatch_DirectAction", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 4) {
                GameObject patch = Instantiate(Resources.Load("Prefab_ClassPatch_FireteamLeader", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 5) {
                GameObject patch = Instantiate(Resources.Load("Prefab_ClassPatch_Intelligence", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 6) {
                GameObject patch = Instantiate(Resources.Load("Prefab_ClassPatch_Medic", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 7) {
                GameObject patch = Instantiate(Resources.Load("Prefab_ClassPatch_WeaponsSargeant", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 8) {
                GameObject patch = Instantiate(Resources.Load("Prefab_AttributePatch_Accuracy", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 9) {
                GameObject patch = Instantiate(Resources.Load("Prefab_AttributePatch_Critical", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 10) {
                GameObject patch = Instantiate(Resources.Load("Prefab_AttributePatch_Damage", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 11) {
                GameObject patch = Instantiate(Resources.Load("Prefab_AttributePatch_Evasion", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 12) {
                GameObject patch = Instantiate(Resources.Load("Prefab_AttributePatch_Health", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            else if (save.patchID2 == 13) {
                GameObject patch = Instantiate(Resources.Load("Prefab_AttributePatch_Speed", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                characters[i].myPatch2 = patch;
            }
            if (characters[i].myPatch2 != null) {
                GameObject go = characters[i].myPatch2;
                go.transform.parent = characters[i].patchParent2;
                go.transform.localPosition = new Vector3(-.03312334f, -.038451f, -.002735049f);
                go.transform.localEulerAngles = new Vector3(359.4489f, 5, 321f);
                // This placement switch tests for "hirt" rather than "Tshirt", so any uniform name
                // containing that substring selects the alternate position.
                if (save.uniform.Contains("hirt")) {
                    go.transform.localPosition = new Vector3(-.00488f, .0003487f, .0224f);
                    go.transform.localEulerAngles = new Vector3(358.58f, 357.3257f, 332.0331f);
                }
                // A scale of (1, -1, -1) flips the second patch on its Y and Z axes relative to
                // patchParent2.
                go.transform.localScale = new Vector3(1, -1, -1);
            }

            // Keeps the current gun when its gunIndex already equals the saved gunId and
            // attachments are not being updated. continue then skips the IK and animator setup
            // below, which that gun already has.
            if (characters[i].myGun && characters[i].myGun.gunIndex == save.gunId && !updateAttachments) { continue; }
            if (characters[i].myGun) { Destroy(characters[i].myGun.gameObject); }
            characters[i].LoadGunFromMetroDatabase(save.gunId, true);
            // The left-hand IK target is parented to the gun's LeftHandGrip when it has one, or
            // else to the gun root, then zeroed so the hand sits exactly on that point.
            if (characters[i].myGun.LeftHandGrip) { characters[i].ikLimb.target.parent = characters[i].myGun.LeftHandGrip; }
            else { characters[i].ikLimb.target.parent = characters[i].myGun.transform; }
            characters[i].ikLimb.target.localPosition = Vector3.zero;
            characters[i].ikLimb.target.localEulerAngles = Vector3.zero;
            SetLayerRecursive(characters[i].myGun.gameObject, 0);
            // "foregripping" is true only when the gun has a grip attachment.
            characters[i].mecanimAnimator.SetBool("foregripping", characters[i].myGun.gripAttachment != null);

			// "HoldingShotgun" is 1 for shotgun-type guns and 0 for any other type.
			if (characters[i].myGun.myType == Gun.gunType.shotgun){
				characters[i].mecanimAnimator.SetFloat("HoldingShotgun", 1);
			} else {
				characters[i].mecanimAnimator.SetFloat("HoldingShotgun", 0);
			}			


            // "HoldingP90" is 1 only when the gun object's name exactly equals one of these two
            // strings; any other name gives 0.
            if (characters[i].myGun.name == "Prefab_PDW" || characters[i].myGun.name == "Prefab_CTAR-21")
            {
                characters[i].mecanimAnimator.SetFloat("HoldingP90", 1);
            }
            else
            {
                characters[i].mecanimAnimator.SetFloat("HoldingP90", 0f);
            }

        }
    }

    /// <summary>
    /// Loads a preview gun by name into soldier i, which is 0-based here, unlike GetSoldier. The
    /// old gun is not destroyed here, and only "foregripping" is updated; "HoldingShotgun" and
    /// "HoldingP90" keep their previous values.
    /// </summary>
    public void RefreshGun(int i, string previewGun) {

        characters[i].LoadGun(previewGun);
        if (characters[i].myGun.LeftHandGrip) { characters[i].ikLimb.target.parent = characters[i].myGun.LeftHandGrip; }
        else { characters[i].ikLimb.target.parent = characters[i].myGun.transform; }
        characters[i].ikLimb.target.localPosition = Vector3.zero;
        characters[i].ikLimb.target.localEulerAngles = Vector3.zero;
        SetLayerRecursive(characters[i].myGun.gameObject, 0);
        characters[i].mecanimAnimator.SetBool("foregripping", characters[i].myGun.gripAttachment != null);
    }

    /// <summary>
    /// Loads helmet, face gear, uniform and vest for all four soldiers. With isCreation true, the
    /// squad's default outfit is used instead of each squaddie's saved items, and portrait and skin
    /// are left unchanged. The save is still read in both modes, and its colours are used in both.
    /// </summary>
    public void RefreshGear(int squad, bool isCreation = false) {
        for (int i = 0; i < 4; i++) {
            MetroSaveDataSquaddie save = MetroData.Instance.GetSave(("Sq" + squad + "Squaddie" + (i + 1))) as MetroSaveDataSquaddie;
            string helmet = save.helmet;
            string faceGear = save.facegear;
            string uniform = save.uniform;
            string vest = save.vest;
            // In creation mode face gear is forced to the empty string, so none is loaded; the
            // three other items come from the squad list entry "Squad" plus the squad number.
            if (isCreation) {
                // Squaddie to use is the default for the current squad we selected.
                MetroListDataSquad tempDataSquad = (MetroListDataSquad)MetroData.Instance.Get("Squads", "Squad" + squad);
                helmet = tempDataSquad.defaultHelmet;
                faceGear = "";
                uniform = tempDataSquad.defaultUniform;
                vest = tempDataSquad.defaultVest;
            } else {
                // Squaddie to edit is as stored in the save.  If there is an alternate defined, use that instead
                if (save.alternateHelmet != "") { helmet = save.alternateHelmet; }
                // An empty string means no alternate, so the saved item stays; the vest has no
                // alternate and always comes from the save.
                if (save.alternateFacegear != "") { faceGear = save.alternateFacegear; }
                if (save.alternateUniform != "") { uniform = save.alternateUniform; }
            }

            characters[i].LoadGear(false, uniform, vest, helmet, faceGear, 
                                   save.uniformColor, save.vestColor, save.helmetColor);
            // Gear loading adds new child objects, so the layer is set again over the whole
            // soldier.
            SetLayerRecursive(characters[i].gameObject, 0);   

                if (!isCreation) {
                int portrait = save.portrait;
                // The portrait is stored on the soldier's info and then drives skin and face
                // through SetSkinColor.
                characters[i].myInfo.portrait = portrait;
                SetSkinColor(i, portrait); 
            }
        }
    }

    /// <summary>
    /// model is the 0-based index into characters. The portrait picks one arms material, tells a
    /// uniform that has armsOverride which skin variant to use, applies the portrait's face
    /// texture, and finally runs the squad-8 extra setup on soldiers flagged isFrozenSynapse.
    /// </summary>
    public void SetSkinColor(int model, int portrait) {
        Material armsMat = null;
        // Squaddies 2, 7, 8, 9 and 10 use black skin.
        if (portrait == 2 || portrait == 7 || portrait == 8 || portrait == 9 || portrait == 10) {
            // For example, portrait 7 takes this branch: blackGuyMaterialArms on the arms and
            // SetSkin(false) on an overriding uniform; portrait 3 takes the else branch with
            // SetSkin(true).
            armsMat = characters[model].blackGuyMaterialArms;
            if (characters[model].myUniform.armsOverride) {
                characters[model].myUniform.SetSkin(false);
            }
        }
        else {
            armsMat = characters[model].whiteGuyMaterialArms;
            if (characters[model].myUniform.armsOverride) {
                characters[model].myUniform.SetSkin(true);
            }
        }
        // Renderer.materials returns a copy of the array, so each slot is filled with the chosen
        // material and the array is then assigned back; the slot count stays the same.
        Material[] armsArray = characters[model].armRenderer.materials;
        for (int i = 0; i < armsArray.Length; i++) { armsArray[i] = armsMat; }
        characters[model].armRenderer.materials = new Material[armsArray.Length];
        characters[model].armRenderer.materials = armsArray;
        characters[model].SetFaceTexture(portrait);
        if (characters[model].isFrozenSynapse) {
            characters[model].makeFrozenSynapseGoodGuy();
        }
    }
}
