/*
 * Drives one soldier's page in squad creation: the player types a first and last name, browses
 * classes with their perks, and steps on to the next soldier. Name entry opens a touch-screen
 * keyboard. Update cleans its text every frame and mirrors it into the name labels until the
 * keyboard closes, then saves the name to MetroSquadCreationData. Page sliding in MetroUISlider
 * stays off while a keyboard is open. Class, portrait and name state lives in the static
 * MetroSquadCreationData, and this component redraws from it. nextGuy hands control to the next
 * panel's manager, which MetroUISlider holds, or to the confirmation or home screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MetroSquadCreationManager : MonoBehaviour
{
	public GameObject classDetail;
	public GameObject classMain;
	
	public TextMesh classDetailName;
	
	public TextMesh perk1Name;
	public TextMesh perk1Desc;
	public TextMesh perk2Name;
	public TextMesh perk2Desc;
	public TextMesh attributeName;
	public TextMesh attributeDesc;
	public TextMesh fullNameText;
	
	public TextMesh classDisplayText;
	public UISprite perk1Sprite;
	public UISprite perk2Sprite;
	
    public MetroSquadCreationPortrait[] portraits;
    public MetroSoldierPreview[] previewMeshes;
	
	public TextMesh firstNameText;
	public TextMesh lastNameText;
    public string firstName;
    public string lastName;
    
    #region PC Keyboard
    /// <summary>
    /// Characters a typed name may keep: the ASCII letters plus apostrophe and hyphen. Update
    /// removes any other character from keyboard text.
    /// </summary>
    public static string alphabetAndAccents = "QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm\'-";
    public static string alphabetAndAccentsAndNumbers = " 0123456789QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm\'/-";
    
    /// <summary>
    /// At most one of these is non-null at a time. The start methods open a keyboard only when both
    /// are null, and Update clears the reference once input ends.
    /// </summary>
    private TouchScreenKeyboard firstNameKeyboard;
    private TouchScreenKeyboard lastNameKeyboard;
    
    bool firstNamePcKeyboard = false;
    bool lastNamePcKeyboard = false;
    #endregion

    #region keyboard delete
    bool waitingToDelete = false;
    float timeDeleteDown = 0;
    #endregion

    float finishedTime = -666;
    float timeToTriggerDelete = 0.15f;

    public TextMesh selectSoldierText;
    public TextMesh setClassText;

    void Awake()
    {
        // Initializes LocStrings before this component does any strings[...] lookup.
        LocStrings.Init();
    }

    void Update()
    {
        // The first-name keyboard is checked first, and the last-name branch runs only when no
        // first-name keyboard is open. The cleaning order is: remove spaces, capitalize the first
        // character, cut to 12 characters, then drop disallowed characters. For example, " jo3n"
        // becomes "jo3n", then "Jo3n", then "Jon".
        if (firstNameKeyboard != null)
        {
            if (firstNameKeyboard.text.Contains(" "))
            {
                firstNameKeyboard.text = firstNameKeyboard.text.Replace(" ", string.Empty);
            }

            // Capitalizing happens before filtering, so "1abc" becomes "abc" on this frame and
            // "Abc" on the next. This works because the cleaned text is written back to the
            // keyboard and processed again every frame.
            if (firstNameKeyboard.text.Length > 0 && Char.IsLower(firstNameKeyboard.text[0]))
            {
                firstNameKeyboard.text = Char.ToUpper(firstNameKeyboard.text[0]) + firstNameKeyboard.text.Substring(1);
            }

            // The cut happens before disallowed characters are removed, so the result can be
            // shorter than 12. For example, "Abcdefghijk12x" is cut to "Abcdefghijk1" and then
            // filtered to "Abcdefghijk".
            if (firstNameKeyboard.text.Length > 12)
            {
                firstNameKeyboard.text = firstNameKeyboard.text.Substring(0, 12);
            }

            for (int i = 0; i < firstNameKeyboard.text.Length; i++)
            {
                if (!alphabetAndAccents.Contains(firstNameKeyboard.text.Substring(i, 1)))
                {
                    firstNameKeyboard.text = firstNameKeyboard.text.Remove(i, 1);
                    // Remove shifts the later characters left, so setting i to -1 makes the loop
                    // increment restart the scan at index 0 on the new string.
                    i = -1;
                }
            }
            
            // Mirrors the live text into the labels every frame. This also updates the firstName
            // field, which is the value saved when the keyboard closes.
            setFirstNameText(firstNameKeyboard.text);
            
            // Done, cancelled and dismissed are handled the same way: the typed text is kept,
            // except that an empty result falls back to the name already stored.
            if(firstNameKeyboard.done || firstNameKeyboard.wasCanceled || !firstNameKeyboard.active)
            {
                if (firstNameKeyboard.text == string.Empty)
                {
                    setFirstNameText(MetroSquadCreationData.getCurrentFirstName());
                }
                
                // Clearing the reference stops the per-frame processing and lets either start
                // method open a new keyboard.
                firstNameKeyboard = null;
                
                MetroSquadCreationData.setCurrentFirstName(firstName);
                MetroUISlider.Instance.enableSliding = true;
            }
        }
        else if (lastNameKeyboard != null)
        {
            // Same cleaning and close handling as the first-name branch, applied to the last name
            // and lastNameKeyboard.
            if (lastNameKeyboard.text.Contains(" "))
            {
                lastNameKeyboard.text = lastNameKeyboard.text.Replace(" ", string.Empty);
            }

            if (lastNameKeyboard.text.Length > 0 && Char.IsLower(lastNameKeyboard.text[0]))
            {
                lastNameKeyboard.text = Char.ToUpper(lastNameKeyboard.text[0]) + lastNameKeyboard.text.Substring(1);
            }

            if (lastNameKeyboard.text.Length > 12)
            {
                lastNameKeyboard.text = lastNameKeyboard.text.Substring(0, 12);
            }

            for (int i = 0; i < lastNameKeyboard.text.Length; i++)
            {
                if (!alphabetAndAccents.Contains(lastNameKeyboard.text.Substring(i, 1)))
                {
                    lastNameKeyboard.text = lastNameKeyboard.text.Remove(i, 1);
                    i = -1;
                }
            }

            setLastNameText(lastNameKeyboard.text);
            
            if(lastNameKeyboard.done || lastNameKeyboard.wasCanceled || !lastNameKeyboard.active)
            {
                if (lastNameKeyboard.text == string.Empty)
                {
                    setLastNameText(MetroSquadCreationData.getCurrentLastName());
                }
                
                lastNameKeyboard = null;
                
                MetroSquadCreationData.setCurrentLastName(lastName);
                MetroUISlider.Instance.enableSliding = true;
            }
        }
        else
        {
            // With no keyboard open, sliding is re-enabled on every frame.
            MetroUISlider.Instance.enableSliding = true;
        }
    }
    
    /// <summary>
    /// Commits a name typed through the PC keyboard path for whichever name flag is set. It strips
    /// "|" characters and the black color tags added by the setters to recover the raw name. It
    /// falls back to the stored name if nothing remains, then saves the name, clears the flag,
    /// records Time.time in finishedTime and re-enables sliding.
    /// </summary>
    public void FinishKeyboardInput()
    {
        waitingToDelete = false;

        if (firstNamePcKeyboard)
        {
            firstNameText.text = firstNameText.text.Replace("|", string.Empty);
            // For example, "<color=black>Jon|</color>" loses the "|" on the line above and then
            // both tags here, leaving "Jon".
            string s = firstNameText.text.Replace("<color=black>", string.Empty).Replace("</color>", string.Empty);
            if (s == string.Empty)
            {
                setFirstNameText(MetroSquadCreationData.getCurrentFirstName());
            }
            else
            {
                setFirstNameText(s);
            }
            MetroSquadCreationData.setCurrentFirstName(firstName);
            firstNamePcKeyboard = false;
            finishedTime = Time.time;
            MetroUISlider.Instance.enableSliding = true;
        }
        if (lastNamePcKeyboard)
        {
            lastNameText.text = lastNameText.text.Replace("|", string.Empty);
            string s = lastNameText.text.Replace("<color=black>", string.Empty).Replace("</color>", string.Empty);
            if (s == string.Empty)
            {
                setLastNameText(MetroSquadCreationData.getCurrentLastName());
            }
            else
            {
                setLastNameText(s);
            }
            MetroSquadCreationData.setCurrentLastName(lastName);
            lastNamePcKeyboard = false;
            finishedTime = Time.time;
            MetroUISlider.Instance.enableSliding = true;
        }
    }
    
    /// <summary>
    /// Opens the touch keyboard for the first name, seeded with the current firstName, with the
    /// four option flags off and the localized "mustEnterName" text as its placeholder. Sliding is
    /// turned off until Update sees the keyboard close. Nothing happens while either keyboard is
    /// open.
    /// </summary>
    public void startFirstNameKeyboard()
    {
        if (firstNameKeyboard == null && lastNameKeyboard == null)
        {
            MetroUISlider.Instance.enableSliding = false;
            firstNameKeyboard = new TouchScreenKeyboard(firstName, TouchScreenKeyboardType.NamePhonePad, false, false, false, false, LocStrings.strings["mustEnterName"]);
        }
    }
    
    /// <summary>
    /// Same as startFirstNameKeyboard, for the last name.
    /// </summary>
    public void startLastNameKeyboard()
    {
        if (firstNameKeyboard == null && lastNameKeyboard == null)
        {
            MetroUISlider.Instance.enableSliding = false;
            lastNameKeyboard = new TouchScreenKeyboard(lastName, TouchScreenKeyboardType.NamePhonePad, false, false, false, false, LocStrings.strings["mustEnterName"]);
        }
    }

    /// <summary>
    /// Fills the detail panel from the current specialization before showing it in place of the
    /// main panel.
    /// </summary>
    public void showClassDetail()
    {
        setClassDetails();
        classDetail.SetActive(true);
        classMain.SetActive(false);
    }
    
    /// <summary>
    /// In replacement mode the two labels get fixed English text. Otherwise the select label is
    /// re-initialized through its LocalizedUILabel, when it has one, and the class button text is
    /// reset.
    /// </summary>
    public void showClassMain()
    {
        if (MetroSquadCreationData.replacementMode)
        {
            selectSoldierText.text = "RECRUIT NEW SOLDIER";
            setClassText.text = "RECRUIT";
        }
        else
        {
            LocalizedUILabel l = selectSoldierText.GetComponent<LocalizedUILabel>();
            if (l != null)
            {
                l.initialize();
            }
            setClassText.text = "SET CLASS";
		}

        setClassMainActive();
        // Each setter rebuilds fullNameText from both name fields, so the full name is correct
        // only after the second call.
        setFirstNameText(MetroSquadCreationData.getCurrentFirstName());
        setLastNameText(MetroSquadCreationData.getCurrentLastName());

    }
    
    void setClassMainActive()
    {
        classDetail.SetActive(false);
        classMain.SetActive(true);
    }
    
    /// <summary>
    /// Reads the current specialization as an int and casts it to CharacterInfo.EnumeratedSpec to
    /// pick the labels and icons. Each perk label starts as the localized "perk1" or "perk2" text
    /// plus a space, and the case appends the perk name. If the int matches none of the six cases,
    /// only the class name and perk prefixes change, and the other labels and icons keep what the
    /// previous class set.
    /// </summary>
    public void setClassDetails()
    {
        LocStrings.Init();
        int specializationNum = MetroSquadCreationData.getCurrentSpecialization();
        classDetailName.text = LocStrings.strings[CharacterInfo.SpecNameFromInt(specializationNum)];
        perk1Name.text = LocStrings.strings["perk1"] + " ";
        perk2Name.text = LocStrings.strings["perk2"] + " ";
 
        switch((CharacterInfo.EnumeratedSpec)specializationNum)
        {
            case CharacterInfo.EnumeratedSpec.Breacher:
                // The class label is upper-cased and wrapped in black color tags, like the name
                // labels.
                classDisplayText.text = "<color=black>" + LocStrings.strings["Breacher"].ToUpper() + "</color>";
                perk1Name.text += LocStrings.strings["throwAndGo"];
                perk1Name.text.ToUpper();
                perk1Desc.text = LocStrings.strings["throwAndGoDesc"];
                perk2Name.text += LocStrings.strings["catch"];
                perk2Name.text.ToUpper();
                perk2Desc.text = LocStrings.strings["catchDesc"];
                attributeName.text = LocStrings.strings["explosives"];
                attributeDesc.text = LocStrings.strings["explosivesDesc"];
                // Each class sets both perk icons and a scale for each, so every icon gets its own
                // width and height.
                perk1Sprite.spriteName = "BC_Icons_throw";
                perk1Sprite.transform.localScale = new Vector3(72, 34, 1);
                perk2Sprite.spriteName = "BC_Icons_catch";
                perk2Sprite.transform.localScale = new Vector3(38, 70, 1);
                break;
            case CharacterInfo.EnumeratedSpec.DirectAction:
                classDisplayText.text = "<color=black>" + LocStrings.strings["DirectAction"].ToUpper() + "</color>";
                perk1Name.text += LocStrings.strings["sprint"];
                perk1Name.text.ToUpper();
                perk1Desc.text = LocStrings.strings["sprintDesc"];
                perk2Name.text += LocStrings.strings["firstShot"];
                perk2Name.text.ToUpper();
                perk2Desc.text = LocStrings.strings["firstShotDesc"];
                attributeName.text = LocStrings.strings["intimidation"];
                attributeDesc.text = LocStrings.strings["intimidationDesc"];
                perk1Sprite.spriteName = "BC_Icons_sprint";
                perk1Sprite.transform.localScale = new Vector3(72, 57, 1);
                perk2Sprite.spriteName = "BC_Icon_firstShot";
                perk2Sprite.transform.localScale = new Vector3(72, 39, 1);
                break;
            case CharacterInfo.EnumeratedSpec.FireteamLeader:
                classDisplayText.text = "<color=black>" + LocStrings.strings["FireteamLeader"].ToUpper() + "</color>";
                perk1Name.text += LocStrings.strings["drawFire"];
                perk1Name.text.ToUpper();
                perk1Desc.text = LocStrings.strings["drawFireDesc"];
                perk2Name.text += LocStrings.strings["moraleBoost"];
                perk2Name.text.ToUpper();
                perk2Desc.text = LocStrings.strings["moraleBoostDesc"];
                attributeName.text = LocStrings.strings["leadership"];
                attributeDesc.text = LocStrings.strings["leadershipDesc"];
                perk1Sprite.spriteName = "BC_Icons_drawFire";
                perk1Sprite.transform.localScale = new Vector3(72, 32, 1);
                perk2Sprite.spriteName = "BC_Icons_moralBoost";
                perk2Sprite.transform.localScale = new Vector3(72, 60, 1);
                break;
            case CharacterInfo.EnumeratedSpec.Intelligence:
                classDisplayText.text = "<color=black>" + LocStrings.strings["Intelligence"].ToUpper() + "</color>";
                perk1Name.text += LocStrings.strings["doorWedge"];
                perk1Name.text.ToUpper();
                perk1Desc.text = LocStrings.strings["doorWedgeDesc"];
                perk2Name.text += LocStrings.strings["ghost"];
                perk2Name.text.ToUpper();
                perk2Desc.text = LocStrings.strings["ghostDesc"];
                attributeName.text = LocStrings.strings["intuition"];
                attributeDesc.text = LocStrings.strings["intuitionDesc"];
                perk1Sprite.spriteName = "BC_Icons_doorWedge";
                perk1Sprite.transform.localScale = new Vector3(72, 72, 1);
                perk2Sprite.spriteName = "BC_Icons_ghost";
                perk2Sprite.transform.localScale = new Vector3(38, 70, 1);
                break;
            case CharacterInfo.EnumeratedSpec.Medic:
                classDisplayText.text = "<color=black>" + LocStrings.strings["Medic"].ToUpper() + "</color>";
                perk1Name.text += LocStrings.strings["stabilize"];
                perk1Name.text.ToUpper();
                perk1Desc.text = LocStrings.strings["stabilizeDesc"];
                perk2Name.text += LocStrings.strings["regeneration"];
                perk2Name.text.ToUpper();
                perk2Desc.text = LocStrings.strings["regenerationDesc"];
                attributeName.text = LocStrings.strings["firstAid"];
                attributeDesc.text = LocStrings.strings["firstAidDesc"];
                perk1Sprite.spriteName = "BC_Icons_stabilize";
                perk1Sprite.transform.localScale = new Vector3(72, 43, 1);
                perk2Sprite.spriteName = "BC_Icons_regeneration";
                perk2Sprite.transform.localScale = new Vector3(72, 60, 1);
                break;
            case CharacterInfo.EnumeratedSpec.WeaponsSergeant:
                classDisplayText.text = "<color=black>" + LocStrings.strings["WeaponsSergeant"].ToUpper() + "</color>";
                perk1Name.text += LocStrings.strings["suppressingFire"];
                perk1Name.text.ToUpper();
                perk1Desc.text = LocStrings.strings["suppressingFireDesc"];
                perk2Name.text += LocStrings.strings["surprise"];
                perk2Name.text.ToUpper();
                perk2Desc.text = LocStrings.strings["surpriseDesc"];
                attributeName.text = LocStrings.strings["proficiency"];
                attributeDesc.text = LocStrings.strings["proficiencyDesc"];
                perk1Sprite.spriteName = "UI_ICON_suppressingFire";
                perk1Sprite.transform.localScale = new Vector3(72, 63, 1);
                perk2Sprite.spriteName = "BC_Icons_surprise";
                perk2Sprite.transform.localScale = new Vector3(22, 70, 1);
                break;
        }
    }
    
    /// <summary>
    /// Moves to the previous specialization in MetroSquadCreationData and redraws the detail panel
    /// from it.
    /// </summary>
    public void prevClass()
    {
        MetroSquadCreationData.toPrevSpecialization();
        setClassDetails();
    }

    /// <summary>
    /// Moves to the next specialization in MetroSquadCreationData and redraws the detail panel from
    /// it.
    /// </summary>
    public void nextClass()
    {
        MetroSquadCreationData.toNextSpecialization();
        setClassDetails();
    }
    
    /// <summary>
    /// In replacement mode it saves the replacement, then either moves to the next slot that still
    /// needs a replacement or leaves replacement mode and returns home. In normal mode it moves to
    /// the next soldier's panel, or to the confirmation panel when toNextMan reports there is no
    /// next soldier.
    /// </summary>
    public void nextGuy()
    {
        if (MetroSquadCreationData.replacementMode)
        {
            MetroSquadCreationData.saveReplacement();
            if (MetroSquadCreationData.checkForNeededReplacement())
            {
                Debug.Log("needanother replacement");
                // Panel names are 1-based, while replacementIndex and squadCreationManagers are
                // 0-based. For example, index 2 scrolls to "PortraitPanel3" and uses
                // squadCreationManagers[2].
                MetroUISlider.Instance.ScrollTo("PortraitPanel" + (MetroSquadCreationData.replacementIndex + 1));
                MetroSquadCreationManager msqcm = MetroUISlider.Instance.squadCreationManagers[MetroSquadCreationData.replacementIndex];
                msqcm.showClassMain();
                // Set after showClassMain, which leaves this label untouched, so the next panel
                // starts with no class shown.
                msqcm.classDisplayText.text = "<color=black>" + LocStrings.strings["noClassSelected"].ToUpper() + "</color>";
                msqcm.refreshPortraits();
                msqcm.refreshMeshes();
            }
            else
            {
                Debug.Log("need no replacement");
                MetroSquadCreationData.replacementMode = false;
                MetroUISlider.Instance.TabHome();
            }
        }
        else
        {
            if (MetroSquadCreationData.toNextMan())
            {
                // Same hand-off as in replacement mode, indexed by currentMan, with panel names
                // offset by one.
                MetroSquadCreationManager msqcm = MetroUISlider.Instance.squadCreationManagers[MetroSquadCreationData.currentMan];
                MetroUISlider.Instance.ScrollTo("PortraitPanel" + (MetroSquadCreationData.currentMan + 1));
                msqcm.showClassMain();
                msqcm.classDisplayText.text = "<color=black>" + LocStrings.strings["noClassSelected"].ToUpper() + "</color>";
                msqcm.refreshPortraits();
                msqcm.refreshMeshes();
            }
            else
            {
                // This panel goes back to its main view before the confirmation panel is scrolled
                // to and refreshed.
                setClassMainActive();
                MetroUISlider.Instance.ScrollTo("ConfirmationPanel");
                MetroUISlider.Instance.squadConfirmationManager.refresh();
            }
        }
    }
    
    /// <summary>
    /// Reads the squad from MetroData by "Squad" plus the current squadIndex. Each preview gets the
    /// squad's default gun with an "MK_" prefix and a 1-based squaddie index (preview 0 shows
    /// squaddie 1), and is then refreshed.
    /// </summary>
    public void refreshMeshes()
    {
        MetroListDataSquad currentTeam = (MetroListDataSquad) MetroData.Instance.Get("Squads", "Squad" + MetroSquadCreationData.squadIndex);

        for (int i = 0; i < previewMeshes.Length; i++)
        {
            previewMeshes[i].creationGunName = "MK_" + currentTeam.defaultGun;
            previewMeshes[i].squaddieIndex = i + 1;
            previewMeshes[i].Refresh();
        }
    }
    
    /// <summary>
    /// Applies the current portrait number to all four soldier meshes, then highlights the matching
    /// portrait background.
    /// </summary>
    public void refreshPortraits()
    {
        int p = MetroSquadCreationData.getCurrentPortrait();

        if (MetroSquadCreationData.replacementMode)
        {
            for (int i = 0; i < 4; i++)
            {
                // GetSoldier takes 1-based numbers while SetSkinColor takes the 0-based loop
                // index, so soldier 1 pairs with skin slot 0.
                PlayerCharacter soldier = MetroSoldierMeshes.Instance.GetSoldier(i+1);
                soldier.setPortraitNum(p);
                MetroSoldierMeshes.Instance.SetSkinColor(i, p);
                // Soldiers flagged isFrozenSynapse also get setMyRenderers after the portrait
                // change.
                if (soldier.isFrozenSynapse)
                {
                    soldier.setMyRenderers();
                }
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                PlayerCharacter soldier = MetroSoldierMeshes.Instance.GetSoldier(i+1);
                soldier.setPortraitNum(p);
                MetroSoldierMeshes.Instance.SetSkinColor(i, p);
                if (soldier.isFrozenSynapse)
                {
                    soldier.setMyRenderers();
                }
            }
        }

        // Update backgrounds.
        foreach (MetroSquadCreationPortrait portrait in portraits)
        {
            // Only the portrait whose portraitIndex equals the current portrait turns orange.
            // Every other portrait gets the dark grey.
            if (p == portrait.portraitIndex)
            {
                portrait.background.color = new Color(0.97265625f, 0.5f, 0.0f);
            }
            else 
            {
                portrait.background.color = new Color(74f / 255f, 73f / 255f, 71f / 255f);
            }
        }
    }
    
    /// <summary>
    /// Stores the raw name in lastName but shows it wrapped in black color tags, which
    /// FinishKeyboardInput strips to get the raw text back. fullNameText is rebuilt from both
    /// fields with one space between them.
    /// </summary>
    public void setLastNameText(string lname)
    {
        lastNameText.text = "<color=black>" + lname + "</color>";
        lastName = lname;
        fullNameText.text = "<color=black>" + firstName + " " + lastName + "</color>";
    }
    
    /// <summary>
    /// Same as setLastNameText, for the first name.
    /// </summary>
    public void setFirstNameText(string fname)
    {
        firstNameText.text = "<color=black>" + fname + "</color>";
        firstName = fname;
        fullNameText.text = "<color=black>" + firstName + " " + lastName + "</color>";
    }
}
