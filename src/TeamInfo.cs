/*
 * Holds one squad: its name, flags, type and ordered member list, stored in PizzaPrefs as JSON
 * under "Squad" plus the squad index. The int constructor reads the keys that saveTeam writes.
 * generateNewTeam builds a four-member team and registers it and its characters in the shared
 * PlayerValues lists, and generateTutorialTeam reuses it with fixed specializations. The swap
 * helpers treat list positions 0 to 3 as active slots and later positions as reserves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeamInfo 
{

	public string teamName;
	public bool isCreated;
		
	/// <summary>
	/// Order matters: the swap helpers move positions 0 to 3 out and positions 4 and up in.
	/// </summary>
	public List<CharacterInfo> teamMembers = new List<CharacterInfo>();

    public int owned = 0; //1 if the player has unlocked this squad (outside of the default squad).  Not used for the default squad.
    public int squadIndex; // squad Index (0..9 ) 
    /* SquadType
     * 1 = Paper Dudes (The default squad.  Not for sale.)
     * 2 = Navy
     * 3 = Cyborg
     */
    public int squadType = 1;

    /// <summary>
    /// Reads what saveTeam wrote. SquadName, Owned and Created must be present, since calling
    /// ToString on a missing entry throws; SquadType may be absent, which keeps the default of 1. A
    /// missing key gives the name "nonexistent".
    /// </summary>
    public TeamInfo(int squadID)
    {
        squadIndex = squadID;

        if(PizzaPrefs.HasKey("Squad"+squadID))
        {
            string saveString = PizzaPrefs.GetString("Squad" + squadID, string.Empty);

            Hashtable squadHashTable = MiniJSON.jsonDecode(saveString) as Hashtable;

            if (squadHashTable != null)
            {
                teamName = squadHashTable["SquadName"].ToString();
                owned = int.Parse(squadHashTable["Owned"].ToString());
                int created = int.Parse(squadHashTable["Created"].ToString());
                if (created == 1)
                {
                    isCreated = true;
                }
                else
                {
                    isCreated = false;
                }

                if (squadHashTable["SquadType"] != null)
                {
                    squadType = int.Parse(squadHashTable["SquadType"].ToString());
                }
            }
        }
        else
        {
            teamName = "nonexistent";
            isCreated = false;
        }
    }

    /// <summary>
    /// squadIndex stays 0 and the other fields keep their defaults until set.
    /// </summary>
    public TeamInfo(string tName)
    {
        teamName = tName;
    }

    public static string[] phoneticAlphabet = { "Alpha", "Bravo", "Charlie", "Delta", "Echo", "Foxtrot" };

    public void addTeamMember(CharacterInfo person)
    {
        teamMembers.Add(person);
    }

    public static TeamInfo generateNewTeam()
    {
        string newTeamName = "Team";

        if (!NameGenerator.namesLoaded)
        {
            NameGenerator.LoadNames();
        }

        // Takes the first "<word> Team" that PlayerValues reports as free; if all six are taken
        // the name stays "Team".
        foreach (string phoneticName in phoneticAlphabet)
        {
            string checkName = phoneticName + " Team";

            if (PlayerValues.isTeamNameAvailable(checkName))
            {
                newTeamName = checkName;
                break;
            }
        }

        // The team is appended before its members are made, so the loop below and the return both
        // reach it as the last entry of PlayerValues.teams.
        PlayerValues.teams.Add(new TeamInfo(newTeamName));

		//Generate new characters
		List<string> names = new List<string>();
		
		for(int i = 0; i < 4; ++i)
		{
            CharacterInfo generatedInfo = new CharacterInfo(NameGenerator.GetFirstName(), nonRandomLastName(names));
			names.Add(generatedInfo.lastName);
	
			// Random.Range with int arguments excludes the upper bound, giving specializations 0
			// to 5.
			generatedInfo.enumeratedSpec = (CharacterInfo.EnumeratedSpec) UnityEngine.Random.Range(0, 6); //EnumeratedSpec Length
			// The display name is looked up by the enum's name, so LocStrings must already be
			// initialized.
			generatedInfo.specialization = LocStrings.strings[generatedInfo.enumeratedSpec.ToString()];
			generatedInfo.setSpecialization(generatedInfo.enumeratedSpec); 
			PlayerValues.characters.Add(generatedInfo);
			PlayerValues.teams[PlayerValues.teams.Count - 1].addTeamMember(generatedInfo);
		}

		return PlayerValues.teams[PlayerValues.teams.Count - 1];
	}

    public static TeamInfo generateTutorialTeam()
    {
        // Names and registration come from generateNewTeam; only the random specializations are
        // overwritten.
        TeamInfo team = generateNewTeam();

        team.teamMembers[0].enumeratedSpec = CharacterInfo.EnumeratedSpec.Breacher;
        team.teamMembers[1].enumeratedSpec = CharacterInfo.EnumeratedSpec.WeaponsSergeant;
        team.teamMembers[2].enumeratedSpec = CharacterInfo.EnumeratedSpec.FireteamLeader;
        team.teamMembers[3].enumeratedSpec = CharacterInfo.EnumeratedSpec.DirectAction;

        for(int i = 0; i < 4; i++)
        {
            team.teamMembers[i].specialization = LocStrings.strings[team.teamMembers[i].enumeratedSpec.ToString()];
            team.teamMembers[i].setSpecialization(team.teamMembers[i].enumeratedSpec);
            team.teamMembers[i].level = 1;
            // Portraits 0 to 3 when MainMenu_Controller.currDebugMans is true, otherwise 4 to 7.
            team.teamMembers[i].portrait = i + ((MainMenu_Controller.currDebugMans) ? 0 : 4);
        }

        return team;
    }

    // Picks a last name of at most ten letters whose initial differs from the names already chosen
    private static string nonRandomLastName(List<string> names)
    {
        string newName = string.Empty;

        // Draws until a name passes both checks; with names holding "Smith", a drawn "Sanders" is
        // rejected and "Baker" is returned.
        while (true)
        {
            newName = NameGenerator.GetLastName();
            if (newName.Length > 10)
            {
                continue;
            }

            bool hasDoppleganger = false;

            foreach (string s in names)
            {
                if (s[0] == newName[0])
                {
                    hasDoppleganger = true;
                    break;
                }
            }

            if (!hasDoppleganger)
            {
                break;
            }
        }

        return newName;

    }

    /// <summary>
    /// isCreated is stored as 1 or 0; the member list is not part of this record.
    /// </summary>
    public void saveTeam()
    {
        Hashtable newSquad = new Hashtable();

        newSquad.Add("SquadIndex", squadIndex);
        newSquad.Add("SquadName", teamName);
        newSquad.Add("Owned", owned);
        if (isCreated)
        {
            newSquad.Add("Created", 1);
        }
        else
        {
            newSquad.Add("Created", 0);
        }
        newSquad.Add("SquadType", squadType);

        PizzaPrefs.SetString("Squad" + squadIndex, MiniJsonExtensions.toJson(newSquad));
    }

    /* Reordering Logic for use on Recruitment Screen
     * 
     */

    public void swapMembers(int index1, int index2)
    {
        CharacterInfo cache = teamMembers[index1];
        teamMembers[index1] = teamMembers[index2];
        teamMembers[index2] = cache;
    }

    /// <summary>
    /// Because of the else-if, passing the same character twice leaves index2 at -1 and nothing is
    /// swapped; a character not in the list also leaves the team unchanged.
    /// </summary>
    public void swapMembers(CharacterInfo guy1, CharacterInfo guy2)
    {
        int index1 = -1;
        int index2 = -1;

        for (int i = 0; i < teamMembers.Count; i++)
        {
            if (teamMembers[i] == guy1)
            {
                index1 = i;
            }
            else if (teamMembers[i] == guy2)
            {
                index2 = i;
            }
        }

        if (index1 != -1 && index2 != -1)
        {
            swapMembers(index1, index2);
        }
    }

    /// <summary>
    /// The loop returns on its first pass, so this gives the member at position 4, or null with
    /// four or fewer members.
    /// </summary>
    public CharacterInfo guyToSwapIn()
    {
        for (int i = 4; i < teamMembers.Count; i++)
        {
            return teamMembers[i];
        }

        return null;
    }

    public int guyIndexToSwapIn()
    {
        for (int i = 4; i < teamMembers.Count; i++)
        {
            return i;
        }

        return -1;
    }

    /// <summary>
    /// Always positions 0 to 3, whatever the team size.
    /// </summary>
    public List<int> indicesToSwapOut()
    {
        List<int> toSwapOut = new List<int>();

        for (int i = 0; i < 4; i++)
        {
            toSwapOut.Add(i);
        }

        return toSwapOut;
    }

    /// <summary>
    /// With fewer than four members, reading a missing position throws.
    /// </summary>
    public List<CharacterInfo> guysToSwapOut()
    {
        List<CharacterInfo> toSwapOut = new List<CharacterInfo>();

        List<int> indicesSwapOut = indicesToSwapOut();

        foreach(int index in indicesSwapOut)
        {
            toSwapOut.Add(teamMembers[index]);
        }

        return toSwapOut;
    }

    public List<int> indicesCanSwapIn()
    {
        List<int> toSwapIn = new List<int>();

        for (int i = 4; i < teamMembers.Count; i++)
        {
            toSwapIn.Add(i);
        }

        return toSwapIn;
    }

    public List<CharacterInfo> guysCanSwapIn()
    {
        List<CharacterInfo> toSwapIn = new List<CharacterInfo>();

        List<int> indicesSwapIn = indicesCanSwapIn();

        foreach (int index in indicesSwapIn)
        {
            toSwapIn.Add(teamMembers[index]);
        }

        return toSwapIn;
    }

    //Wraps indices to swap out and indices to swap in into one call.
    //Returns false if no swapping was done.
    //False might happen if the team is short too many guys to send the mission.
    public bool swapInReplacements(out List<int> indicesOut, out List<int> indicesIn)
    {
        indicesOut = new List<int>();
        indicesIn = new List<int>();

        List<int> indicesToSwapOut = this.indicesToSwapOut();
        if (indicesToSwapOut.Count == 0)
        {
            return false; // nobody to swap out!!! (this usually indicates an error)
        }

        List<int> indicesCanSwapIn = this.indicesCanSwapIn();
        if (indicesCanSwapIn.Count == 0)
        {
            return false;
        }

        // Swaps the smaller of the two counts, pairing them in order. With six members, out is
        // [0,1] and in is [4,5]: members at 4 and 5 take slots 0 and 1.
        int numSwaps = indicesCanSwapIn.Count;

        if (indicesToSwapOut.Count < indicesCanSwapIn.Count)
        {
            numSwaps = indicesToSwapOut.Count;
        }

        for (int i = 0; i < numSwaps; i++)
        {
            swapMembers(indicesToSwapOut[i], indicesCanSwapIn[i]);
            indicesOut.Add(indicesToSwapOut[i]);
            indicesIn.Add(indicesCanSwapIn[i]);
        }

        return true;
    }

}
