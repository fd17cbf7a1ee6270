/*
 * Blinds a character for a set time through the character's own inflict and recover calls; the
 * base class's frame countdown triggers recovery once the duration reaches zero.
 */
using UnityEngine;

public class TemporaryBlindness : StatusEffect
{
    public TemporaryBlindness(Character guyAffected, float lastsFor)
    {
        affectedGuy = guyAffected;
        duration = lastsFor;

        neverEnds = false;
        initialEffect();
    }

    public override void initialEffect()
    {
        base.initialEffect();
        affectedGuy.inflictBlindness();
    }

    public override void runFrameTick()
    {
        base.runFrameTick();
    }

    public override void effectComplete()
    {
        base.effectComplete();

        affectedGuy.recoverBlindness();
    }
}
