/*
 * Shifts a character's accuracy rating by a fixed amount until the timed duration runs out, then
 * removes the shift.
 */
using UnityEngine;

public class AccuracyModifier : StatusEffect {
	public int modAmount;
	public AccuracyModifier( Character guyAffected, int mod, float lastsFor ) {
		affectedGuy = guyAffected;
		modAmount = mod;
		duration = lastsFor;
		neverEnds = false;
		initialEffect();
	}
	
	public override void initialEffect () {
		base.initialEffect ();
		
		affectedGuy.myInfo.accuracy.rating += modAmount;
		if ( affectedGuy.myInfo.accuracy.rating <= 0 ) {
			// Floor at 1: rating 10 with mod -15 gives -5, so modAmount becomes -9 and rating 1,
			// and removal restores 10.
			modAmount -= (affectedGuy.myInfo.accuracy.rating - 1);
			affectedGuy.myInfo.accuracy.rating = 1;
		}
	}

	public override void runFrameTick () {
		base.runFrameTick ();
	}

	public override void effectComplete () {
		base.effectComplete ();
		
		affectedGuy.myInfo.accuracy.rating -= modAmount;
	}
}
