/// <summary>
/// Lowers a character's accuracy and evasion by the same amount for a number of turns. It stores
/// the negated amount so removal adds it back. There is no floor, so modAmount 5 turns ratings 40
/// and 3 into 35 and -2.
/// </summary>
public class IntimidatedStatus : StatusEffect
{
    public int accuracyModAmount;
    public int evasionModAmount;

    public IntimidatedStatus(Character guyAffected, int modAmount, int turnsToLast)
    {
        affectedGuy = guyAffected;

        accuracyModAmount = -modAmount;
        evasionModAmount = -modAmount;

        turnDuration = turnsToLast;
        neverEnds = false;

        initialEffect();
    }

    public override void initialEffect()
    {
        base.initialEffect();

        affectedGuy.myInfo.accuracy.rating += accuracyModAmount;
        affectedGuy.myInfo.evasion.rating += evasionModAmount;
    }

    public override void effectComplete()
    {
        base.effectComplete();

        affectedGuy.myInfo.accuracy.rating -= accuracyModAmount;
        affectedGuy.myInfo.evasion.rating -= evasionModAmount;
    }
}
