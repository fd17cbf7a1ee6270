/*
 * Stores player progress as PizzaPrefs string entries, using one MonoBehaviour base type and three
 * subclasses. The base type loads on Awake. By default it writes every non-null public instance
 * field, found by reflection, as a pipe-separated record, then reads it back and calls Refresh on
 * its registered IRefreshable listeners. The mission subclass packs its per-mission ratings, times
 * and damage into the public saveData string so the base reflection pass stores it, and it
 * rebuilds its lists after the base load. The squad and soldier subclasses replace both methods
 * with MiniJSON hashtables under keys built from their index fields and never call the base
 * versions, so their Load does not refresh listeners.
 */
using System;
using UnityEngine;
/// <summary>
/// Base for saved objects. Subclasses override Save and Load, and refreshList holds the views that
/// want Refresh after a load.
/// </summary>
public class MetroSaveDataItem : MonoBehaviour
{

    /// <summary>
    /// Listeners added through AddRefreshLink. Null entries are skipped when refreshing. Duplicates
    /// are kept, so an object added twice is refreshed twice, and Remove drops only one copy.
    /// </summary>
    protected System.Collections.Generic.List<IRefreshable> refreshList = new System.Collections.Generic.List<IRefreshable>();


    void Awake()
    {
        // Load is virtual, so the subclass override runs here; any field that override keys on
        // must already hold its value when Awake runs.
        Load();
    }

    void OnDestroy()
    {
    }

    public virtual void Save()
    {
        Type t = GetType();
        // GetType returns the runtime type, so public instance fields declared in subclasses are
        // saved too.
        System.Reflection.FieldInfo[] myInfo = t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
        string saveString = string.Empty;
        for (int i = 0; i < myInfo.Length; i++)
        {
            object myField = myInfo[i].GetValue(this);
            // Null fields, such as an unset string, are left out entirely, so on load they keep
            // their current value instead of being cleared.
            if (myField != null)
            {
                // Each record is three tokens, name|code|value|. A string value that itself
                // contains '|' would shift every later token on load.
                saveString += myInfo[i].Name + "|";
                if (myInfo[i].FieldType == typeof(float))
                    saveString += "f|";
                else if (myInfo[i].FieldType == typeof(int))
                    saveString += "i|";
                else if (myInfo[i].FieldType == typeof(string))
                    saveString += "s|";
                else if (myInfo[i].FieldType == typeof(bool))
                    saveString += "b|";
                else if (myInfo[i].FieldType == typeof(long))
                    saveString += "l|";
                else
                {
                    // An unsupported type gets an empty code, so the record becomes name||value|,
                    // and Load skips it because no type branch matches.
                    Debug.Log("Invalid save field type!");
                    saveString += "|";
                }

                // ToString uses the current culture, as do the Parse calls in Load. A bool is
                // written as True or False, which bool.Parse accepts.
                saveString += myField.ToString() + "|";
            }
        }

        // The key uses the Unity object name, so two saved objects with the same name share and
        // overwrite one entry.
        PizzaPrefs.SetString("save_" + name, saveString);

    }
    public virtual void Load()
    {
        Type t = GetType();
        // With no stored entry, the empty string splits into one element and the bounds check
        // below stops at once, so only RefreshLinks runs.
        string loadString = PizzaPrefs.GetString("save_" + name, string.Empty);


        string[] splitData = loadString.Split('|');
        for (int i = 0; i < splitData.Length; i += 3)
        {
            // The trailing '|' leaves one empty element, so n records split into 3n+1 pieces. For
            // example, 7 pieces give records at 0 and 3, and i = 6 stops here.
            if (i + 3 > splitData.Length)
                break;
            // Fields that no longer exist under the saved name return null and are skipped.
            System.Reflection.FieldInfo saveField = t.GetField(splitData[i]);
            if (saveField != null)
            {
                // A value is applied only when the stored code agrees with the field's current
                // type; otherwise the field keeps its value. A value that fails to parse throws
                // and aborts the rest of the load.
                if (splitData[i + 1] == "f" && saveField.FieldType == typeof(float))
                    saveField.SetValue(this, float.Parse(splitData[i + 2]));
                else if (splitData[i + 1] == "i" && saveField.FieldType == typeof(int))
                    saveField.SetValue(this, int.Parse(splitData[i + 2]));
                else if (splitData[i + 1] == "s" && saveField.FieldType == typeof(string))
                    saveField.SetValue(this, splitData[i + 2]);
                else if (splitData[i + 1] == "b" && saveField.FieldType == typeof(bool))
                    saveField.SetValue(this, bool.Parse(splitData[i + 2]));
                else if (splitData[i + 1] == "l" && saveField.FieldType == typeof(long))
                    saveField.SetValue(this, long.Parse(splitData[i + 2]));
            }

        }

        // Listeners are notified only after all fields are set, so they see the loaded values.
        RefreshLinks();
    }
    public void AddRefreshLink(IRefreshable aRefreshObject)
    {
        refreshList.Add(aRefreshObject);
    }

    public void RemoveRefreshLink(IRefreshable aRefreshObject)
    {
        refreshList.Remove(aRefreshObject);
    }

    public void RefreshLinks()
    {
        // Iteration is by index, so a listener that removes itself during Refresh shifts the list
        // and the listener after it is not refreshed on this pass.
        for (int r = 0; r < refreshList.Count; r++)
        {
            if (refreshList[r] != null)
                refreshList[r].Refresh();
        }
    }

}

/// <summary>
/// Tracks per-mission results in five difficulty slots, held in parallel lists indexed by the
/// position GetMission returns.
/// </summary>
public class MetroSaveDataMissions : MetroSaveDataItem
{
    /// <summary>
    /// saveData is the serialized form of the private lists. Because it is a public string, the
    /// base reflection pass stores and restores it.
    /// </summary>
    public string saveData;
    public string activeMissionCategory;
    public string activeMissionName;
    public int activeMissionDifficulty;

    /// <summary>
    /// Set by Load, so GetTotalStars can load on demand when Load has not yet run on this instance.
    /// </summary>
    private bool hasLoaded = false;
    /// <summary>
    /// missionIDs, ratings, times and damage always grow and clear together. Entry i of each
    /// belongs to missionIDs[i], and each array has five slots.
    /// </summary>
    private System.Collections.Generic.List<string> missionIDs = new System.Collections.Generic.List<string>();
    private System.Collections.Generic.List<int[]> ratings = new System.Collections.Generic.List<int[]>();
    private System.Collections.Generic.List<float[]> times = new System.Collections.Generic.List<float[]>();
    private System.Collections.Generic.List<float[]> damage = new System.Collections.Generic.List<float[]>();

    public void SetRating(string missionCategory, string missionName, int aDifficulty, int aRating, float aTime, float aDamageTaken)
    {
        // When a mission whose category contains FrozenSynapse gets any positive rating, the
        // currently selected squad is reported to the achievement system before the result is
        // recorded.
        if ((aRating > 0) && (missionCategory.Contains("FrozenSynapse")))
        {
            int currentSquad = PlayerValues.CurrentlySelectedSquadIndex;
            AchievementManager.clearFrozenSynapseLevel(currentSquad);
        }
        // Creates the mission's entry if it is not yet known. aDifficulty must be 0 to 4, or the
        // array index throws.
        int mission = GetMission(missionCategory, missionName);

        if (aRating > ratings[mission][aDifficulty])
            ratings[mission][aDifficulty] = aRating;
        // A rating also raises every easier difficulty, and their unset times (0 or less) become
        // -1. For example, rating 3 at difficulty 2 turns ratings [1,0,0,0,0] into [3,3,3,0,0].
        for (int i = 0; i < aDifficulty; i++)
        {
            if (aRating > ratings[mission][i])
                ratings[mission][i] = aRating;
            if (times[mission][i] <= 0)
                times[mission][i] = -1;
        }
        // Read before the time is overwritten, because the damage check below needs to know
        // whether this slot had any earlier result.
        bool firstRecord = times[mission][aDifficulty] <= 0;
        // The best time is the lowest one. A stored value of 0 or less counts as no result, so the
        // first recorded time always wins.
        if (aTime < times[mission][aDifficulty] || times[mission][aDifficulty] <= 0)
            times[mission][aDifficulty] = aTime;
        if (aDamageTaken < damage[mission][aDifficulty] || firstRecord)
            damage[mission][aDifficulty] = aDamageTaken;

        // Any difficulty above 0 qualifies, as long as the run earned a rating and took exactly
        // zero damage.
        if ( (aDifficulty > 0) && (aRating > 0) && (aDamageTaken == 0.0f))
        {
            AchievementManager.completedMissionOnMediumNoDamage();
        }
    }

    public int GetRating(string missionCategory, string missionName, int aDifficulty)
    {
        int mission = GetMission(missionCategory, missionName);
        // The three getters all go through GetMission, so querying an unknown mission adds an
        // empty entry that the next Save writes out.
        return ratings[mission][aDifficulty];
    }

    public float GetTime(string missionCategory, string missionName, int aDifficulty)
    {
        int mission = GetMission(missionCategory, missionName);
        return times[mission][aDifficulty];
    }

    public float GetDamageTaken(string missionCategory, string missionName, int aDifficulty)
    {
        int mission = GetMission(missionCategory, missionName);
        return damage[mission][aDifficulty];
    }

    public int GetTotalStars()
    {
        int total = 0;
        // Loads first if Load has not yet run on this instance.
        if (!hasLoaded )
            Load();
        if (ratings.Count == 0)
            return 0;
        for (int i = 0; i < ratings.Count; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                // Sums five slots per mission, with values above 4 counted as 0. For example,
                // [3,2,0,0,9] adds 3+2+0+0+0 = 5.
                int currStars = ratings[i][j];

                // fail-safe in case the field had a garbage number for some reason
                if (currStars > 4)
                    currStars = 0;


                if (currStars <= 0 && j < 3)
                {
                    // mission has been beaten and there's no star there..i.e. has star regressed?
                    string missionInfo = missionIDs[i];
                    string[] pieces = missionInfo.Split('/');
                    string p1 = pieces[0];
                    string p2 = pieces[1];

                }

                total += currStars;
            }
        }
        // The total is passed to the achievement system on every call.
        AchievementManager.getStars(total);
        return total;
    }

    private int GetMission(string missionCategory, string missionName)
    {
        // Missions are keyed by category/name, so the same name under two categories is tracked
        // separately.
        string mission = missionCategory + "/" + missionName;
        for (int i = 0; i < missionIDs.Count; i++)
        {
            if (mission == missionIDs[i])
                return i;
        }
        // A new mission starts with every rating, time and damage slot at 0.
        missionIDs.Add(mission);
        ratings.Add(new int[5]);
        times.Add(new float[5]);
        damage.Add(new float[5]);
        return missionIDs.Count - 1;
    }

    public MetroListDataMission currentMission()
    {
        // Looks up the mission named by the active fields. The `as` cast yields null if the entry
        // is of another type.
        MetroListDataMission myMission = MetroData.Instance.Get(activeMissionCategory, activeMissionName) as MetroListDataMission;
        return myMission;
    }


    /// <summary>
    /// Called from Save. It rebuilds saveData as the id followed by five rating, time and damage
    /// triples: 16 backtick-separated tokens per mission plus a trailing backtick. The "0.0" format
    /// rounds times and damage to one decimal, so Load reads back rounded values.
    /// </summary>
    void Refresh()
    {
        saveData = string.Empty;
        for (int i = 0; i < missionIDs.Count; i++)
        {
            saveData += missionIDs[i] + "`" + ratings[i][0] + "`" + times[i][0].ToString("0.0") + "`" + damage[i][0].ToString("0.0") + "`"
                + ratings[i][1] + "`" + times[i][1].ToString("0.0") + "`" + damage[i][1].ToString("0.0") + "`"
                + ratings[i][2] + "`" + times[i][2].ToString("0.0") + "`" + damage[i][2].ToString("0.0") + "`"
                + ratings[i][3] + "`" + times[i][3].ToString("0.0") + "`" + damage[i][3].ToString("0.0") + "`"
                + ratings[i][4] + "`" + times[i][4].ToString("0.0") + "`" + damage[i][4].ToString("0.0") + "`";
        }
    }

    public override void Load()
    {
        // Must run first, because the base pass restores saveData and the active-mission fields
        // from prefs. RefreshLinks therefore runs inside it, before the lists below are rebuilt.
        base.Load();

        hasLoaded = true;

        // Clearing makes a repeated Load replace the in-memory records rather than append to them.
        missionIDs.Clear();
        ratings.Clear();
        times.Clear();
        damage.Clear();
        string[] jsonData = saveData != null ? saveData.Split('`') : null;
        if (saveData != null && saveData != string.Empty && jsonData.Length > 1)
        {
            // With the trailing backtick, n missions split into 16n+1 tokens, so this test admits
            // exactly n iterations. For example, 33 tokens give i = 0 and i = 16.
            for (int i = 0; i + 16 < jsonData.Length; i += 16)
            {
                missionIDs.Add(jsonData[i]);

                int[] currRating = new int[5];
                float[] currTime = new float[5];
                float[] currDamage = new float[5];
                
                for (int c = 0; c < 5; c++)
                {
                    // Slot c sits at offsets 1+3c, 2+3c and 3+3c after the id, so difficulty 2
                    // reads tokens i+7, i+8 and i+9. A non-numeric token throws and leaves the
                    // lists partly filled.
                    currRating[c] = int.Parse(jsonData[i + 1 + c * 3]);
                    currTime[c] = float.Parse(jsonData[i + 2 + c * 3]);
                    currDamage[c] = float.Parse(jsonData[i + 3 + c * 3]);
                }
                ratings.Add(currRating);
                times.Add(currTime);
                damage.Add(currDamage);

            }
        }

    }

    public override void Save()
    {
        // Refresh must run first so saveData matches the current lists before the base reflection
        // pass writes it.
        Refresh();
        base.Save();
    }
}


/// <summary>
/// Stores one squad's name, ownership count, created flag and type as JSON under Squad plus
/// SquadIndex. When representsActiveSquad is set, it instead mirrors the selected-squad index in
/// PlayerValues.
/// </summary>
public class MetroSaveDataSquad : MetroSaveDataItem
{
    public int SquadIndex = 1;

    public string teamName;
    public int owned;
    public bool isCreated;
	public int squadType = 1;
	public bool representsActiveSquad = false;

    public override void Load()
    {
        // In active-squad mode only the index is taken from PlayerValues, and no other field is
        // loaded.
        if (representsActiveSquad)
        {
            SquadIndex = PlayerValues.CurrentlySelectedSquadIndex;
        }

		else if (PizzaPrefs.HasKey("Squad" + SquadIndex))
        {
            string jsonData = PizzaPrefs.GetString("Squad" + SquadIndex, string.Empty);
            // A decode that does not yield a Hashtable leaves every field unchanged. SquadName,
            // Owned and Created must be present, because a missing key gives null and calling
            // ToString on it throws.
            var myString = MiniJSON.jsonDecode(jsonData) as System.Collections.Hashtable;
            if (myString != null)
            {
                teamName = myString["SquadName"].ToString();
                owned = int.Parse(myString["Owned"].ToString());
                int created = int.Parse(myString["Created"].ToString());
                if (created == 1)
                    isCreated = true;
                else
                    isCreated = false;

                // SquadType is optional; without it, the current value stays.
                if (myString["SquadType"] != null)
                    squadType = int.Parse(myString["SquadType"].ToString());
            }

        }
        else
        {
            // With no stored squad, the name becomes a placeholder and the squad is marked not
            // created, while owned and squadType keep their values.
            teamName = "nonexistent";
            isCreated = false;
        }
    }

    public override void Save()
    {
		if (representsActiveSquad)
		{
            // In active-squad mode, saving means selecting this index; nothing is written under a
            // squad key.
            PlayerValues.CurrentlySelectedSquadIndex = SquadIndex;
			return;
		}
		
        System.Collections.Hashtable myHash = new System.Collections.Hashtable();
        myHash.Add("SquadName", teamName);
        myHash.Add("Owned", owned);
		myHash.Add("SquadType", squadType);
        // Stored as 1 or 0 to match the integer comparison in Load.
        if (isCreated)
            myHash.Add("Created", 1);
        else
            myHash.Add("Created", 0);

        PizzaPrefs.SetString("Squad" + SquadIndex, MiniJsonExtensions.toJson(myHash));
    }
}

/// <summary>
/// Holds one soldier's identity, stats, equipment and lifetime totals, stored as JSON under Squad
/// plus squadID plus Soldier plus soldierID.
/// </summary>
public class MetroSaveDataSquaddie : MetroSaveDataItem
{
    public int squadID;
    public int soldierID;

    /// <summary>
    /// Hides the Unity object name inside this class. Load sets it to first and last name joined by
    /// a space, and Save does not write it.
    /// </summary>
    public string name;
	public string firstName;
    public string lastName;
    public int portrait;
	public int patchID = -1;
	public int patchID2 = -1; // a soldier can have two patches

    public int specID;
    public int level;
    public int experience;
    public int skillPoints;

    public string gun;
    public int gunId;
    public string uniform;
    public string alternateUniform = string.Empty;
    public string vest;
    public string helmet;
    public string alternateHelmet = string.Empty;
    public string facegear = string.Empty; 
    public string alternateFacegear = string.Empty;


    public int accuracy;
    public int reaction;
    public int health;
    public int speed;
    public int evasion;
    public int special;

    public bool hasSecondSlot;
    public bool isDead;

    public string loadout = string.Empty;
    public string invSlot0;
    public string invSlot1;
    
    public int uniformColor;
    public int vestColor;
    public int helmetColor;

    public int lifetimeKills;
    public int lifetimeAssists;
    public int lifetimeSpecialActions;
    public int lifetimeDamageTaken;

    public Loadout GetLoadout()
    {
        // Built from the stored loadout string plus both inventory slots. SetLoadout updates only
        // the loadout string, not the slots.
        return new Loadout(loadout, invSlot0, invSlot1);
    }
    public void SetLoadout(Loadout aLoadout)
    {
        loadout = aLoadout.Save();
    }

    public override void Load()
    {
        // Both ids must be positive and set before Load runs. Otherwise, or when the key is
        // absent, every field keeps its current value.
        if (squadID > 0 && soldierID > 0)
        {
            if (PizzaPrefs.HasKey("Squad" + squadID + "Soldier" + soldierID))
            {
                string jsonData = PizzaPrefs.GetString("Squad" + squadID + "Soldier" + soldierID, string.Empty);
                var myString = MiniJSON.jsonDecode(jsonData) as System.Collections.Hashtable;
                if (myString != null)
                {
					// These keys are required. A missing one gives null from the Hashtable indexer
					// and ToString throws, leaving the earlier fields already assigned.
					firstName = myString["FirstName"].ToString();
                    lastName = myString["LastName"].ToString();
                    name = firstName + " " + lastName;
                    experience = int.Parse(myString["Experience"].ToString());
                    level = int.Parse(myString["Level"].ToString());
                    skillPoints = int.Parse(myString["SkillPoints"].ToString());
                    portrait = int.Parse(myString["Mugshot"].ToString());

					// patchID is reset to -1 before its optional read, but patchID2 is not, so
					// without a PatchID2 key it keeps whatever value it already had.
					patchID = -1;
					if (myString["PatchID"] != null)
						patchID = int.Parse(myString["PatchID"].ToString());
					if (myString["PatchID2"] != null)
						patchID2 = int.Parse(myString["PatchID2"].ToString());
					
                    specID = int.Parse(myString["Spec"].ToString());
                    health = int.Parse(myString["HealthLv"].ToString());
                    speed = int.Parse(myString["SpeedLv"].ToString());
                    accuracy = int.Parse(myString["AccuracyLv"].ToString());
                    evasion = int.Parse(myString["EvasionLv"].ToString());
                    reaction = int.Parse(myString["ReactionLv"].ToString());
                    special = int.Parse(myString["SpecialLv"].ToString());
                    lifetimeKills = int.Parse(myString["LifetimeKills"].ToString());
                    lifetimeAssists = int.Parse(myString["LifetimeAssists"].ToString());
                    lifetimeDamageTaken = int.Parse(myString["LifetimeDamageTaken"].ToString());
                    lifetimeSpecialActions = int.Parse(myString["LifetimeSpecialActions"].ToString());
                    // Without this key, hasSecondSlot keeps its current value.
                    if (myString.Contains("HasSecondSlot"))
                    {
                        int has2nd = int.Parse(myString["HasSecondSlot"].ToString());
                        hasSecondSlot = has2nd == 1;
                    }

                    isDead = false;
                    if (myString["isDead"] != null)
                        if (int.Parse(myString["isDead"].ToString()) == 1)
                            isDead = true;




                    // An absent Gun key falls back to a fixed default gun name, while GunID is
                    // still required.
                    if (myString["Gun"] != null)
                        gun = myString["Gun"].ToString();
                    else
                        gun = "gunSOPMOD1";
                    gunId = int.Parse(myString["GunID"].ToString());
                    
                    invSlot0 = myString["InvSlot0"].ToString();
                    invSlot1 = myString["InvSlot1"].ToString();
                    loadout = myString.ContainsKey("Loadout") ? myString["Loadout"].ToString() : string.Empty;

                    uniform = myString["Uniform"].ToString();
                    vest = myString["Vest"].ToString();
                    helmet = myString["Helmet"].ToString();
                    // Optional cosmetic keys leave the field at its current value, initially
                    // empty, when absent.
                    if (myString.ContainsKey("Facegear"))
                    {
                        facegear = myString["Facegear"].ToString();
                    }
                    if (myString.ContainsKey("AlternateHelmet"))
                    {
                        alternateHelmet = myString["AlternateHelmet"].ToString();
                    }
                    if (myString.ContainsKey("AlternateFacegear"))
                    {
                        alternateFacegear = myString["AlternateFacegear"].ToString();
                    }
                    if (myString.ContainsKey("AlternateUniform"))
                    {
                        alternateUniform = myString["AlternateUniform"].ToString();
                    }
                    // Missing colour keys become -1, unlike the cosmetic strings above, which keep
                    // their value.
                    uniformColor = myString.ContainsKey("UniformColor") ? int.Parse(myString["UniformColor"].ToString()) : -1;
                    vestColor = myString.ContainsKey("VestColor") ? int.Parse(myString["VestColor"].ToString()) : -1;
                    helmetColor = myString.ContainsKey("HelmetColor") ? int.Parse(myString["HelmetColor"].ToString()) : -1;
                    
                }
            }
        }
    }

    public override void Save()
    {
        // Save writes every key, the optional ones included, so a record saved here reads back
        // fully. Booleans are written as 1 or 0.
        System.Collections.Hashtable myHash = new System.Collections.Hashtable();
		
		myHash.Add("FirstName", firstName);
        myHash.Add("LastName", lastName);
        myHash.Add("Spec", specID);
        myHash.Add("SkillPoints", skillPoints);
        myHash.Add("Experience", experience);
        myHash.Add("Level", level);
        myHash.Add("Mugshot", portrait);
        myHash.Add("PatchID", patchID);
        myHash.Add("PatchID2", patchID2);
        myHash.Add("HealthLv", health);
        myHash.Add("SpeedLv", speed);
        myHash.Add("AccuracyLv", accuracy);
        myHash.Add("SpecialLv", special);
        myHash.Add("EvasionLv", evasion);
        myHash.Add("ReactionLv", reaction);
        myHash.Add("LifetimeKills", lifetimeKills);
        myHash.Add("LifetimeAssists", lifetimeAssists);
        myHash.Add("LifetimeDamageTaken", lifetimeDamageTaken);
        myHash.Add("LifetimeSpecialActions", lifetimeSpecialActions);

        if (hasSecondSlot)
            myHash.Add("HasSecondSlot", 1);
        else
            myHash.Add("HasSecondSlot", 0);

        if (isDead)
            myHash.Add("isDead", 1);
        else
            myHash.Add("isDead", 0);

        myHash.Add("Gun", gun);
        myHash.Add("GunID", gunId);

        myHash.Add("InvSlot0", invSlot0);
        myHash.Add("InvSlot1", invSlot1);
        myHash.Add("Loadout", loadout);

        myHash.Add("Uniform", uniform);
        myHash.Add("AlternateUniform", alternateUniform);
        myHash.Add("Vest", vest);
        myHash.Add("Helmet", helmet);
        myHash.Add("AlternateHelmet", alternateHelmet);
        myHash.Add("Facegear", facegear);
        myHash.Add("AlternateFacegear", alternateFacegear);
        myHash.Add("UniformColor", uniformColor);
        myHash.Add("VestColor", vestColor);
        myHash.Add("HelmetColor", helmetColor);

        // Uses the same key format as Load. squadID and soldierID are not themselves stored inside
        // the record.
        PizzaPrefs.SetString("Squad" + squadID + "Soldier" + soldierID, MiniJsonExtensions.toJson(myHash));

    }

    public void SaveToMemorial()
    {
        // The squad save must be registered under Squad plus squadID. The cast throws if it is
        // another type, and reading teamName throws if the lookup returns null.
        MetroSaveDataSquad mySquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + squadID);

        System.Collections.Hashtable myHash = new System.Collections.Hashtable();
        myHash.Add("SquadID", squadID);
        myHash.Add("SquadName", mySquad.teamName);
        myHash.Add("FirstName", firstName);
        myHash.Add("LastName", lastName);
        myHash.Add("Spec", specID);
        myHash.Add("Level", level);
        myHash.Add("Mugshot", portrait);
        myHash.Add("HealthLv", health);
        myHash.Add("SpeedLv", speed);
        myHash.Add("AccuracyLv", accuracy);
        myHash.Add("SpecialLv", special);
        myHash.Add("EvasionLv", evasion);
        myHash.Add("ReactionLv", reaction);
        myHash.Add("LifetimeKills", lifetimeKills);
        myHash.Add("LifetimeAssists", lifetimeAssists);
        myHash.Add("LifetimeDamageTaken", lifetimeDamageTaken);
        myHash.Add("LifetimeSpecialActions", lifetimeSpecialActions);

        // Memorial entries are numbered by a running counter: with numDeadGuys at 2, the record
        // goes to DeadSoldier2 and the counter becomes 3. The soldier's own entry is not removed
        // here.
        int numDeaths = PizzaPrefs.GetInt("numDeadGuys", 0);
        PizzaPrefs.SetString("DeadSoldier" + numDeaths, MiniJsonExtensions.toJson(myHash));
        numDeaths += 1;
        PizzaPrefs.SetInt("numDeadGuys", numDeaths);
    }

	// This method is just a convenient wrapper so we can figure out which soldier previews to tell to change their model,
	// since they register refresh callbacks against this script.
    public System.Collections.Generic.List<MetroSoldierPreview> mySoldierPreviews()
    {
        System.Collections.Generic.List<MetroSoldierPreview> returnList = new System.Collections.Generic.List<MetroSoldierPreview>();
        System.Collections.Generic.IEnumerator<IRefreshable> e = refreshList.GetEnumerator();
        while (e.MoveNext())
        {
			   // Collects only the listeners that are soldier previews, in registration order.
			   MetroSoldierPreview prev = e.Current as MetroSoldierPreview;
			    if (prev != null)
			        returnList.Add(prev);
			}
		return returnList;
			
    }

    /// <summary>
    /// Returns the first registered soldier preview, or null when none is linked.
    /// </summary>
    public MetroSoldierPreview aSoldierPreview()
    {
        System.Collections.Generic.IEnumerator<IRefreshable> e = refreshList.GetEnumerator();
        while (e.MoveNext())
        {
            MetroSoldierPreview prev = e.Current as MetroSoldierPreview;
            if (prev != null)
                return prev;
        }
        return null;
    }
	
	public bool hasPatch(int idNum)
	{
		// True if either patch slot holds idNum. With both slots at -1, only -1 matches.
		return patchID == idNum || patchID2 == idNum;	
	}
	
	public CharacterInfo.EnumeratedSpec myOverridenClass()
	{
		// Patches 2 to 7 each replace the natural spec, and patchID is checked before patchID2.
		// For example, patchID 1 and patchID2 6 give Medic; values outside 2 to 7 fall through to
		// specID.
		switch (patchID)
		{
			case 2: return CharacterInfo.EnumeratedSpec.Breacher;
			case 3: return CharacterInfo.EnumeratedSpec.DirectAction;
			case 4: return CharacterInfo.EnumeratedSpec.FireteamLeader;
			case 5: return CharacterInfo.EnumeratedSpec.Intelligence;
			case 6: return CharacterInfo.EnumeratedSpec.Medic;
            case 7: return CharacterInfo.EnumeratedSpec.WeaponsSergeant;
			default: break;
		}
		
		switch (patchID2)
		{
			case 2: return CharacterInfo.EnumeratedSpec.Breacher;
			case 3: return CharacterInfo.EnumeratedSpec.DirectAction;
			case 4: return CharacterInfo.EnumeratedSpec.FireteamLeader;
			case 5: return CharacterInfo.EnumeratedSpec.Intelligence;
			case 6: return CharacterInfo.EnumeratedSpec.Medic;
            case 7: return CharacterInfo.EnumeratedSpec.WeaponsSergeant;
			default: break;
		}
		
		return (CharacterInfo.EnumeratedSpec)specID;
	}
	
	public string mySpecializationString() {
		// The override enum's name is the localization key, and the abbreviation variant below
		// appends _abbrev to the same key.
		return LocStrings.strings[this.myOverridenClass().ToString()];
	}
	
	public string mySpecializationStringAbbrev() {
		return LocStrings.strings[this.myOverridenClass().ToString() + "_abbrev"];
	}
	
	public CharacterInfo.EnumeratedSpec myNaturalClass()
	{
		// Ignores both patches, unlike myOverridenClass.
		return (CharacterInfo.EnumeratedSpec)specID;
	}
	
	public string firstInitialLastName()
	{
		// Takes the first character of firstName, so firstName must be non-empty. For example, Jo
		// and Park give "J. Park".
		string first = firstName.Substring(0,1) + ". " + lastName;
		return first;
	}

}
