/// <summary>
/// Shifts a character's special rating by a fixed amount until the timed duration expires, never
/// leaving it below 1. Rating 3 with mod -5 ends at 1 and modAmount becomes -2, so completion
/// restores exactly 3.
/// </summary>
public class SpecialModifier : StatusEffect
{
    public int modAmount;
    public SpecialModifier(Character guyAffected, int mod, float lastsFor)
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

        affectedGuy.myInfo.special.rating += modAmount;
        if (affectedGuy.myInfo.special.rating <= 0)
        {
            modAmount -= (affectedGuy.myInfo.special.rating - 1);
            affectedGuy.myInfo.special.rating = 1;
        }
    }

    public override void runFrameTick()
    {
        base.runFrameTick();
    }

    public override void effectComplete()
    {
        base.effectComplete();

        affectedGuy.myInfo.special.rating -= modAmount;
    }
}
