using UnityEngine;

/*
 * Memory loss status effect...
 * 
 * Cancels memories of a target's location... until he comes back out of memory loss.
 * 
 */

public class TemporaryMemoryLoss : StatusEffect {
		
	EnemyCharacter enemyAffected;
	
	public TemporaryMemoryLoss( EnemyCharacter guyAffected, float lastsFor ) {
		affectedGuy = guyAffected;
		enemyAffected = guyAffected;
		duration = lastsFor;
		
		neverEnds = false;
		initialEffect();
	}
	
	public override void initialEffect () {
		base.initialEffect ();
		
		enemyAffected.knowledge.sufferMemoryLoss();
	}
	
	public override void runFrameTick () {
		base.runFrameTick ();
	}
	
	public override void effectComplete () {
		enemyAffected.knowledge.recoverFromMemoryLoss();
		base.effectComplete ();
	}
}
