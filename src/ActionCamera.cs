/*
 * Drives the death-cam shown when a character is killed. Init picks a framing from the death's
 * damage type and records start and end poses. It then hands off to a short iTween whose update
 * and complete callbacks, TweeningTime and TweeningDone, move the camera and clear the tweening
 * flag. While tweening is false, LateUpdate runs Tick each frame, which keeps the framing alive
 * for the current mode. Once GameManager reports all action over, Tick counts time until it
 * restores the time scale and then starts endMissionCoroutine, which reveals the earned stars and
 * ends in endMissionStuff.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ActionCamera : MonoBehaviour
{
    /// <summary>
    /// Source of the starting pose and field of view for every framing; Init reads its transform
    /// and camera before moving this one.
    /// </summary>
    public GameCamera gameCamera;
    [System.NonSerialized]
    public Character shooter;
    [System.NonSerialized]
    public Character victim;
    [System.NonSerialized]
    public Bomb bomb;
    [System.NonSerialized]
    public GridCell bombCell;
    [System.NonSerialized]
    public Vector3 grenadePosition;
    /// <summary>
    /// Selects both the per-frame behaviour in Tick and the tween behaviour in TweeningTime; Init
    /// does nothing unless it is Idle, and Tick sets it back to Idle when the mission ends.
    /// </summary>
    public ActionCamMode actionCamMode;
    [System.NonSerialized]
    public bool tweening;

    /// <summary>
    /// Pose and field of view interpolated by TweeningTime; endPos is also the far end of the
    /// linecast in CheckForCollisions.
    /// </summary>
    Vector3 startPos;
    Quaternion startRot;
    Vector3 endPos;
    Quaternion endRot;
    float startFov;
    float endFov;

    public enum ActionCamMode
    {
        Idle,
        Gunshot,
        Grenade,
        Sniper,
        Defusal,
    }

    /// <summary>
    /// GarnotixTimer time of the last Init call; the gunshot framing waits one second past it
    /// before tracking the victim, and the elapsed time also scales the follow speed.
    /// </summary>
    float funCamStartTime;

    /// <summary>
    /// Start of the CheckForCollisions linecast, set 2.2 units above the shooter or victim by each
    /// DeathCam setup method.
    /// </summary>
    Vector3 linecastOrigin;

    void LateUpdate()
    {
        // Tick is skipped while Init's tween runs so the two never both move the transform.
        if(!tweening) Tick();
    }

    /// <summary>
    /// Seconds accumulated by Tick once all action is over; at 2 the time scale returns to normal,
    /// at 5 the mission-end sequence starts.
    /// </summary>
    public float tickingTime = 0;

    void Tick()
    {
        if(tickingTime >= 2 && GameManager.m.allActionOver)
        {
            Time.timeScale = 1;
            if (shooter != null)
            {
                shooter.isShooting = false;
                shooter.mecanimAnimator.SetBool("isShooting", false);
            }
        }
        if (tickingTime >= 5 && GameManager.m.allActionOver)
        {
            // Setting tweening stops further Ticks, and clearing allActionOver and returning to
            // Idle keeps this branch from running twice and lets Init accept a new framing.
            tweening = true;
            GameManager.m.gameCamera.broCamera.enabled = false;
            GameManager.m.gameCamera.camera.enabled = true;
            StartCoroutine(gameCamera.actionCam.endMissionCoroutine());
            GameManager.m.allActionOver = false;
            actionCamMode = ActionCamMode.Idle;
            GameManager.m.hideOverShoulderObjects();
        }
        else if(GameManager.m.allActionOver && actionCamMode != ActionCamMode.Idle)
        {
            // Counts only while a framing is active, so an Idle camera never reaches the
            // end-of-mission branch.
            tickingTime += GarnotixTimer.deltaTime;
        }
        if (actionCamMode == ActionCamMode.Gunshot)
        {
            // Example: the camera starts following one second after Init; at 2 s with the victim
            // 10 units away it moves at 2 × 8 = 16 units per second, within 7 units at 2 × 2.5 =
            // 5, and stops closing once within 3. Height is kept, so only x and z close in.
            if ((GarnotixTimer.time - funCamStartTime) > 1)
            {
                float dist = Vector3.Distance(victim.transform.position, transform.position);
                if(dist > 3)
                {
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(victim.transform.position.x, transform.position.y, victim.transform.position.z), (GarnotixTimer.time - funCamStartTime) * ((dist > 7) ? 8f : 2.5f) * GarnotixTimer.deltaTime);
                }
                // A lerp factor of deltaTime × 5 eases the aim toward the victim's torso instead
                // of snapping.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(victim.torsoCenter.position - transform.position), GarnotixTimer.deltaTime * 5);
            }
        }
        else if(actionCamMode == ActionCamMode.Defusal)
        {
            // Aims 1.7 units above the bomb cell that BombDefusalDeathCam chose as nearest the
            // shooter.
            transform.LookAt(bombCell.position + new Vector3(0,1.7f,0));
        }
        else if(actionCamMode == ActionCamMode.Grenade)
        {
            // Field of view is forced every frame, and CheckForCollisions puts the camera at
            // endPos or in front of whatever lies between it and the point above the victim.
            camera.fov = 90;
            CheckForCollisions();
            transform.LookAt(grenadePosition);
        }
        else if(actionCamMode == ActionCamMode.Sniper)
        {
            CheckForCollisions();
            transform.rotation = endRot;
        }
    }

    /// <summary>
    /// Started by Tick; marks the game over, shows the overlay, then reveals
    /// AfterActionReport.eStarsRecieved stars one at a time, indexing the stars and blammos arrays
    /// by that count.
    /// </summary>
    public IEnumerator endMissionCoroutine()
    {
		if (TutorialManager.i != null) {
			NGUI_TacOverlay.tacOverlay.prePostActionPopup.transform.FindChild ("AViewAARText").GetComponent<TextMesh> ().text = LocStrings.strings["tComplete"];
		}
		GameManager.m.evaluateWinLose ();
		GameManager.m.state = GameManager.GameState.GameOver;
		NGUI_TacOverlay.tacOverlay.missionCompleteTextHolder.SetActive (true);
		NGUI_TacOverlay.tacOverlay.prePostActionPopup.SetActive (true);
		GameManager.m.showHealthBlocks ();

		if (GameManager.m.doingBombDefusal ()) {
			NGUI_TacOverlay.tacOverlay.timeRemainingStuff.SetActive (false);
		}
		// All four stars are hidden first so only the earned ones reappear.
		for (int i = 0; i < 4; i++) {
			NGUI_TacOverlay.tacOverlay.stars [i].gameObject.SetActive (false);
		}
		Debug.Log ("wowy" + AfterActionReport.eStarsRecieved);
		for (int i = 0; i < AfterActionReport.eStarsRecieved; i++) {
			NGUI_TacOverlay.tacOverlay.stars [i].gameObject.SetActive (true);
			Vector3 bigScale = NGUI_TacOverlay.tacOverlay.stars [i].localScale * 1.5f;
			Vector3 lilScale = NGUI_TacOverlay.tacOverlay.stars [i].localScale;
			// scaleLerp starts at 1, so each star appears at 1.5 times its size; as it falls the
			// star shrinks back and tilts from 30 degrees to flat, and Lerp clamps, so going below
			// 0 lands on the normal size.
			float scaleLerp = 1f;
			NGUI_TacOverlay.tacOverlay.stars [i].localScale = Vector3.Lerp (lilScale, bigScale, scaleLerp);
			yield return new WaitForSeconds (0.1f);
			while (true) {
				scaleLerp -= GarnotixTimer.deltaTime * 8f / Time.deltaTime;
				NGUI_TacOverlay.tacOverlay.stars [i].localEulerAngles = Vector3.Lerp (Vector3.zero, new Vector3 (30, 0, 0), scaleLerp);
				NGUI_TacOverlay.tacOverlay.stars [i].localScale = Vector3.Lerp (lilScale, bigScale, scaleLerp);
				// The first frame below zero ends this star with a sound and its blammo effect,
				// and the loop goes to the next star after a 0.45 second pause.
				if (scaleLerp < 0) {
					AudioController.Play ("Clang");
					NGUI_TacOverlay.tacOverlay.blammos [i].gameObject.SetActive (true);
					NGUI_TacOverlay.tacOverlay.blammos [i].gameObject.SendMessage ("Init");
					break;
				}
				yield return 0;
			}
			yield return new WaitForSeconds (0.45f);
			GameManager.m.gameCamera.transform.localPosition = Vector3.zero;
		}

		yield return new WaitForSeconds (0.4f);
		endMissionStuff ();
		yield return 0;
    }

	/// <summary>
	/// Replay controls appear only outside the tutorial, with the upload button shown only when
	/// GameManager has recorded.
	/// </summary>
	public void endMissionStuff() {
		if (TutorialManager.i == null) {
			NGUI_TacOverlay.tacOverlay.replayButton.SetActive (true);
			if (GameManager.m.hasRecorded) {
				NGUI_TacOverlay.tacOverlay.replayUpload.SetActive (true);
			} else {
				NGUI_TacOverlay.tacOverlay.replayUpload.SetActive (false);
			}
		}
		// A time scale of 0.001 leaves the scene almost frozen behind the end screen.
		Time.timeScale = 0.001f;
	}

    /// <summary>
    /// Casts from linecastOrigin to endPos on the grid layers; on a hit the camera goes to the hit
    /// point and is nudged 0.2 units along its own forward axis, otherwise it sits at endPos.
    /// </summary>
    void CheckForCollisions()
    {
        RaycastHit hit;
        if(Physics.Linecast(linecastOrigin, endPos, out hit, LayerMasks.allGrid))
        {
            transform.position = hit.point;
            transform.Translate(Vector3.forward * 0.2f, Space.Self);
        }
        else transform.position = endPos;
    }

    /// <summary>
    /// iTween onupdate callback; position and field of view follow val in every mode, rotation only
    /// in Sniper (lerped) and Defusal (aimed at the bomb cell).
    /// </summary>
    void TweeningTime(float val)
    {
        transform.position = Vector3.Lerp(startPos, endPos, val);
        if(actionCamMode == ActionCamMode.Sniper)
            transform.rotation = Quaternion.Lerp(startRot, endRot, val);
        else if(actionCamMode == ActionCamMode.Gunshot){
        }
        else if(actionCamMode == ActionCamMode.Defusal)
            transform.LookAt(bombCell.position + new Vector3(0,1.7f,0));
        else if(actionCamMode == ActionCamMode.Grenade){
        }
        camera.fov = Mathf.Lerp(startFov, endFov, val);
    }

    /// <summary>
    /// iTween oncomplete callback; clearing tweening hands control to Tick, then the GameManager
    /// object's iTweens resume and the time scale is restored.
    /// </summary>
    void TweeningDone()
    {
        tweening = false;
        iTween.Resume(GameManager.m.gameObject);
        Time.timeScale = 1;
    }

    public void Init(Character.DeathAction deathAction)
    {
        funCamStartTime = GarnotixTimer.time;

        // funCamStartTime is set before this check, so a repeat call while a framing is active
        // restarts the gunshot follow timer but changes nothing else.
        if(actionCamMode != ActionCamMode.Idle) return;

        if (GameManager.m.doingBombDefusal())
        {
            foreach (Bomb b in GameManager.m.bombs)
            {
                b.hideMyPin();
            }
        }

        // Player name labels are disabled and fake EKG objects destroyed before the death-cam
        // starts.
        foreach (Character c in GameManager.m.playerCharacters)
        {
            c.myName.GetComponent<UILabel>().enabled = false;
            if (c.fakeEkg)
            {
                GameObject.Destroy(c.fakeEkg);
                c.fakeEkg = null;
            }
        }

        GameManager.m.hideHealthBlocks();
        NGUI_TacOverlay.tacOverlay.behindShoulderMode = false;
        NGUI_TacOverlay.tacOverlay.lastPortraitPressedInAction = -1;

        // Set before the tween starts so Tick stays off until TweeningDone.
        tweening = true;

        if(deathAction.damType == Character.damageType.bullet || deathAction.damType == Character.damageType.shotgun)
        {
            GunshotDeathCam(deathAction.shooter, deathAction.victim);

            startPos = gameCamera.transform.position;
            startRot = gameCamera.transform.rotation;
            RaycastHit hit;

			// Leaning shooters get a pivot offset by lean side and by whether x scale is above
			// 0.5; each offset for the larger scale is 0.4 times its counterpart, for example
			// -0.248 = 0.4 × -0.62.
			if(shooter.cellLeaningInto != null && shooter.isLeaning){
				if(shooter.isLeaningLeft){
					if(shooter.transform.localScale.x > 0.5f)
					{
						shooter.internalCameraPivot.localPosition = new Vector3(-0.248f,0.748f,-0.336f);
					}
					else
					{
						shooter.internalCameraPivot.localPosition = new Vector3(-0.62f,1.87f,-0.84f);
					}
					shooter.internalCameraPivot.localEulerAngles = new Vector3(3,2,0);
				}
				else{
					if(shooter.transform.localScale.x > 0.5f)
					{
						shooter.internalCameraPivot.localPosition = new Vector3(0.4f,0.68f,-0.28f);
					}
					else
					{
						shooter.internalCameraPivot.localPosition = new Vector3(1,1.7f,-0.7f);
					}
					shooter.internalCameraPivot.localEulerAngles = new Vector3(6,354,0);
				}
				camera.nearClipPlane = 0.1f;
				endPos = shooter.internalCameraPivot.position;
                endRot = shooter.internalCameraPivot.rotation;
			}
			else {
				if(shooter.isCrouching)
				{
					if(shooter.transform.localScale.x > 0.5f)
					{
						shooter.internalCameraPivot.localPosition = new Vector3(0.124f,0.72f,-0.54f);
					}
					else
					{
						shooter.internalCameraPivot.localPosition = new Vector3(0.31f,1.8f,-1.35f);
					}
					endPos = shooter.internalCameraPivot.position;
					endRot = shooter.internalCameraPivot.rotation;
				}
				else
				{
					endPos = shooter.internalCameraPivot.position;
					endRot = shooter.internalCameraPivot.rotation;
				}
			}

            // The pivot pose is only a start: the camera is placed there, pulled back along its
            // view, raised 0.5 and turned to the victim's head, and that result becomes the final
            // endPos and endRot.
            base.transform.position = endPos;
            base.transform.rotation = endRot;
            // A 0.15-radius sphere cast up to 0.8 units behind the camera stops it short of walls;
            // with nothing hit it backs off a fixed 0.55. Example: a wall 0.3 units behind gives a
            // 0.3-unit pull-back.
            if (Physics.SphereCast(base.transform.position, 0.15f, -base.transform.forward, out hit, 0.8f, LayerMasks.environmentAndObstructionsAndImpassable))
            {
                base.transform.Translate(Vector3.back * hit.distance, Space.Self);
            }
            else base.transform.Translate(Vector3.back * 0.55f, Space.Self);

            base.transform.position += new Vector3(0, 0.5f, 0);
            transform.LookAt(victim.headCenter.position);

            endPos = transform.position;
            endRot = transform.rotation;
            camera.fov = startFov = gameCamera.camera.fov;
            endFov = 60;
            // from and to are both 1, so every TweeningTime call passes 1 and the camera lands on
            // endPos, endRot and endFov within 0.01 seconds regardless of time scale; each branch
            // below ends the same way.
            iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 1, "time", 0.01f, "easetype", iTween.EaseType.linear, "ignoretimescale", true, "onupdate", "TweeningTime", "onupdatetarget", gameObject, "oncomplete", "TweeningDone", "oncompletetarget", gameObject));
        }
        else if(deathAction.damType == Character.damageType.defusal)
        {
            // Sets shooter, the nearest bomb cell and Defusal mode; the pivot offset then depends
            // only on the shooter's scale, matching the crouching gunshot values.
            BombDefusalDeathCam(deathAction.shooter, deathAction.bomb);

            startPos = gameCamera.transform.position;
            startRot = gameCamera.transform.rotation;
            if (shooter.transform.localScale.x > 0.5f)
            {
                shooter.internalCameraPivot.localPosition = new Vector3(0.124f,0.72f,-0.54f);
            }
            else
            {
                shooter.internalCameraPivot.localPosition = new Vector3(0.31f,1.8f,-1.35f);
            }
            endPos = shooter.internalCameraPivot.position;
            endRot = shooter.internalCameraPivot.rotation;

            // The camera is put back at the game camera's pose so the tween starts from there.
            transform.position = startPos;
            transform.rotation = startRot;
            camera.fov = startFov = gameCamera.camera.fov;
            endFov = 60;
            iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 1, "time", 0.01f, "easetype", iTween.EaseType.linear, "ignoretimescale", true, "onupdate", "TweeningTime", "onupdatetarget", gameObject, "oncomplete", "TweeningDone", "oncompletetarget", gameObject));
        }
        else if(deathAction.damType == Character.damageType.grenade || deathAction.damType == Character.damageType.breach)
        {
            GrenadeDeathCam(deathAction.victim, deathAction.grenadePos);

            startPos = gameCamera.transform.position;
            startRot = gameCamera.transform.rotation;

            // Starts 2 units above the victim facing the grenade, shifts 0.5 in world x and -1.5
            // in world z, and re-aims at the grenade; that pose becomes the target and the camera
            // is reset to the game camera's pose.
            transform.position = victim.transform.position + new Vector3(0,2,0);
            transform.LookAt(deathAction.grenadePos);
            transform.Translate(0.5f, 0, -1.5f, Space.World);
            transform.LookAt(deathAction.grenadePos);

            endPos = transform.position;
            endRot = transform.rotation;

            transform.position = startPos;
            transform.rotation = startRot;
            camera.fov = startFov = gameCamera.camera.fov;
            endFov = 90;
            iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 1, "time", 0.01f, "easetype", iTween.EaseType.linear, "ignoretimescale", true, "onupdate", "TweeningTime", "onupdatetarget", gameObject, "oncomplete", "TweeningDone", "oncompletetarget", gameObject));
        }
        else if(deathAction.damType == Character.damageType.sniper)
        {
            SniperDeathCam(deathAction.victim);

            startPos = gameCamera.transform.position;
            startRot = gameCamera.transform.rotation;

            // Facing the victim's pivot direction, turned 180 degrees about world up and moved 2.5
            // back along its own view, the camera ends 2.5 units ahead of the victim's facing, 0.6
            // units up, looking back at it.
            transform.position = endPos = victim.transform.position + new Vector3(0,0.6f,0);
            transform.rotation = endRot = victim.internalCameraPivot.rotation;
            transform.Rotate(0,180,0, Space.World);
            transform.Translate(0, 0, -2.5f, Space.Self);

            endPos = transform.position;
            endRot = transform.rotation;

            transform.position = startPos;
            transform.rotation = startRot;
            camera.fov = startFov = gameCamera.camera.fov;
            endFov = 60;
            iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 1, "time", 0.01f, "easetype", iTween.EaseType.linear, "ignoretimescale", true, "onupdate", "TweeningTime", "onupdatetarget", gameObject, "oncomplete", "TweeningDone", "oncompletetarget", gameObject));
        }
    }

    /// <summary>
    /// Each DeathCam method stores its subjects, sets the mode and linecastOrigin; Init calls one
    /// first and then reads the fields it set.
    /// </summary>
    public void GunshotDeathCam(Character _shooter, Character _victim)
    {
        shooter = _shooter;
        victim = _victim;

        actionCamMode = ActionCamMode.Gunshot;

        linecastOrigin = shooter.transform.position + new Vector3(0,2.2f,0);
    }

    public void BombDefusalDeathCam(Character _shooter, Bomb b)
    {
        shooter = _shooter;
        bomb = b;
        // Needs at least one grid cell; keeps the cell nearest the shooter by
        // GridCell.LinearDistanceBetweenCells, the earliest one on ties.
        bombCell = b.myGridCells[0];
        float min = GridCell.LinearDistanceBetweenCells(bombCell, shooter.MyGridCell);
        for(int i = 1; i < b.myGridCells.Count; i++)
        {
            float next = GridCell.LinearDistanceBetweenCells(b.myGridCells[i], shooter.MyGridCell);
            if(next < min)
            {
                min = next;
                bombCell = b.myGridCells[i];
            }
        }

        actionCamMode = ActionCamMode.Defusal;

        linecastOrigin = shooter.transform.position + new Vector3(0,2.2f,0);
    }

    public void GrenadeDeathCam(Character _victim, Vector3 _grenadePosition)
    {
        victim = _victim;
        grenadePosition = _grenadePosition;

        actionCamMode = ActionCamMode.Grenade;

        linecastOrigin = victim.transform.position + new Vector3(0,2.2f,0);
    }

    public void SniperDeathCam(Character _victim)
    {
        victim = _victim;

        actionCamMode = ActionCamMode.Sniper;

        linecastOrigin = victim.transform.position + new Vector3(0,2.2f,0);
    }
}
