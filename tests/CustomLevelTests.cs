// Custom levels: the editor on a blank level, its save and load, the shipped level played as a mission,
// and the level format's rules as CustomLevelManager.GenerateLevel and SaveLevel apply them.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots the CustomLevel scene through Open, which GameTest's constructor prepares with a
/// fresh engine, a fresh save folder and the statics as at launch; the editor then reads and writes
/// its .bncmap files in that folder.
/// </summary>
public class CustomLevelTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts with no named level and with
	/// the editor in neither blank nor play mode, whatever the last test left; Open and
	/// OpenRulesLevel set these again.
	/// </summary>
	public CustomLevelTests()
	{
		CustomLevelManager.customLevelName = null;
		LevelEditorUI.blankLevel = false;
		LevelEditorUI.playLevel = false;
	}

	/// <summary>
	/// Sets the launch settings the mission reads, with the engine's Random seeded with 7 so that
	/// spawns and shots repeat from run to run; blank boots the editor on an empty grid, and play
	/// boots straight into the mission, with no Play click needed.
	/// </summary>
	void Open(bool blank, bool play)
	{
		GameManager.currGameMode = GameManager.GameMode.TerroristHunt;
		GameManager.useUav = false;
		GameManager.dbnoMode = false;
		GameManager.difficulty = 3;
		PlayerValues.currSquadInfo = null;
		Random.seed = 7;
		LevelEditorUI.blankLevel = blank;
		LevelEditorUI.playLevel = play;
		Boot("CustomLevel");
	}

	static GridManagerEditMode Grid { get { return CustomLevelManager.clm.gridManagerEm; } }

	// a level in the format as SaveLevel writes it: walls round a room, a door, cover, an open doorway and low cover
	const string rulesLevel = "{\"levelName\":\"Rules\",\"creatorName\":\"Tester\",\"width\":6,\"height\":5,"
		+ "\"tiles\":\"000000222322200102200462222222\","
		+ "\"decoMeshes\":[{\"meshId\":\"Crate\",\"position\":\"3,2\",\"rotation\":90}],"
		+ "\"doors\":[{\"doorId\":\"Door\",\"position\":\"3,1\",\"rotation\":90}],"
		+ "\"enemySpawnsHunt\":[{\"enemyType\":\"Insurgent\",\"position\":\"1,2\",\"rotation\":90,\"combatBehavior\":2,\"alertedBehavior\":3,\"alwaysSpawn\":1,\"difficulties\":\"10101\"},"
		+ "{\"enemyType\":\"Insurgent\",\"position\":\"2,3\",\"rotation\":270,\"combatBehavior\":0,\"alertedBehavior\":1,\"alwaysSpawn\":0,\"difficulties\":\"01111\"}],"
		+ "\"enemySpawnsBomb\":[{\"enemyType\":\"Insurgent\",\"position\":\"2,2\",\"rotation\":0,\"combatBehavior\":4,\"alertedBehavior\":4,\"alwaysSpawn\":0,\"difficulties\":\"00001\"}],"
		+ "\"enemySpawnsEscape\":[],"
		+ "\"playerSpawnsEscape\":[{\"position\":\"0,0\",\"rotation\":180}],"
		+ "\"insertionPoints\":[{\"doorCell\":\"3,1\",\"allowedEntryTypes\":\"1010\",\"spawnPoint1\":\"3,0\",\"spawnPoint2\":\"2,0\",\"spawnPoint3\":\"4,0\",\"spawnPoint4\":\"1,0\",\"spawnPoint5\":\"5,0\"}]}";

	/// <summary>
	/// The file goes into saveFolder, the folder the editor saved craptest.bncmap into in the other
	/// tests, so naming it in customLevelName makes the boot load it.
	/// </summary>
	void OpenRulesLevel(bool play)
	{
		File.WriteAllText(Path.Combine(saveFolder, "rules.bncmap"), rulesLevel);
		CustomLevelManager.customLevelName = "rules.bncmap";
		Open(false, play);
	}

	/// <summary>
	/// Parsing and serializing with the same JSON library normalizes spacing and layout, so the
	/// saved file can be compared as a string with rulesLevel put through the same round trip.
	/// </summary>
	static string Saved(string folder)
	{
		return EveryplayMiniJSON.Json.Serialize(EveryplayMiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(folder, "craptest.bncmap"))));
	}

	[Fact]
	public void TheShippedLevelPlaysAsAMissionFromTheEditor()
	{
		Open(false, false);
		Assert.Contains("label Info: Compound by Garnotix, 8x9, enemies 1, insertion points 1", Do("show"));
		Do("click Play", "key Space");
		Assert.Single(GameManager.m.enemyCharacters);
		Assert.Equal(4, GameManager.m.playerCharacters.Length);
		Do("click DoorButton,0", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton");
		Assert.Contains("label Phase: PLAN TURN 1", Do("show"));
		// Only soldiers 0 and 1 are given moves, then the turn plays for twelve seconds of game
		// time; the level's single enemy dies and the mission ends.
		string screen = Do("click PortraitHolder,0", "wait 1", "cell 2 5", "click PortraitHolder,1", "wait 1", "cell 4 5", "click BreachButton", "wait 12", "show");
		Assert.Equal(GameManager.GameState.GameOver, GameManager.m.state);
		Assert.True(AfterActionReport.eMissionSuccess);
		Assert.Contains("label Phase: SUCCESS", screen);
	}

	[Fact]
	public void EditorChangesABlankLevelSavesItLoadsItBackAndPlaysIt()
	{
		Open(true, false);
		// A blank level is a 10 by 10 grid, 100 tiles, all with the Floor digit 0; row z starts at
		// index 10 * z.
		Assert.Equal(new string('0', 100), Grid.GetLevelString());
		// Both wall cells take one Wall click, and the first cell selected for the insertion point
		// is its door cell, followed by its five spawn cells in order.
		Do("click Block (3,2)", "click Block (5,2)", "click Wall", "click Block (4,2)", "click Door",
			"click Block (4,2)", "click Block (4,1)", "click Block (3,1)", "click Block (5,1)", "click Block (3,0)", "click Block (5,0)", "click InsertionPoint",
			"click Block (6,6)", "click Insurgent", "click Save");
		Assert.Contains("enemies 1, insertion points 1, selected 0: saved craptest.bncmap", Do("show"));
		Assert.True(File.Exists(Path.Combine(saveFolder, "craptest.bncmap")));

		Do("click Load");
		CustomLevelManager clm = CustomLevelManager.clm;
		Assert.False(clm.blankLevelMode);
		string tiles = Grid.GetLevelString();
		// Row 2 starts at index 20; traced, (3,2) and (5,2) hold the Wall digit 2 and (4,2) the
		// Door digit 3, and no other cell is changed.
		Assert.Equal("0002320000", tiles.Substring(20, 10));
		Assert.Equal(3, tiles.Replace("0", "").Length);
		Assert.Equal(new Coordinates(4, 2), clm.insertionPoints[0].doorCell);
		// The fifth cell clicked after the door, (5,0), is the last spawn point.
		Assert.Equal(new Coordinates(5, 0), clm.insertionPoints[0].spawnPoints[4]);
		Assert.Equal(new Coordinates(6, 6), clm.enemySpawnsHunt[0].mPosition);

		Do("click Play", "key Space", "click DoorButton,0", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton");
		Assert.True(GameManager.m.isPlanningPhase());
		Assert.Equal(GridManager.gridManager.getCell(4, 2), GameManager.m.playerCharacters[0].entryDoor);
		// A cell's x and z are the enemy's world x and z, and it stands at height -0.5.
		Assert.Equal(new Vector3(6, -0.5f, 6), GameManager.m.enemyCharacters[0].transform.position);
	}

	[Fact]
	public void Load_OpensTheLevelSavedInAnEarlierRun()
	{
		Open(false, false);
		Do("click Block (7,8)", "click Insurgent", "click Save");
		// The level saved above stays in saveFolder, so the next boot finds it as a new launch
		// would: two enemies are the shipped level's one plus the Insurgent placed here.
		CustomLevelManager.customLevelName = null;	// a new launch on the same prefs folder
		Open(false, false);
		Assert.Contains("enemies 2, insertion points 1", Do("click Load", "show"));
	}

	[Fact]
	public void ALevelWithoutAnInsertionPoint_IsNeitherSavedNorPlayed()
	{
		Open(true, false);
		Assert.Contains("insertion points 0, selected 0: place an insertion point first", Do("click Save", "click Play", "show"));
		Assert.False(File.Exists(Path.Combine(saveFolder, "craptest.bncmap")));
		// Neither button went ahead: there is no file, and no GameManager exists, so no mission
		// was started.
		Assert.Null(GameManager.m);
	}

	[Fact]
	public void AWonCustomLevel_IsRatedForNoCatalogueMission_AndItsReportLeadsBackToTheMenu()
	{
		// A catalogue mission is given a rating and time first and made the active one, so that
		// the asserts below show the custom win wrote nothing over them.
		MetroSaveDataMissions save = Catalogue.Build().CreateMissionObject();
		save.activeMissionCategory = Catalogue.missionList;
		save.activeMissionName = "OfficeMission1";
		save.SetRating(Catalogue.missionList, "OfficeMission1", 2, 2, 10f, 50f);
		save.Save();
		Open(false, true);
		Do("key Space", "click DoorButton,0", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton",
			"click PortraitHolder,0", "wait 1", "cell 2 5", "click PortraitHolder,1", "wait 1", "cell 4 5", "click BreachButton", "wait 12");
		Assert.True(AfterActionReport.eMissionSuccess);
		save = MetroData.Instance.CreateMissionObject();
		Assert.Equal(2, save.GetRating(Catalogue.missionList, "OfficeMission1", 2));
		Assert.Equal(10f, save.GetTime(Catalogue.missionList, "OfficeMission1", 2));
		Assert.Contains("text ContinueText: CONTINUE", Do("click ViewAARButton", "wait 12", "show"));
		Do("click ContinueButton");
		Assert.Equal(LoadScreen.menuLevel, LoadScreen.levelToLoad);
	}

	[Fact]
	public void ZombiesPlacedInTheEditor_ComeAtTheSquad_ToTheEndOfTheMission()
	{
		Open(false, false);
		// Four zombies go into the shipped level, which makes five enemies, and the level is saved
		// before Play so that the mission loads them.
		Do("click Block (1,3)", "click Block (2,3)", "click Block (4,3)", "click Block (5,3)", "click Zombie", "click Save", "click Play",
			"key Space", "click DoorButton,0", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton");
		Zombie zombie = GameManager.m.enemyCharacters[4] as Zombie;
		PlayerCharacter breacher = GameManager.m.playerCharacters[3];
		float before = zombie.distanceFromCharacter(breacher);
		// The squad's first turn is played with no moves given, so only the zombies close in.
		Do("click BreachButton", "wait 12");
		Assert.True(zombie.isAlerted);
		Assert.True(zombie.distanceFromCharacter(breacher) < before - 1f);
		Assert.True(AfterActionReport.eMissionSuccess);
	}

	[Fact]
	public void SavingALoadedLevelWritesBackEveryPieceAsLoaded()
	{
		OpenRulesLevel(false);
		CustomLevelManager clm = CustomLevelManager.clm;
		Assert.Equal("000000222322200102200462222222", Grid.GetLevelString());
		// The file's "10101" reads one digit a difficulty, from very easy to very hard, and
		// combatBehavior 2 reads as Defensive.
		Assert.Equal(new bool[] {true, false, true, false, true}, clm.enemySpawnsHunt[0].difficulties);
		Assert.Equal(EnemySpawnPoint.behaviorType.Defensive, clm.enemySpawnsHunt[0].combatBehavior);
		Assert.Equal(new bool[] {true, false, true, false}, clm.insertionPoints[0].allowedEntryTypes);
		// The file's rotation of 90 gives a scene object turned to 270 degrees about y; saving
		// must give 90 back, which the last assert checks.
		Assert.Equal(270f, clm.decoMeshes[0].transform.eulerAngles.y, 3);
		Assert.Equal(270f, clm.doors[0].transform.eulerAngles.y, 3);
		Do("click Save");
		Assert.Equal(EveryplayMiniJSON.Json.Serialize(EveryplayMiniJSON.Json.Deserialize(rulesLevel)), Saved(saveFolder));
	}

	[Fact]
	public void TileButtonsWriteTheFormatsDigitsAndAnInsertionPointNeedsSixCells()
	{
		Open(true, false);
		string[] tiles = {"HalfCover", "Wall", "Door", "Grass", "OpenDoor", "Floor"};
		for (int i = 0; i < tiles.Length; i++)
			Do("click Block (" + i + ",0)", "click " + tiles[i]);
		Assert.Equal("1234600000", Grid.GetLevelString().Substring(0, 10));

		// Five selected cells are one short of a door cell plus five spawn cells, so no insertion
		// point is made.
		Assert.Contains("selected 5: select the door cell, then five spawn cells",
			Do("click Block (0,5)", "click Block (1,5)", "click Block (2,5)", "click Block (3,5)", "click Block (4,5)", "click InsertionPoint", "show"));
		Assert.Empty(CustomLevelManager.clm.insertionPoints);
		// Clicking a selected cell again drops it from the selection, and the cells after it move
		// down one place: four are left, with (3,5) now fourth.
		Do("click Block (4,5)");
		Assert.Equal(new Coordinates(3, 5), Grid.currentlySelectedCells[3]);
		Assert.Equal(4, Grid.currentlySelectedCells.Count);
	}

	[Fact]
	public void APlayedLevelsTilesInsertionPointsAndEnemiesBecomeTheMissions()
	{
		OpenRulesLevel(true);
		GridManager grid = GridManager.gridManager;
		Assert.True(grid.getCell(3, 1).isDoor);
		Assert.False(grid.getCell(0, 1).passable);
		Assert.Equal(1f, grid.getCell(3, 2).height);
		Assert.Equal(0.5f, grid.getCell(3, 3).height);
		Assert.Equal(GridCell.doorState.Open, grid.getCell(4, 3).myDoorState);
		Assert.True(grid.getCell(2, 2).passable);

		LevelManager level = GameManager.m.levelManager;
		GameManager.InsertionPoint door = level.insertionPoints[0];
		Assert.Equal(new Vector2(3, 1), door.doorCell);
		// allowedEntryTypes "1010" turns on the first and third entry types, normal and shotgun,
		// and leaves explosive and lockpick off.
		Assert.True(door.allowNormalBreach && door.allowShotgunBreach);
		Assert.False(door.allowExplosiveBreach || door.allowLockpickBreach);
		// spawnPoint5 at (5,0) becomes a spawn point at world (5, -0.5, 0).
		Assert.Equal(new Vector3(5, -0.5f, 0), door.spawnPoints[4].transform.position);
		Assert.Equal(0f, door.spawnPoints[0].initialOrientation);

		// very easy, medium and very hard have the first enemy (guaranteed); easy to very hard the second
		Assert.Single(level.enemyLayoutsVeryEasy[0].guaranteedSpawnPoints);
		Assert.Empty(level.enemyLayoutsVeryEasy[0].spawnPoints);
		Assert.Empty(level.enemyLayoutsEasy[0].guaranteedSpawnPoints);
		// The first enemy is guaranteed (alwaysSpawn 1) and the second is a random spawn point;
		// this layout spawns both.
		Assert.Equal(2, level.enemyLayouts[0].enemiesToSpawn);
		Assert.Equal(new Vector3(2, -0.5f, 3), level.enemyLayoutsVeryHard[0].spawnPoints[0].transform.position);
		// Unlike a scene object's transform, the spawn point's initialOrientation keeps the file's
		// rotation of 270.
		Assert.Equal(270f, level.enemyLayoutsVeryHard[0].spawnPoints[0].initialOrientation);
		EnemySpawnPoint first = level.enemyLayoutsVeryEasy[0].guaranteedSpawnPoints[0];
		Assert.Equal(EnemySpawnPoint.behaviorType.Defensive, first.combatBehavior);
		Assert.Equal(EnemySpawnPoint.behaviorType.Flanker, first.alertedBehavior);
		// The bomb-mode spawn, with difficulties "00001", comes into none of these hunt layouts.
		Assert.Equal("Insurgent", first.enemyPrefab.name);
	}
}
