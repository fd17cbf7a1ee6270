/*
 * Base for per-character AI driven by frame ticks, game steps, rounds and turns; the defaults do
 * nothing but toggle takingAction.
 */
using UnityEngine;

public class CharacterAI {

	public float timer;
	public bool takingAction;
	public bool ableToShoot;
	public CharacterPlacement endPlace;
	public bool actsWhileDead;
	public bool defusingBomb;
	
	public CharacterAI(){
	}
	
	public virtual void nextFrameTick(){
		
	}
	
	public virtual void doneNextFrameTick(){
		
	}
	
	
	public virtual void nextGameStep(){
	}
	
	/// <summary>
	/// takingAction stays true from beginRound until endAction.
	/// </summary>
	public virtual void beginRound(){
		takingAction = true;
	}
	
	public virtual void endAction(){
		takingAction = false;
	}
	
	public virtual void endTurn(){
		
	}
	
	public virtual void onDeath(){
	}
}
