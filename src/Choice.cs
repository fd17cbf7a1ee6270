/*
 * Base for a tactic's decision step: every hook does nothing, and confirming is allowed unless a
 * subclass overrides legalToConfirm.
 */
using UnityEngine;

public class Choice {
	
	public Tactic parentTactic;
	
	public bool choiceMade;
	
	public Choice() {
		
	}
	
	public virtual void initialize() {
		
	}
	
	public virtual void checkChoice() {
		
	}
	
	public virtual void choiceConfirmed( bool confirmAudio = true ) {
		
	}
	
	public virtual void choiceCanceled() {
		
	}
	
	public virtual bool legalToConfirm() {
		return true;
	}
	
	public virtual void drawGizmos() {
		
	}
}
