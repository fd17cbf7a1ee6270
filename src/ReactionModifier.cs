/*
 * Shifts a character's reaction rating by a fixed amount for a timed duration and reverses it when
 * the base class's frame countdown calls effectComplete.
 */
using UnityEngine;

public class ReactionModifier : StatusEffect
{
    public int modAmount;
    public ReactionModifier( Character guyAffected, int mod, float lastsFor )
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

        affectedGuy.myInfo.reaction.rating += modAmount;
        if ( affectedGuy.myInfo.reaction.rating <= 0 )
        {
            // Clamps to 1 while recording the real change: rating 5 with mod -8 ends at 1, with
            // modAmount -4.
            modAmount -= ( affectedGuy.myInfo.reaction.rating - 1 );
            affectedGuy.myInfo.reaction.rating = 1;
        }
    }

    public override void runFrameTick()
    {
        base.runFrameTick();
    }

    public override void effectComplete()
    {
        base.effectComplete();

        affectedGuy.myInfo.reaction.rating -= modAmount;
    }
}
