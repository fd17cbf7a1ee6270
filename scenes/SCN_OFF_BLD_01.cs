// The small mission level (an office building): a street, a front door into two rooms joined by an inner door, cover,
// two to four enemies by difficulty (the office's on patrol), an event alerting the office's enemies when the squad
// enters it, a bomb and its waves (for bomb defusal) and the street to get out to (for extraction).
using UnityEngine;
using System.Collections.Generic;

public static class Scene_SCN_OFF_BLD_01
{
	public static void Setup()
	{
		MissionLevel.Begin(new string[] {
			"00000000000000",
			"00000000000000",
			"00000000000000",
			"22222232222222",
			"20000002000002",
			"20000002000002",
			"20010002000102",
			"20000003000002",
			"20000002000002",
			"20000002000002",
			"20000002000002",
			"22222222222222",
		});
		MissionLevel.AddRoom("Lobby", 0, 3, 7, 11, new Vector2(6, 3), new Vector2(7, 7));
		Room office = MissionLevel.AddRoom("Office", 7, 3, 13, 11, new Vector2(7, 7));
		GameManager.InsertionPoint front = MissionLevel.AddDoor(6, 3, 0f, new Vector2(5, 2), new Vector2(4, 2), new Vector2(7, 2), new Vector2(8, 2), new Vector2(6, 1));
		front.allowExplosiveBreach = true;
		front.allowLockpickBreach = true;
		front.allowShotgunBreach = true;
		// where alerted enemies hold: behind the crates, in the corners watching the doors
		MissionLevel.AddTacticalPosition(3, 7, 180f);
		MissionLevel.AddTacticalPosition(1, 10, 135f).isCorner = true;
		MissionLevel.AddTacticalPosition(6, 10, 180f);
		MissionLevel.AddTacticalPosition(12, 6, 270f);
		MissionLevel.AddTacticalPosition(12, 10, 225f).isCorner = true;
		MissionLevel.AddTacticalPosition(9, 10, 225f);
		// one enemy a room; on hard one more, on very hard two more
		EnemySpawnPoint[] rooms = {MissionLevel.AddEnemy(4, 9, 180f), MissionLevel.AddEnemy(10, 8, 270f)};
		EnemySpawnPoint[] more = {MissionLevel.AddEnemy(1, 10, 135f), MissionLevel.AddEnemy(12, 10, 225f)};
		// the office's enemy walks from his post to the far corner and back while unalerted
		rooms[1].patrolInfo = new EnemyCharacter.PatrolInfo();
		rooms[1].patrolInfo.doesPatrol = true;
		rooms[1].patrolInfo.patrolPoints = new PatrolPoint[] {MissionLevel.AddPatrolPoint(9, 10, 270f), MissionLevel.AddPatrolPoint(10, 8, 270f)};
		MissionLevel.AddEnemyLayout(2, rooms, new EnemySpawnPoint[0], 1, 2, 3);
		MissionLevel.AddEnemyLayout(3, rooms, more, 4);
		MissionLevel.AddEnemyLayout(4, rooms, more, 5);
		// on every difficulty: the squad entering the office alerts the enemies there
		AlertAllEnemiesMissionEvent alert = new GameObject("AlertOffice").AddComponent<AlertAllEnemiesMissionEvent>();
		alert.howTriggered = MissionEvent.TriggerType.playerEntersZone;
		alert.zonesThatTrigger = new List<Zone> {office};
		alert.onlyAlertsEnemiesInSpecifiedZones = true;
		alert.zonesToAlertEnemies = new Zone[] {office};
		LevelManager lm = MissionLevel.levelManager;
		lm.eventsVeryEasy = lm.eventsEasy = lm.eventsMedium = lm.eventsHard = lm.eventsVeryHard = new MissionEvent[] {alert};
		MissionLevel.AddBombLayout(1, MissionLevel.AddBomb(10, 9, 12, 11, 10f));
		// the waves that come for the defusers (up to five a wave on very hard): along the lobby's far wall, through the inner door
		for (int z = 4; z <= 8; z++) {
			MissionLevel.levelManager.bombSpawnEnemyTypes.Add(MissionLevel.AddEnemy(1, z, 90f));
		}
		// extraction: the squad starts at the back of the office, out of the enemies' sight, and fights its way out to the street
		MissionLevel.AddExtraction(MissionLevel.AddZone("Street", 0, 0, 13, 2), 270f, new Vector2(11, 4), new Vector2(12, 4), new Vector2(11, 5), new Vector2(12, 5));
		MissionLevel.Finish();
	}
}
