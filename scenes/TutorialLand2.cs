// The scene TutorialLand2: the training mission. A building with one door: the squad stacks outside it, breaches into
// the entry room, takes cover there, looks where it is told, then goes through the inner door into the back room and its
// one enemy. TutorialManager talks the player through it; the GameManager gives each soldier, each turn, the path the
// tutorial wants (ChooseTutorialPath) from tutorialPaths.
using UnityEngine;
using System.Collections.Generic;

public static class Scene_TutorialLand2
{
	public static void Setup()
	{
		PlayerValues.tutorialMode = true;
		GameManager.currGameMode = GameManager.GameMode.TerroristHunt;
		GameManager.useUav = false;
		GameManager gm = MissionLevel.Begin(new string[] {
			"00000000000000",
			"00000000000000",
			"00000000000000",
			"22222232222222",
			"20000000000002",
			"20000000000002",
			"20000000000002",
			"20010000001002",
			"20000000000002",
			"22222232222222",
			"20000000000002",
			"20000000000002",
			"20000000000002",
			"22222222222222",
		});
		MissionLevel.AddRoom("Entry", 1, 4, 12, 8, new Vector2(6, 3), new Vector2(6, 9));
		MissionLevel.AddRoom("Back", 1, 10, 12, 12, new Vector2(6, 9));
		MissionLevel.AddDoor(6, 3, 0f, new Vector2(5, 2), new Vector2(4, 2), new Vector2(7, 2), new Vector2(8, 2), new Vector2(6, 1));
		EnemySpawnPoint guard = MissionLevel.AddEnemy(11, 12, 90f);
		MissionLevel.AddEnemyLayout(1, new EnemySpawnPoint[] {guard}, new EnemySpawnPoint[0]);

		// each turn, soldiers 0 to 3 (the tutorial takes them from 3 down): where the tutorial wants them, and facing where
		gm.tutorialPaths = new ChooseTutorialPath.TutorialPathSettings[] {
			// turn 1: through the door into the entry room
			Goal(7, 6, 0f, true), Goal(5, 6, 0f, true), Goal(8, 5, 0f, true), Goal(4, 5, 0f, true),
			// turn 2: cover (half behind the crates for 0 and 2, full against the inner wall for 1 and 3)
			Goal(3, 6, 0f, true), Goal(8, 8, 0f, true), Goal(10, 6, 0f, true), Goal(4, 8, 0f, true),
			// turn 3: face the inner door
			Goal(4, 7, 45f, false), Goal(7, 8, 315f, false), Goal(9, 8, 315f, false), Goal(5, 8, 45f, false),
			// turn 4: stop in the inner door looking in, then into the back room
			Goal(7, 11, 90f, false), Goal(5, 11, 270f, false), Goal(8, 10, 45f, false), Goal(4, 10, 270f, false),
		};
		for (int i = 12; i < 16; i++) {
			gm.tutorialPaths[i].midLineRotations = new List<CharacterPlacement>();
			gm.tutorialPaths[i].midLineRotations.Add(new CharacterPlacement(MissionLevel.gridManager.getCell(6, 9), 0f));
		}

		TutorialManager tm = new GameObject("TutorialManager").AddComponent<TutorialManager>();
		tm.insertionPoint = 0;
		tm.messageBox = new GameObject("TutorialMessage");
		tm.tutorialText = tm.messageBox.AddComponent<TextMesh>();
		tm.tutorialText.text = "Move the camera (W A S D), turn it (Q E) and zoom it (mouse wheel).";
		GameObject ghost = new GameObject("GhostRotation");
		ghost.AddComponent<MeshFilter>();
		tm.ghostRotation = ghost.AddComponent<MeshRenderer>();
		tm.ghostRotation.transform.position = new Vector3(0, 500, 0);
		tm.cellRadius = new GameObject("CellRadius").transform;
		tm.cellRadius.position = new Vector3(0, 500, 0);

		MissionLevel.Finish();
	}

	static ChooseTutorialPath.TutorialPathSettings Goal(int x, int z, float rotation, bool autoRotate)
	{
		ChooseTutorialPath.TutorialPathSettings tps = new ChooseTutorialPath.TutorialPathSettings();
		tps.goalCell = new Vector2(x, z);
		tps.goalCellRotation = rotation;
		tps.autoRotate = autoRotate;
		return tps;
	}
}
