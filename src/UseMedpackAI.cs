/*
 * Heals a list of characters with the caster's selected medpack: beginRound applies every heal at
 * once and blocks shooting, and nextFrameTick lifts the block once the round time reaches the heal
 * interval, turning a caster next to a bomb back to defusing.
 */
using UnityEngine;
using System.Collections.Generic;

public class UseMedpackAI : CharacterAI {

	public PlayerCharacter caster;
	public List<Character> affectedCharacters;
	public EquipmentPiece medpack;
	public float healSpeed;

	public UseMedpackAI (PlayerCharacter _caster, List<Character> _affectedCharacters) {
		caster = _caster;
		affectedCharacters = _affectedCharacters;
	}

	public override void beginRound () {
		base.beginRound();
		PostActionPopup.consumablesUsed ++;
		caster.isDefusing = false;
		medpack = caster.SelectedItem;
		if (medpack.consumableType == EquipmentPiece.ConsumableType.LargeMedpack) {
			PostActionPopup.advmedpackUsed ++;
		} else {
			PostActionPopup.medpackUsed ++;
		}
		caster.SelectedItem = null;

		// Non-medics heal with a fixed strength of 25; medics use their modified special stat.
		int strengthToUse = 25; // default
		if (caster.isMedic()) {
			strengthToUse = caster.ModifiedSpecial();
		}
		ableToShoot = false;

		foreach (Character target in affectedCharacters) {
			float healingInterval = Statistics.healSpeed(strengthToUse);
			healSpeed = healingInterval;
			// The heal is a fraction of the target's maximum health: a factor of 0.4 on 150 max
			// health heals 60.
			int healAmount = Mathf.RoundToInt(Statistics.healAmount(strengthToUse, medpack.medpackStrength) * target.maxHealth);
			target.healDamage(healAmount);
			GameManager.m.gameRecording.AddEvent(new RecEventMedpackUsed(target, healAmount));
		}
	}

	public override void nextFrameTick () {
		// Runs once, when the round time first reaches healSpeed; if the caster resumes defusing,
		// the early return skips the base tick for that frame.
		if (GameManager.m.currRoundTime >= healSpeed && !ableToShoot) {
			ableToShoot = true;
			if (GameManager.m.doingBombDefusal() && caster.isPlayer()) {
				foreach (Bomb bomb in GameManager.m.bombs) {
					if (bomb.isCellAdjacent(caster.MyGridCell)) {
						caster.isDefusing = true;
						foreach (GridCell bombCell in bomb.myGridCells) {
							if (GridCell.LinearDistanceBetweenCells(bombCell, caster.MyGridCell) < 1.1f) {
								caster.directionOfView = caster.MyGridCell.angleToFaceCell(bombCell);
								caster.desiredDirectionOfView = caster.directionOfView;
								break;
							}
						}
						return;
					}
				}
			}
		}
		base.nextFrameTick();
	}

	public override void endTurn () {
		base.endTurn();
	}
}
