// The mission's actors on the small level (SCN_OFF_BLD_01): a turn in which an enemy sees, hears and shoots; then the
// rules they rest on: A* round walls and doors, door states, alerting and knowledge, the choice of an enemy's AI, shots.
using UnityEngine;
using Xunit;

// the small level with a zombie in its enemy layout, at the back of the lobby
public static class Scene_SCN_OFF_BLD_01_Zombie
{
	public static void Setup()
	{
		Scene_SCN_OFF_BLD_01.Setup();
		GameObject asset = Engine.NewAsset("Zombie");
		Zombie zombie = asset.AddComponent<Zombie>();
		zombie.memoryPrefs = new Zombie.MemoryPreferences();
		zombie.maxHealth = 100;
		EnemySpawnPoint sp = MissionLevel.AddEnemy(2, 10, 180f);
		sp.enemyPrefab = zombie;
		LevelManager.EnemyLayout layout = MissionLevel.levelManager.enemyLayouts[0];
		layout.guaranteedSpawnPoints.Add(sp);
		// Raises the count so the zombie comes in addition to the layout's other enemies. The
		// zombie test expects it at index 2 of the enemy list.
		layout.enemiesToSpawn++;
	}
}

public class ActorTests : GameTest
{
	GameManager gm { get { return GameManager.m; } }

	// the level with the squad stacked at the front door, in the plan of the first turn
	void BootToFirstPlan()
	{
		GameManager.currGameMode = GameManager.GameMode.TerroristHunt;
		GameManager.useUav = false;
		GameManager.dbnoMode = false;
		GameManager.difficulty = 3;
		// A fixed seed makes the rolls of boot and playback repeat each run, and the asserted
		// outcomes depend on them.
		Random.seed = 7;
		Boot("SCN_OFF_BLD_01");
		Do("key Space", "click DoorButton,0", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton");
	}

	static GridCell Cell(int x, int z)
	{
		return GridManager.gridManager.getCell(x, z);
	}

	EnemyCharacter EnemyAt(int x, int z)
	{
		foreach (EnemyCharacter ec in gm.enemyCharacters) {
			// Gives null when no enemy stands on the cell.
			if (ec.MyGridCell == Cell(x, z)) {
				return ec;
			}
		}
		return null;
	}

	[Fact]
	public void Turn_AnEnemySeesTheSoldierComingIn_AndShootsHim_TheOtherHearsTheFight()
	{
		BootToFirstPlan();
		EnemyCharacter lobby = EnemyAt(4, 9);
		EnemyCharacter office = EnemyAt(10, 8);
		PlayerCharacter pc = gm.playerCharacters[0];
		Assert.False(lobby.isAlerted || office.isAlerted);
		// a tough one, so that the fight lasts, and a loud gun, so that it is heard in the office
		lobby.immuneToCrits = true;
		lobby.maxHealth = lobby.health = 60;
		pc.myGun.noise = 1f;
		Do("click PortraitHolder,0", "cell 4 6", "click ConfirmButton", "click BreachButton", "wait 8");
		Assert.True(lobby.isAlerted);
		Assert.Equal(pc, lobby.knowledge.knownPlayerSoldiers[0].soldier);
		Assert.True(pc.health < pc.maxHealth);
		Assert.True(lobby.health < lobby.maxHealth);
		Assert.True(office.isAlerted);
		// The office enemy is alerted by what he heard alone: he knows of no soldier.
		Assert.Empty(office.knowledge.knownPlayerSoldiers);
		Assert.NotEmpty(office.knowledge.soundsHeard);
		Assert.Contains("label Phase: PLAN TURN 2", Do("show"));
	}

	[Fact]
	public void Zombie_InALayout_ComesAfterTheSquadThatBreaches()
	{
		GameManager.currGameMode = GameManager.GameMode.TerroristHunt;
		GameManager.useUav = false;
		Random.seed = 7;
		Boot("SCN_OFF_BLD_01_Zombie");
		Do("key Space", "click DoorButton,0", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton");
		Zombie zombie = gm.enemyCharacters[2] as Zombie;
		PlayerCharacter pc = gm.playerCharacters[0];
		float before = zombie.distanceFromCharacter(pc);
		Do("click PortraitHolder,0", "cell 4 5", "click ConfirmButton", "click BreachButton", "wait 8");
		Assert.True(zombie.isAlerted);
		// The zombie must have closed in by more than three units during the turn.
		Assert.True(zombie.distanceFromCharacter(pc) < before - 3f);
	}

	[Fact]
	public void AStar_GoesRoundWalls_AndEnemiesRoundTheDoorsTheyCannotOpen()
	{
		BootToFirstPlan();
		CharacterPlacementPath path = PathHelper.findPathAStar(Cell(2, 5), Cell(10, 5));
		// (7,7) is the inner door's cell, so the path goes through that door.
		Assert.True(path.isCellOnPath(Cell(7, 7)));
		for (int i = 1; i < path.Length(); i++) {
			GridCell a = path.getCell(i - 1), b = path.getCell(i);
			Assert.True(b.isPassable());
			Assert.True(Mathf.Abs(a.xCoordinate - b.xCoordinate) <= 1 && Mathf.Abs(a.zCoordinate - b.zCoordinate) <= 1);
			// No diagonal step cuts a corner: both cells beside the step must be passable as well.
			Assert.True(Cell(b.xCoordinate, a.zCoordinate).isPassable() && Cell(a.xCoordinate, b.zCoordinate).isPassable());
		}
		// 4.83 + 2 + 2.83 = 9.66, checked to one decimal place. With a diagonal step of √2 ≈
		// 1.414, 2.83 is two diagonal steps.
		Assert.Equal(4.83f + 2f + 2.83f, path.physicalLength(), 1);
		Assert.Null(PathHelper.findPathAStar(Cell(2, 5), Cell(10, 5), true, 5f));

		EnemyCharacter lobby = EnemyAt(4, 9);
		Assert.NotNull(PathHelper.findPathAStar(lobby, Cell(10, 5), true));
		// The wedged inner door bars the enemy's path, yet a path between the same cells with no
		// enemy given is still found.
		Cell(7, 7).wedgeDoor();
		Assert.Null(PathHelper.findPathAStar(lobby, Cell(10, 5), true));
		Assert.NotNull(PathHelper.findPathAStar(Cell(2, 5), Cell(10, 5)));
	}

	[Fact]
	public void Doors_ObeyWhoMayOpenThem_AndTheirObjectsShowAChangeInATurnWhenThePlaybackGetsThere()
	{
		BootToFirstPlan();
		GridCell inner = Cell(7, 7);
		WorldDoor door = inner.worldDoor;
		inner.lockDoor();
		// A locked door stays locked even when a soldier tries to open it.
		inner.openDoor(false, 0f, gm.playerCharacters[0]);
		Assert.Equal(GridCell.doorState.Locked, door.myDoorState);
		inner.unlockDoor();
		inner.wedgeDoor();
		inner.openDoor(false, 0f, EnemyAt(4, 9));
		Assert.Equal(GridCell.doorState.Wedged, door.myDoorState);
		// Locking and then unlocking a wedged door leaves it plainly Closed.
		inner.lockDoor();
		inner.unlockDoor();
		Assert.Equal(GridCell.doorState.Closed, door.myDoorState);

		// the breacher opens the front door as he walks into it, some frames into the turn
		WorldDoor front = Cell(6, 3).worldDoor;
		Do("click PortraitHolder,0", "cell 4 6", "click ConfirmButton", "click BreachButton", "wait 0.8");
		Assert.Equal(GameManager.GameState.TurnPlayback, gm.state);
		Assert.Equal(GridCell.doorState.Open, front.myDoorState);
		// The door's state is already Open at 0.8 s, but its object has not yet turned. Only after
		// six more seconds of playback does its angle change.
		Assert.Equal(0f, front.transform.localEulerAngles.y, 1);
		Do("wait 6");
		Assert.NotEqual(0f, front.transform.localEulerAngles.y, 1);
	}

	[Fact]
	public void Enemies_HearWhatTheyCannotSee_TellTheirRoom_AndLearnWhereTheSoldiersTheySeeAre()
	{
		BootToFirstPlan();
		EnemyCharacter lobby = EnemyAt(4, 9);
		EnemyCharacter office = EnemyAt(10, 8);
		// Moved to (2,9) so that it is in the lobby enemy's room and is told of the sound.
		office.placeOnCell(Cell(2, 9));
		Assert.True(lobby.hearSound(Cell(6, 3), true));
		Assert.True(lobby.isAlerted && office.isAlerted);
		Assert.Equal(Cell(6, 3), lobby.knowledge.soundsHeard[0].cellFrom);
		Assert.Equal(Cell(6, 3), office.knowledge.soundsHeard[0].cellFrom);
		lobby.recalculateVisibleCells();
		Assert.False(lobby.hearSound(Cell(4, 7), false));
		Assert.Single(lobby.knowledge.soundsHeard);

		PlayerCharacter pc = gm.playerCharacters[0];
		pc.placeOnCell(Cell(4, 6));
		lobby.recalculateVisibleCells();
		Assert.Equal(Cell(4, 6), lobby.knowledge.knownPlayerSoldiers[0].lastKnownCell);
		// Once the soldier moves out of sight, the enemy keeps the last cell it saw him on rather
		// than following him.
		pc.placeOnCell(Cell(1, 10));
		pc.recalculateVisibleCells();
		lobby.recalculateVisibleCells();
		Assert.Equal(Cell(4, 6), lobby.knowledge.knownPlayerSoldiers[0].lastKnownCell);
	}

	[Fact]
	public void EnemyAI_Unalerted_HoldsHisCell_UnderFire_TakesCover_ToldOfASoldier_AnAggressiveOneGoesAfterHim()
	{
		BootToFirstPlan();
		EnemyCharacter lobby = EnemyAt(4, 9);
		lobby.chooseAIForRound();
		// An unalerted enemy ends his round on the cell he started on.
		Assert.Equal(lobby.MyGridCell, lobby.myAI.endPlace.cell);

		PlayerCharacter pc = gm.playerCharacters[0];
		pc.placeOnCell(Cell(3, 4));
		// Marks the lobby enemy as under fire from this soldier.
		pc.personShootingAt = lobby;
		lobby.knowledge.seeSoldier(pc, false);
		lobby.becomeAlerted();
		lobby.chooseAIForRound();
		GridCell end = lobby.myAI.endPlace.cell;
		Assert.NotEqual(lobby.MyGridCell, end);
		Assert.True(end.hasHalfCoverFromCell(pc.MyGridCell));
		// the behaviours of the other kinds: one advances or flanks to the covered cell nearer the soldier; a flanker
		// who flanks him from where he stands holds his cell
		Assert.Equal(Cell(3, 7), new AdvancePosition(lobby).aiToApply().endPlace.cell);
		Assert.Equal(Cell(3, 7), new FlankOpponentFromCover(lobby).aiToApply().endPlace.cell);
		Assert.Equal(lobby.MyGridCell, new FlankOpponent(lobby).aiToApply().endPlace.cell);

		// told where a soldier is but not fighting him, an aggressive one goes after him
		EnemyCharacter office = EnemyAt(10, 8);
		office.alertedBehavior = EnemySpawnPoint.behaviorType.Aggressive;
		office.knowledge.seeSoldier(pc, false);
		office.becomeAlerted();
		office.chooseAIForRound();
		// Must end at least one unit nearer the soldier than where he stands now.
		Assert.True(GridCell.LinearDistanceBetweenCells(office.myAI.endPlace.cell, pc.MyGridCell) < office.distanceFromCharacter(pc) - 1f);
	}

	[Fact]
	public void Shots_PointBlankAlwaysKill_AndOneInCoverIsNeverHitSquare()
	{
		BootToFirstPlan();
		// a soldier whose class adds nothing to the damage
		PlayerCharacter pc = gm.playerCharacters[0].isWeaponsSergeant() ? gm.playerCharacters[1] : gm.playerCharacters[0];
		EnemyCharacter enemy = EnemyAt(4, 9);
		pc.myGun.power = 10;
		pc.placeOnCell(Cell(4, 8));
		// At one cell's range the shot must kill whatever the 50 roll gives.
		new Shot(50, pc.MyGridCell, enemy.MyGridCell, pc, enemy).doShot();
		Assert.True(enemy.isDead());
		// Kills are recorded by the enemy's recordingId.
		Assert.True(pc.enemyKills[enemy.recordingId]);

		// the other enemy, behind the half cover at (11,6), shot from three cells off: grazes, crits and misses only
		EnemyCharacter covered = EnemyAt(10, 8);
		covered.placeOnCell(Cell(11, 7));
		covered.maxHealth = covered.health = 100000;
		pc.placeOnCell(Cell(11, 4));
		bool grazed = false;
		// 200 tries leave the random graze room to show up at least once.
		for (int i = 0; i < 200; i++) {
			int before = covered.health;
			new Shot(50, pc.MyGridCell, covered.MyGridCell, pc, covered).doShot();
			int damage = before - covered.health;
			// Power is 10, so 5 is a graze and 10 a square hit. From behind cover only 0, 5 or a
			// crit may come out.
			Assert.True(damage == 0 || damage == 5 || damage >= Shot.critMinDamage);
			grazed = grazed || damage == 5;
		}
		Assert.True(grazed);
		// At (9,7) he is not behind the cover at (11,6), so a square hit of the full 10 can come
		// out within 200 tries.
		covered.placeOnCell(Cell(9, 7));
		pc.placeOnCell(Cell(9, 4));
		bool hit = false;
		for (int i = 0; i < 200 && !hit; i++) {
			int before = covered.health;
			new Shot(50, pc.MyGridCell, covered.MyGridCell, pc, covered).doShot();
			hit = before - covered.health == 10;
		}
		Assert.True(hit);
	}

	[Fact]
	public void Surprise_TheWeaponsSergeantFiresOneShotAtTheEnemyHeChose()
	{
		SaveGame.Init();
		TeamInfo team = TeamInfo.generateNewTeam();
		team.teamMembers[0].setSpecialization(CharacterInfo.EnumeratedSpec.WeaponsSergeant);
		team.teamMembers[0].level = 30;
		PlayerValues.currSquadInfo = team;
		BootToFirstPlan();
		// both tough, so that the fight lasts the whole turn
		EnemyCharacter lobby = EnemyAt(4, 9);
		lobby.maxHealth = lobby.health = 100000;
		PlayerCharacter pc = gm.playerCharacters[0];
		pc.maxHealth = pc.health = 100000;
		// in the lobby, so that the enemy is seen and may be chosen as the target
		pc.placeOnCell(Cell(4, 6));
		pc.recalculateVisibleCells();
		Do("click PortraitHolder,0", "wait 1", "click Tactic,Surprise", "cell 4 9", "click ConfirmButton", "click BreachButton", "wait 8");
		// Exactly one surprise shot is recorded in the first turn.
		Assert.Single(gm.gameRecording.turns[0].events, e => e is RecEventSurpriseShotParticles);
	}
}
