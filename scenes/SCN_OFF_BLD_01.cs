// The small mission level (an office building): a street, a front door into two rooms joined by an inner door, cover,
// two enemies, a bomb (for bomb defusal) and the street to get out to (for extraction).
using UnityEngine;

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
		MissionLevel.AddRoom("Office", 7, 3, 13, 11, new Vector2(7, 7));
		GameManager.InsertionPoint front = MissionLevel.AddDoor(6, 3, 0f, new Vector2(5, 2), new Vector2(4, 2), new Vector2(7, 2), new Vector2(8, 2), new Vector2(6, 1));
		front.allowExplosiveBreach = true;
		front.allowLockpickBreach = true;
		front.allowShotgunBreach = true;
		EnemySpawnPoint lobby = MissionLevel.AddEnemy(4, 9, 180f);
		EnemySpawnPoint office = MissionLevel.AddEnemy(10, 8, 270f);
		MissionLevel.AddEnemyLayout(2, new EnemySpawnPoint[] {lobby, office}, new EnemySpawnPoint[0]);
		MissionLevel.AddBombLayout(1, MissionLevel.AddBomb(10, 9, 12, 11, 10f));
		MissionLevel.levelManager.bombSpawnEnemyTypes.Add(MissionLevel.AddEnemy(12, 4, 270f));
		MissionLevel.AddExtraction(MissionLevel.AddZone("Street", 0, 0, 13, 2), 180f, new Vector2(3, 4), new Vector2(4, 4), new Vector2(5, 4), new Vector2(6, 4));
		MissionLevel.Finish();
	}
}
