/*
 * Immobilizes a character for a set time and lets the base class's per-frame countdown trigger
 * recovery when the duration runs out.
 */
using UnityEngine;

public class TemporaryImmobility : StatusEffect {
	public TemporaryImmobility( Character guyAffected, float lastsFor ) {
		affectedGuy = guyAffected;
		duration = lastsFor;
		
		neverEnds = false;
		initialEffect();
	}

	public override void initialEffect () {
		base.initialEffect ();
		affectedGuy.inflictImmobility();
	}

	public override void runFrameTick () {
		base.runFrameTick ();
	}

	public override void effectComplete () {
		base.effectComplete ();
		
		affectedGuy.recoverFromImmobility();
	}
	
}
