/*
 * Temporarily raises an enemy's cell and angle fuzziness weights. When the timed duration expires,
 * it lowers them by the same amounts and records an event in the game recording.
 */
using UnityEngine;

public class TemporaryFuzziness : StatusEffect {
	public float modCellAmount;
	public float modAngleAmount;
	/// <summary>
	/// Typed copy of affectedGuy, needed to reach personality.
	/// </summary>
	EnemyCharacter enemyAffected;
	
	public TemporaryFuzziness( EnemyCharacter guyAffected, float _modCellAmount, float _modAngleAmount, float lastsFor ) {
		affectedGuy = guyAffected;
		enemyAffected = guyAffected;
		modCellAmount = _modCellAmount;
		modAngleAmount = _modAngleAmount;
		duration = lastsFor;
		
		neverEnds = false;
		initialEffect();
	}
	
	public override void initialEffect () {
		base.initialEffect ();
		
		enemyAffected.personality.cellFuzzinessWeight += modCellAmount;
		enemyAffected.personality.angleFuzzinessWeight += modAngleAmount;
	}
	
	public override void runFrameTick () {
		base.runFrameTick ();
	}
	
	public override void effectComplete () {
		base.effectComplete ();
		
		enemyAffected.personality.cellFuzzinessWeight -= modCellAmount;
		enemyAffected.personality.angleFuzzinessWeight -= modAngleAmount;
		
		// Logged only after both weights are restored.
		GameManager.m.gameRecording.AddEvent( new RecEventBecomeConfused( enemyAffected, false ) );
	}
}
