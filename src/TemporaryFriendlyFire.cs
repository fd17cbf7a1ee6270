/*
 * Puts a character into its friendly-fire state for a timed duration and calls its recovery when
 * the base class's per-frame countdown completes the effect.
 */
using UnityEngine;

public class TemporaryFriendlyFire : StatusEffect
{
    public TemporaryFriendlyFire(Character guyAffected, float lastsFor)
    {
        affectedGuy = guyAffected;
        duration = lastsFor;

        neverEnds = false;
        initialEffect();
    }

    public override void initialEffect()
    {
        base.initialEffect();
        affectedGuy.inflictFriendlyFire();
    }

    public override void runFrameTick()
    {
        base.runFrameTick();
    }

    public override void effectComplete()
    {
        base.effectComplete();

        affectedGuy.recoverFromFriendlyFire();
    }
}
