/*
 * Base for enemy behaviors; subclasses override the condition check and the AI factory, and every
 * default refuses.
 */
using UnityEngine;

public class Behavior {
	
	public EnemyCharacter character;
	
	public Behavior() {
	}
	
	public virtual bool isDoable(){
		return false;
	}
	
	public virtual bool areConditionsMet(){
		return false;
	}
	
	public virtual CharacterAI aiToApply(){
		return null;
	}
	
	/// <summary>
	/// Stores the result even when null, which clears any earlier AI, and reports whether one was
	/// set.
	/// </summary>
	public virtual bool applyAItoCharacter(){
		character.myAI = aiToApply();
		return character.myAI != null;
	}
}
