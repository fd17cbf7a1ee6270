/*
 * Records a game turn by turn and plays it back. Each turn holds its own events, timer events and
 * character waypoint paths. StartNewTurn must run before anything is added, since every accessor
 * indexes the current turn. FinishedRecordingTurn rewinds the playback cursors to zero, and
 * ProcessEvents and ProcessTimerEvents then fire entries once currentPlaybackTime, counted in
 * ticks, reaches their start frame. A separate list tracks GameObjects for destroyOnReplay to
 * remove.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameRecording : MonoBehaviour {
	List<GameObject> objectsToDestroyOnReplay;
	public static float recordingDeltaTime;
	public static int ticksPerSecond = 30;
	/// <summary>
	/// Stays -1 until the first StartNewTurn; CurrentTurn throws while it is -1.
	/// </summary>
	private int currentTurn = -1;
	//Info that is constant for the game.
	public RecGameStartInfo gameInfo;
	//Turn Infos
	public List<RecTurn> turns;
	public RecEndResult endResult;
	//Replay State
	[System.NonSerialized]
	public int currentEventIndex = -1;
	[System.NonSerialized]
	public int currentTimerEventIndex = -1;
	public static float realTurnStartTime;

	//Intended to be used for playback.
	public float currentPlaybackTime;

	public RecTurn CurrentTurn {
		get {
			return turns[currentTurn];
		}
	}

	public float VirtualTotalTime {
		get {
			// Turn 2 with round time 1.5 gives 2*5 + 1.5 = 11.5.
			return currentTurn*5 + GameManager.m.currRoundTime;
		}
	}

	public float VirtualPlaybackTime {
		get {
			// currentPlaybackTime is in ticks, so turn 2 at tick 45 gives 10 + 45/30 = 11.5,
			// matching VirtualTotalTime.
			return currentTurn*5 + currentPlaybackTime*recordingDeltaTime;
		}
	}

	// Use this for initialization
	void Awake () {
		// At 30 ticks per second this is about 0.0333 seconds per tick.
		recordingDeltaTime = 1f / ticksPerSecond;
		turns = new List<RecTurn>();
		objectsToDestroyOnReplay = new List<GameObject>();
	}

	public void StartNewTurn() {
		currentTurn++;
		turns.Add(new RecTurn(currentTurn));
	}

	public void FinishedRecordingTurn() {
		currentEventIndex=0;
		currentTimerEventIndex=0;
	}

	public void ProcessEvents() {
		while(currentEventIndex < CurrentTurn.events.Count) {
			// Events are taken as sorted by startFrame, and playback time is truncated to a whole
			// frame. The loop stops at the first future event, so each event runs once.
			if(CurrentTurn.events[currentEventIndex].startFrame <= (int)currentPlaybackTime) {
				CurrentTurn.events[currentEventIndex].execute();
			} else if(CurrentTurn.events[currentEventIndex].startFrame > (int)currentPlaybackTime){
				break;
			}
			currentEventIndex++;
		}
	}

	public void ProcessTimerEvents() {
		while(currentTimerEventIndex < CurrentTurn.timerEvents.Count) {
			if(CurrentTurn.timerEvents[currentTimerEventIndex].startFrame <= (int)currentPlaybackTime) {
				CurrentTurn.timerEvents[currentTimerEventIndex].start();
				// A timer that starts here is also ticked later in this same call.
				CurrentTurn.activeTimerEvents.Add(CurrentTurn.timerEvents[currentTimerEventIndex]);
			} else if(CurrentTurn.timerEvents[currentTimerEventIndex].startFrame > (int)currentPlaybackTime) {
				break;
			}
			currentTimerEventIndex++;
		}

		//Tick all active.
		for(int i=0; i<CurrentTurn.activeTimerEvents.Count; i++) {
			if(!CurrentTurn.activeTimerEvents[i].hasEnded) {
				CurrentTurn.activeTimerEvents[i].tick();
			}
		}
	}

	public void AddEvent(RecEvent newEvent) {
		if(currentTurn < 0) {
			return;
		}
		CurrentTurn.events.Add(newEvent);
	}

	public void AddTimerEvent(RecTimerEvent newTimerEvent) {
		if(currentTurn < 0) {
			return;
		}
		CurrentTurn.timerEvents.Add(newTimerEvent);
	}

	public void UpdateCharacterState(Character.alignment alignment, int recId, GridCell gC, float locX, float locZ, float moveDir, float viewDir, Character.CharAnimState animState) {
		if(alignment == Character.alignment.player) {
			// recId indexes straight into the path lists, so that path must already exist for this
			// turn.
			CurrentTurn.playerPaths[recId].waypoints.Add(new RecWaypoint(gC, locX, locZ, moveDir, viewDir, animState));
		} else {
			CurrentTurn.enemyPaths[recId].waypoints.Add(new RecWaypoint(gC, locX, locZ, moveDir, viewDir, animState));
		}
	}

	public void AddEndGameCharacterState(Character.alignment alignment, int recId) {
		if(alignment == Character.alignment.player) {
			// Needs at least one recorded waypoint, or Count-1 is -1 and the index fails.
			RecWaypoint lastWP = CurrentTurn.playerPaths[recId].waypoints[CurrentTurn.playerPaths[recId].waypoints.Count-1];
			lastWP.myAnimState._isMoving = false;
			lastWP.myAnimState._isSprinting = false;
			// Appends a final stopped pose at the last position. The player branch also clears
			// sprinting, but the enemy branch only clears moving.
			CurrentTurn.playerPaths[recId].waypoints.Add(new RecWaypoint(lastWP.gridCell, lastWP.locX, lastWP.locZ, lastWP.directionOfMove, lastWP.directionOfView, lastWP.myAnimState));
		} else {
			RecWaypoint lastWP = CurrentTurn.enemyPaths[recId].waypoints[CurrentTurn.enemyPaths[recId].waypoints.Count-1];
			lastWP.myAnimState._isMoving = false;
			CurrentTurn.enemyPaths[recId].waypoints.Add(new RecWaypoint(lastWP.gridCell, lastWP.locX, lastWP.locZ, lastWP.directionOfMove, lastWP.directionOfView, lastWP.myAnimState));
		}
	}

	public void destroyOnReplay() {
		if(objectsToDestroyOnReplay != null) {
			foreach(GameObject g in objectsToDestroyOnReplay) {
				// Skips objects that Unity has already destroyed.
				if(g != null) {
					Destroy(g);
				}
			}
		}
		clearObjectsToDestroyOnReplay();
	}

	public void addObjectToDestroyOnReplay(GameObject g) {
		if(objectsToDestroyOnReplay == null) {
			objectsToDestroyOnReplay = new List<GameObject>();
		}
		objectsToDestroyOnReplay.Add(g);
	}

	public void clearObjectsToDestroyOnReplay() {
		objectsToDestroyOnReplay.Clear();
	}
}
