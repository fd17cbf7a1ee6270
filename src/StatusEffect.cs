using UnityEngine;

public class StatusEffect {
	public Character affectedGuy;
	public float duration; //how long this effect will last a guy
	public int turnDuration;
	public bool isComplete;
	public bool neverEnds;

	public StatusEffect() {
		
	}

	public virtual void initialEffect() {
		isComplete = false; //status which determines removal from myStatusEffects list
	}
	
	public virtual void runFrameTick() {
		if ( neverEnds || isComplete ) { //if it's supposed to never end
			return; //don't do anything
		}
		duration -= GameRecording.recordingDeltaTime; //take away time from the duration
		if ( duration <= 0 ) { //if this status is run out
			effectComplete(); //complete it
		}
	}
	
	//called on each StatusEffect attached to myStatusEffects as part of char's endTurnStart
	public virtual void endTurn() {
		
	}
	
	public virtual void effectComplete() {
		isComplete = true; //marks for removal in character
	}

}
