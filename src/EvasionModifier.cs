/*
 * Shifts a character's evasion rating by a fixed amount for a timed duration and takes the shift
 * back when the base countdown completes.
 */
using UnityEngine;

public class EvasionModifier : StatusEffect
{
    public int modAmount;
    public EvasionModifier( Character guyAffected, int mod, float lastsFor )
    {
        affectedGuy = guyAffected;
        modAmount = mod;
        duration = lastsFor;
        neverEnds = false;
        initialEffect();
    }

    public override void initialEffect()
    {
        base.initialEffect();

        affectedGuy.myInfo.evasion.rating += modAmount;
        if ( affectedGuy.myInfo.evasion.rating <= 0 )
        {
            // Keeps evasion at least 1: rating 4 with mod -6 gives -2, so modAmount becomes -3 and
            // removal adds 3 back.
            modAmount -= ( affectedGuy.myInfo.evasion.rating - 1 );
            affectedGuy.myInfo.evasion.rating = 1;
        }
    }

    public override void runFrameTick()
    {
        base.runFrameTick();
    }

    public override void effectComplete()
    {
        base.effectComplete();

        affectedGuy.myInfo.evasion.rating -= modAmount;
    }
}
