// The office's room 6, the level the trade-show start screens load: one room behind a door off the street and two
// enemies on every difficulty.
using UnityEngine;

public static class Scene_SCN_OFF_RM06
{
	public static void Setup()
	{
		MissionLevel.Begin(new string[] {
			"0000000000",
			"0000000000",
			"0000000000",
			"2222322222",
			"2000000002",
			"2000000002",
			"2000000002",
			"2000000002",
			"2222222222",
		});
		MissionLevel.AddRoom("Room", 0, 3, 9, 8, new Vector2(4, 3));
		MissionLevel.AddDoor(4, 3, 0f, new Vector2(3, 2), new Vector2(2, 2), new Vector2(5, 2), new Vector2(6, 2));
		MissionLevel.AddEnemyLayout(2, new EnemySpawnPoint[] {MissionLevel.AddEnemy(2, 7, 180f), MissionLevel.AddEnemy(7, 7, 180f)}, new EnemySpawnPoint[0]);
		MissionLevel.Finish();
	}
}
