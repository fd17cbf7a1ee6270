/*
 * Runs a scripted tutorial as a small state machine. While in MovingCamera, Update waits until the
 * player has moved, rotated and zoomed the camera past set thresholds, then switches to
 * SelectingPortrait. In that state each DoneChoosing call steps down through soldiers 3 to 0 and
 * updates the hint text. After the last soldier the state becomes WaitingToBreach. NextTurn
 * advances tutorialTurn and resets to portrait selection. The static instance i, set in Awake, is
 * how the methods reach each other and how callers reach the manager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controls the original, 1.0 tutorial.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Static instance assigned in Awake. DoneChoosing, Update and NextTurn call SetText through
    /// it.
    /// </summary>
    public static TutorialManager i;
    
    public Renderer ghostRotation;
    public Transform cellRadius;
    public int insertionPoint;
    
    #region Members
    public enum TutorialState
    {
        MovingCamera,
        SelectingPortrait,
        WaitingToDrawPath,
        WaitingToBreach,
        InAction
    }
    #endregion
    #region UnityMembers

    public int tutorialTurn = 1;
    /// <summary>
    /// Index of the soldier portrait currently flashing. It counts down from 3 during portrait
    /// selection.
    /// </summary>
    public int currentSoldierMan = 3;

    // Text bubble (including mini-face) that explains to player what this step entails
    public GameObject messageBox;

    public TextMesh tutorialText;
    #endregion
    #region LocalMembers

    Vector3 initCameraPos;
    float initZoom, initRotation;

    /// <summary>
    /// Each flag turns true once its camera threshold is crossed. Nothing in this class resets
    /// them.
    /// </summary>
    public bool movedCamera = false, zoomedCamera = false, rotatedCamera = false;
       
    float timeStartedStep;

    public bool firstTutorialStart;

    /// <summary>
    /// Frame on which Awake ran. Update measures frames from it to decide when to take the camera
    /// baseline.
    /// </summary>
    int startFrame;
    #endregion
    public TutorialState state;
    void Awake()
    {
        i = this;
        startFrame = Time.frameCount;
        timeStartedStep = Time.timeSinceLevelLoad;

        // Only the first Awake that finds the key missing sets firstTutorialStart, because the key
        // is written right away.
        if (!PizzaPrefs.HasKey("StartedOriginalTutorial"))
        {
            PizzaPrefs.SetInt("StartedOriginalTutorial", 1);
            firstTutorialStart = true;
        }
    }
    /// <summary>
    /// Removes the pointing finger, if there is one. During turns 1–4 in SelectingPortrait, each
    /// call lowers currentSoldierMan: from 3 the calls give 2, 1, 0, then -1, which wraps to 5 and
    /// moves to WaitingToBreach.
    /// </summary>
    public void DoneChoosing()
    {
        if (NGUI_TacOverlay.tacOverlay.verticalFinger != null)
        {
            NGUI_TacOverlay.tacOverlay.verticalFinger.isActive = false;
            NGUI_TacOverlay.tacOverlay.verticalFinger.GetComponent<PooledObject>().ReturnToPool();
            NGUI_TacOverlay.tacOverlay.verticalFinger = null;
        }
        if (tutorialTurn == 1 || tutorialTurn == 2 ||  tutorialTurn == 3 || tutorialTurn == 4)
        {
            if (state == TutorialState.SelectingPortrait)
            {
                currentSoldierMan--;
                if (currentSoldierMan == -1)
                {
                    currentSoldierMan = 5;
                   
                    state = TutorialState.WaitingToBreach;
                    if (tutorialTurn == 1)
                    {
                        i.SetText("tBreach");
                    }
                    else
                    {
                        i.SetText("tBreach2");
                    }
                }
                else
                {
                    // Turn 4 has no branch here, so the text shown before stays up until the
                    // breach message.
                    if (tutorialTurn == 1)
                    {
                        i.SetText("tContinue");
                    }
                    else if (tutorialTurn == 2)
                    {
                        // After the decrement only 2, 1 or 0 reach this point. Soldiers 2 and 0
                        // get the half-cover text and soldier 1 gets the full-cover text.
                        if (currentSoldierMan == 2 || currentSoldierMan == 0)
                        {
                            i.SetText("tHalfCover");
                        }
                        else
                        {
                            i.SetText("tFullCover");
                        }
                    }
                    else if (tutorialTurn == 3)
                    {
                        i.SetText("tContinue");
                    }
                }

                // The flashing portrait follows the new index, including 5 after the wrap.
                NGUI_TacOverlay.tacOverlay.currentlyFlashingSoldierMug = currentSoldierMan;
                NGUI_TacOverlay.tacOverlay.funFinger.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Does nothing outside MovingCamera. One frame after Awake it stores the camera's position,
    /// yaw and zoom as a baseline, and from the second frame on it compares against that baseline.
    /// </summary>
    public void Update()
    {
        if (state != TutorialState.MovingCamera)
            return;

        if (Time.frameCount - startFrame == 1)
        {
            initCameraPos = GameManager.m.gameCamera.pivot.position;
            initRotation = GameManager.m.gameCamera.pivot.eulerAngles.y;
            initZoom = GameManager.m.gameCamera.notFov;
        }
        else if (Time.frameCount - startFrame >= 2)
        {
            if (Vector3.Distance(initCameraPos, GameManager.m.gameCamera.pivot.position) > 1.5f)
                movedCamera = true;
            // DeltaAngle handles wrap-around, so a yaw change from 350 to 10 counts as 20 degrees
            // and passes the 15-degree threshold.
            if (Mathf.Abs(Mathf.DeltaAngle(initRotation, GameManager.m.gameCamera.pivot.eulerAngles.y)) > 15f)
                rotatedCamera = true;
            if (Mathf.Abs(initZoom - GameManager.m.gameCamera.notFov) > 2f)
                zoomedCamera = true;
            if (movedCamera && rotatedCamera && zoomedCamera)
            {
                var dict = new Dictionary<string, object>();
                dict.Add("cal_time", timeTakenForThisStep());

                // Restarts the step timer, so the next timed step is measured from here.
                timeStartedStep = Time.timeSinceLevelLoad;

                NGUI_TacOverlay.tacOverlay.funFinger.SetActive(true);
                state = TutorialState.SelectingPortrait;
                i.SetText("tSquadStacked");
                currentSoldierMan = 3;

                NGUI_TacOverlay.tacOverlay.currentlyFlashingSoldierMug = 3;
            }
        }
    }
    string timeTakenForThisStep()
    {
        float secs = Time.timeSinceLevelLoad - timeStartedStep;
        return timeString(secs);
    }
    /// <summary>
    /// Formats a duration in its largest whole unit. Under 60 seconds the raw float is printed with
    /// "s". Above that, minutes are rounded and hours, days and weeks come from integer division:
    /// 200 gives 3.33, shown as "3m", and 5000 gives 83 minutes, shown as "1h".
    /// </summary>
    public static string timeString(float secs)
    {
        string str = string.Empty;
        if (secs < 60f)
        {
            str = secs + "s";
        }
        else
        {
            int min = Mathf.RoundToInt(secs / 60f);
            if (min < 60)
            {
                str = min + "m";
            }
            else
            {
                int hr = min / 60;
                if (hr < 24)
                {
                    str = hr + "h";
                }
                else
                {
                    int day = hr / 24;
                    if (day < 7)
                    {
                        str = day + "d";
                    }
                    else
                    {
                        int wk = day / 7;
                        str = wk + "w";
                    }
                }
            }
        }
        return str;
    }
    /// <summary>
    /// Restarts the step timer and advances the turn, showing that turn's intro text for turns 2–4.
    /// It then restarts portrait selection at soldier 3, puts the game into WaitForTutAction and
    /// focuses the first player character.
    /// </summary>
    public void NextTurn()
    {

        var dict = new Dictionary<string, object>();
        dict.Add("cal_time", timeTakenForThisStep());

        timeStartedStep = Time.timeSinceLevelLoad;
        tutorialTurn++;
        if (tutorialTurn == 2)
        {
            i.SetText("tCoverIntro");
        }
        else if (tutorialTurn == 3)
        {
            i.SetText("tDirection");
        }
        else if (tutorialTurn == 4)
        {
            i.SetText("tAdditionalWaypoints");
        }
        currentSoldierMan = 3;
        state = TutorialState.SelectingPortrait;
        GameManager.m.state = GameManager.GameState.WaitForTutAction;
        GameManager.m.currentlyFocusedOnSoldier = GameManager.m.playerCharacters[0];

        NGUI_TacOverlay.tacOverlay.ToggleActiveSoldierMug(4);
        NGUI_TacOverlay.tacOverlay.currentlyFlashingSoldierMug = 3;
        NGUI_TacOverlay.tacOverlay.funFinger.SetActive(true);
        // Clears every soldier's tactic so none carries over into the new turn.
        foreach (PlayerCharacter pc in GameManager.m.playerCharacters)
        {
            pc.personalTactic = null;
        }

    }
    /// <summary>
    /// Shows the message box and fills it with the localized string stored under the given key.
    /// </summary>
    public void SetText(string locString)
    {
        messageBox.SetActive(true);
        tutorialText.text = LocStrings.strings[locString];
    }
    public void DisableText()
    {
        messageBox.SetActive(false);
    }
}
