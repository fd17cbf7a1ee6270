using UnityEngine;
using System.Collections.Generic;

public class AlertAllEnemiesMissionEvent : MissionEvent {
	public bool gainsFullKnowledge;
	public bool onlyAlertsEnemiesInSpecifiedZones;
	public Zone[] zonesToAlertEnemies;

	public override void eventStarted ()
	{
		base.eventStarted ();
		this.isRunning = false;
		this.isDone = true;

		// First collate all player characters that are in the zone's triggering experience.
		List<PlayerCharacter> playersIn = new List<PlayerCharacter>();

		foreach (PlayerCharacter playa in GameManager.m.playerCharacters) {
			if (playa.isOutOfTheGame()) {
				continue;
			}
			foreach (Zone zz in this.zonesThatTrigger) {
				if (zz.IsCharacterInZone (playa)) {
					playersIn.Add (playa);
					break;
				}
			}
		}

		// Now have every enemy that is not dead become alerted and see those players.
		foreach (EnemyCharacter em in GameManager.m.enemyCharacters) {
			if (em.isDead ()) {
				continue;
			}
			bool alertThisMofo = false;
			if (this.onlyAlertsEnemiesInSpecifiedZones) {
				foreach (Zone z in this.zonesToAlertEnemies) {
					if (z.IsCharacterInZone (em)) {
						alertThisMofo = true;
					}
				}
			} else {
				alertThisMofo = true;
			}
			if (alertThisMofo) {
				em.becomeAlerted ();
				foreach (PlayerCharacter playa in playersIn) {
					em.knowledge.seeSoldier (playa, gainsFullKnowledge);
				}
			}
		}

	}

}
