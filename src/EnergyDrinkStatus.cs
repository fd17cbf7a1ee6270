/*
 * Applies a drink's stat bonuses to one character, takes its turn count from the same settings,
 * and subtracts the same bonuses when the effect completes.
 */
using UnityEngine;

public class EnergyDrinkStatus : StatusEffect
{
    /// <summary>
    /// Serializable so the bonus amounts and duration can be set as data; durationInTurns defaults
    /// to 1.
    /// </summary>
    [System.Serializable]
    public class EnergyDrinkEffects
    {
        public int speedBonus;
        public int accuracyBonus;
        public int reactionBonus;
        public int specialBonus;
        public int evasionBonus;

        public int durationInTurns = 1;
    }

    public EnergyDrinkEffects energyDrinkEffects;

    public EnergyDrinkStatus(Character c, EnergyDrinkEffects effects)
    {
        affectedGuy = c;
        energyDrinkEffects = effects;

        initialEffect();

        ScDebug.Log(c.myInfo.FullName + " chugged a big ol drank!");
    }

    public override void initialEffect()
    {
        base.initialEffect();

        // Only speed, accuracy and special change here, with no floor, so effectComplete reverses
        // them exactly.
        affectedGuy.myInfo.speed.rating += energyDrinkEffects.speedBonus;
        affectedGuy.myInfo.accuracy.rating += energyDrinkEffects.accuracyBonus;
        affectedGuy.myInfo.special.rating += energyDrinkEffects.specialBonus;

        turnDuration = energyDrinkEffects.durationInTurns;
    }

    public override void endTurn()
    {
        base.endTurn();
    }

    public override void effectComplete()
    {
        base.effectComplete();

        affectedGuy.myInfo.speed.rating -= energyDrinkEffects.speedBonus;
        affectedGuy.myInfo.accuracy.rating -= energyDrinkEffects.accuracyBonus;
        affectedGuy.myInfo.special.rating -= energyDrinkEffects.specialBonus;

        // Move distance is recomputed after speed drops back.
        affectedGuy.recalculateMoveDistance();

        ScDebug.Log("drank wore off!!!");
    }
}
