/*
 * Runs one mission event as a small state machine ticked by runFrameTick: while untriggered it
 * checks its trigger each tick, once started it forwards ticks to eventRunningFrameTick, and once
 * isDone is set it ignores all further ticks. Subclasses override eventStarted,
 * eventRunningFrameTick and eventEnded to add behaviour and to set these flags themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionEvent : MonoBehaviour {

	public enum TriggerType {
		time,
		playerEntersZone,
		noSelfTrigger
	}
	public TriggerType howTriggered;

	public List<Zone> zonesThatTrigger;

	public float timeToTrigger = 15f;

	public bool isRunning = false;
	public bool isDone = false;

	// CALLED EVERY TICK! DON'T PUT ANYTHING HERE UNLESS IT WORKS STATELESSLY
	// CALLED AFTER ALL CHARACTERS/CAMERAMANAGERS HAVE BEEN UPDATED
	public virtual void runFrameTick() {

		if (this.isDone) {
			return; // NEVER DO ANYTHING MORE
		}

		if (this.isRunning) {
			this.eventRunningFrameTick();
			return;
		}

		this.checkEventTriggered();

	}

	public virtual bool isEventTriggered() {
		if (this.howTriggered == TriggerType.time) {
			// The countdown is consumed on every untriggered tick, so with 15 seconds and 0.5 per
			// tick the event fires on the 30th call.
			this.timeToTrigger -= GameRecording.recordingDeltaTime;
			if (this.timeToTrigger <= 0f) {
				return true;
			}
		}
		else if (this.howTriggered == TriggerType.playerEntersZone) {
			foreach (PlayerCharacter playerChar in GameManager.m.playerCharacters) {
				if (playerChar.isOutOfTheGame()) {
					continue;
				}
				foreach (Zone zonesTrigger in this.zonesThatTrigger) {
					if (zonesTrigger.IsCharacterInZone (playerChar)) {
						return true;
					}
				}
			}
		}

		return false;
	}

	public bool checkEventTriggered() {
		// Such events start only when other code calls eventStarted directly.
		if (this.howTriggered == TriggerType.noSelfTrigger) {
			// TRIGGERED MANUALLY! DON'T TRIGGER IT HERE
			return false;
		}
		if (this.isEventTriggered ()) {
			eventStarted ();
			return true;
		}
		return false;
	}

	public virtual void eventStarted() {
		isRunning = true;
	}

	public virtual void eventRunningFrameTick() {
	}

	public virtual void eventEnded() {
		isDone = true;
	}

	public virtual void recordTurnStartState (){
	}

	public virtual void restoreTurnStartState (){
	}

}
