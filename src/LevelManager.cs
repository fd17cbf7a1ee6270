/*
 * Holds one level's settings, set in the inspector and grouped by five difficulty tiers: enemy and
 * bomb layouts, bomb spawn counts and time limits, optimal times, silver and XP rewards, mission
 * events and extraction spawns, along with camera and zone references. Context-menu helpers fill
 * or copy the layout lists from objects in the loaded scene and switch spawn point visuals off and
 * on. GetClampX and GetClampZ turn wholeZone, or room when wholeZone is null, into coordinate
 * ranges.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {
	public string[] musicPlaylist = new string[] {
		"DawnBreaker",
		"ActionCam",
		"PopTheme"
	};

	public bool isNight;
	public bool coldBreath;

	public Vector3 initialCameraPosition;

	public bool useInitialCamRotation;
	public Vector3 initialCameraRotation;

	public GameObject[] overShoulderObjects;
	public bool hideOverShoulderViaLayer;
	
	public float zoomMax = -1337;
	public float zoomMin = -1337;

	// Entry points already "inserted" into room
	public GameManager.InsertionPoint[] insertionPoints;

	/// <summary>
	/// The editor helpers below touch only element 0 of these lists: they either write it or read
	/// it and append new elements.
	/// </summary>
	public List<LevelManager.EnemyLayout> enemyLayoutsVeryEasy;
	public List<LevelManager.EnemyLayout> enemyLayoutsEasy;
	public List<LevelManager.EnemyLayout> enemyLayouts;
	public List<LevelManager.EnemyLayout> enemyLayoutsHard;
	public List<LevelManager.EnemyLayout> enemyLayoutsVeryHard;

	/// <summary>
	/// The default pairs rise by one per tier. Each min is one below its max, except the first
	/// tier, where both are 1.
	/// </summary>
	public int vryEsyMaxBmbEnmySpwns = 1;
	public int vryEsyMinBmbEnmySpwns = 1;

	public int easyMaxBmbEnmySpwns = 2;
	public int easyMinBmbEnmySpwns = 1;

	public int medMaxBmbEnmySpwns = 3;
	public int medMinBmbEnmySpwns = 2;

	public int hardMaxBmbEnmySpwns = 4;
	public int hardMinBmbEnmySpwns = 3;

	public int vryHrdMaxBmbEnmySpwns = 5;
	public int vryHrdMinBmbEnmySpwns = 4;
	
	public float vryEasyBombTimeLimit = 30;
	public float easyBombTimeLimit = 30;
	public float medBombTimeLimit = 40;
	public float hardBombTimeLimit = 50;
	public float vryHardBombTimeLimit = 60;

	public float vryEsyPercForBombWave2 = 0.7f;
	public float easyPercForBombWave2 = 0.7f;
	public float medPercForBombWave2 = 0.7f;
	public float hardPercForBombWave2 = 0.7f;
	public float vryHrdPercForBombWave2 = 0.7f;

	public List<LevelManager.BombLayout> bombLayoutsVeryEasy;
	public List<LevelManager.BombLayout> bombLayoutsEasy;
	public List<LevelManager.BombLayout> bombLayouts;
	public List<LevelManager.BombLayout> bombLayoutsHard;
	public List<LevelManager.BombLayout> bombLayoutsVeryHard;

	public float veryEasyOptimalTime = 20.0f;
	public float easyOptimalTime = 20.0f;
	public float mediumOptimalTime = 20.0f;
	public float hardOptimalTime = 20.0f;
	public float veryHardOptimalTime = 20.0f;

	/// <summary>
	/// Silver and XP defaults are the same in every tier, rising from 75 to 150.
	/// </summary>
	public int veryEasySilver = 75;
	public int easySilver = 80;
	public int mediumSilver = 90;
	public int hardSilver = 110;
	public int veryHardSilver = 150;
	
	public int veryEasyXP = 75;
	public int easyXP = 80;
	public int mediumXP = 90;
	public int hardXP = 110;
	public int veryHardXP = 150;

	public MissionEvent[] eventsVeryEasy;
	public MissionEvent[] eventsEasy;
	public MissionEvent[] eventsMedium;
	public MissionEvent[] eventsHard;
	public MissionEvent[] eventsVeryHard;

	public List<EnemySpawnPoint> bombSpawnEnemyTypes;

	public List<PlayerSpawnPoint> extractionVESpawns;
	public List<PlayerSpawnPoint> extractionESpawns;
	public List<PlayerSpawnPoint> extractionMSpawns;
	public List<PlayerSpawnPoint> extractionHSpawns;
	public List<PlayerSpawnPoint> extractionVHSpawns;
	public List<ExtractionZone> extractionZones;
	public Camera extractionBackgroundCam;
	
	public Room room;
	public Zone wholeZone;

	[ContextMenu ("Where my mans at!!")]
	void FindEnemySpawnPoints () {
		// Makes every active EnemySpawnPoint in the loaded scenes the whole spawnPoints list of
		// enemyLayouts[0], replacing what it held. enemyLayouts must already hold an element,
		// otherwise the index throws. guaranteedSpawnPoints and the other tiers are left as they
		// are.
		var unorderedList = FindObjectsOfType (typeof(EnemySpawnPoint)) as EnemySpawnPoint[];
		enemyLayouts[ 0 ].spawnPoints = new System.Collections.Generic.List<EnemySpawnPoint>();

		foreach ( EnemySpawnPoint m in unorderedList ) {
			enemyLayouts[ 0 ].spawnPoints.Add (m);
		}
	}

	[ContextMenu ("Where my bombs at!!")]
	void FindBombSpawnPoints () {
		// Rebuilds all five bomb layout lists. Each ends with exactly one layout that spawns 1
		// bomb and may use every active BombSpawnPoint found.
		var unorderedList = FindObjectsOfType (typeof(BombSpawnPoint)) as BombSpawnPoint[];
		LevelManager.BombLayout layout = new BombLayout ();
		layout.numBombsToSpawn = 1;
		// Each layout gets its own List built from the array, so editing one tier's spawn points
		// later does not change the others. guaranteedSpawnPoints is not assigned here.
		layout.spawnPoints = new System.Collections.Generic.List<BombSpawnPoint> (unorderedList);

		// Clearing first means running the menu again still leaves one layout per tier instead of
		// piling them up.
		bombLayoutsEasy.Clear ();
		bombLayoutsEasy.Add (layout);

		bombLayoutsHard.Clear ();
		bombLayoutsVeryEasy.Clear ();
		bombLayoutsVeryHard.Clear ();
		bombLayouts.Clear ();

		layout = new BombLayout ();
		layout.numBombsToSpawn = 1;
		layout.spawnPoints = new System.Collections.Generic.List<BombSpawnPoint> (unorderedList);
		bombLayoutsHard.Add (layout);

		layout = new BombLayout ();
		layout.numBombsToSpawn = 1;
		layout.spawnPoints = new System.Collections.Generic.List<BombSpawnPoint> (unorderedList);
		bombLayoutsVeryEasy.Add (layout);

		layout = new BombLayout ();
		layout.numBombsToSpawn = 1;
		layout.spawnPoints = new System.Collections.Generic.List<BombSpawnPoint> (unorderedList);
		bombLayoutsVeryHard.Add (layout);

		layout = new BombLayout ();
		layout.numBombsToSpawn = 1;
		layout.spawnPoints = new System.Collections.Generic.List<BombSpawnPoint> (unorderedList);
		bombLayouts.Add (layout);
	}

	[ContextMenu ("Copy Easy Layout")]
	void CopyEasyLayout () {
		// Appends a copy of enemyLayoutsVeryEasy[0] to the four other enemy layout lists without
		// clearing them, so each run adds another copy. Only enemiesToSpawn and the two spawn
		// point lists carry over; the copies keep enemiesToSpawnBomb at -1 and showEnemies false.
		LevelManager.EnemyLayout layout = new LevelManager.EnemyLayout();
		layout.enemiesToSpawn = this.enemyLayoutsVeryEasy[0].enemiesToSpawn;
		// The lists are new but hold the same EnemySpawnPoint references, so removing a point from
		// one tier's list leaves the source layout intact.
		layout.guaranteedSpawnPoints = new System.Collections.Generic.List<EnemySpawnPoint>();
		foreach ( EnemySpawnPoint m in this.enemyLayoutsVeryEasy[0].guaranteedSpawnPoints ) {
			layout.guaranteedSpawnPoints.Add (m);
		}
		layout.spawnPoints = new System.Collections.Generic.List<EnemySpawnPoint>();
		foreach ( EnemySpawnPoint m in this.enemyLayoutsVeryEasy[0].spawnPoints ) {
			layout.spawnPoints.Add (m);
		}
		this.enemyLayoutsEasy.Add (layout);

		layout = new LevelManager.EnemyLayout();
		layout.enemiesToSpawn = this.enemyLayoutsVeryEasy[0].enemiesToSpawn;
		layout.guaranteedSpawnPoints = new System.Collections.Generic.List<EnemySpawnPoint>();
		foreach ( EnemySpawnPoint m in this.enemyLayoutsVeryEasy[0].guaranteedSpawnPoints ) {
			layout.guaranteedSpawnPoints.Add (m);
		}
		layout.spawnPoints = new System.Collections.Generic.List<EnemySpawnPoint>();
		foreach ( EnemySpawnPoint m in this.enemyLayoutsVeryEasy[0].spawnPoints ) {
			layout.spawnPoints.Add (m);
		}
		this.enemyLayouts.Add (layout);

		layout = new LevelManager.EnemyLayout();
		layout.enemiesToSpawn = this.enemyLayoutsVeryEasy[0].enemiesToSpawn;
		layout.guaranteedSpawnPoints = new System.Collections.Generic.List<EnemySpawnPoint>();
		foreach ( EnemySpawnPoint m in this.enemyLayoutsVeryEasy[0].guaranteedSpawnPoints ) {
			layout.guaranteedSpawnPoints.Add (m);
		}
		layout.spawnPoints = new System.Collections.Generic.List<EnemySpawnPoint>();
		foreach ( EnemySpawnPoint m in this.enemyLayoutsVeryEasy[0].spawnPoints ) {
			layout.spawnPoints.Add (m);
		}
		this.enemyLayoutsHard.Add (layout);

		layout = new LevelManager.EnemyLayout();
		layout.enemiesToSpawn = this.enemyLayoutsVeryEasy[0].enemiesToSpawn;
		layout.guaranteedSpawnPoints = new System.Collections.Generic.List<EnemySpawnPoint>();
		foreach ( EnemySpawnPoint m in this.enemyLayoutsVeryEasy[0].guaranteedSpawnPoints ) {
			layout.guaranteedSpawnPoints.Add (m);
		}
		layout.spawnPoints = new System.Collections.Generic.List<EnemySpawnPoint>();
		foreach ( EnemySpawnPoint m in this.enemyLayoutsVeryEasy[0].spawnPoints ) {
			layout.spawnPoints.Add (m);
		}
		this.enemyLayoutsVeryHard.Add (layout);
	}

	[ContextMenu ("Destroy Spawn Point visuals")]
	void DestroyEnemySpawnVisuals () {
		// Calls turnOffVisual on each active EnemySpawnPoint. ShowEnemySpawnVisuals below does the
		// reverse with turnOnVisual.
		var unorderedList = FindObjectsOfType (typeof(EnemySpawnPoint)) as EnemySpawnPoint[];

		foreach ( EnemySpawnPoint m in unorderedList ) {
			m.turnOffVisual();
		}
	}

	[ContextMenu ("Show Spawn Point visuals")]
	void ShowEnemySpawnVisuals () {
		var unorderedList = FindObjectsOfType (typeof(EnemySpawnPoint)) as EnemySpawnPoint[];

		foreach ( EnemySpawnPoint m in unorderedList ) {
			m.turnOnVisual();
		}
	}

	[Serializable]
	public class EnemyLayout {
		public int enemiesToSpawn;
		/// <summary>
		/// Starts at -1 rather than 0 on every layout built with new.
		/// </summary>
		public int enemiesToSpawnBomb = -1;
		public List<EnemySpawnPoint> spawnPoints;
		public List<EnemySpawnPoint> guaranteedSpawnPoints;
		public bool showEnemies;
	}

	[Serializable]
	public class BombLayout {
		public int numBombsToSpawn;
		public List<BombSpawnPoint> spawnPoints;
		public List<BombSpawnPoint> guaranteedSpawnPoints;
	}

	[Serializable]
	public class ExtractionZone {
		public Zone zone;
		public Camera cam;
	}

	/// <summary>
	/// Returns the (min, max) x of the bounds zone, centred on centerPosition and spanning
	/// gridWidth. For example, centre x 10 with gridWidth 8 gives (6, 14). The room, used here as a
	/// Zone, stands in when wholeZone is null; if both are null, the member access throws.
	/// </summary>
	public Vector2 GetClampX()
	{
		Zone bounds = wholeZone == null ? room : wholeZone;
		return new Vector2 (bounds.centerPosition.x - bounds.gridWidth * 0.5f, bounds.centerPosition.x + bounds.gridWidth * 0.5f);
	}

	/// <summary>
	/// Works like GetClampX on the z axis, but the span comes from gridHeight: gridHeight 4 around
	/// z 0 gives (-2, 2).
	/// </summary>
	public Vector2 GetClampZ()
	{
		Zone bounds = wholeZone == null ? room : wholeZone;
		return new Vector2 (bounds.centerPosition.z - bounds.gridHeight * 0.5f, bounds.centerPosition.z + bounds.gridHeight * 0.5f);
	}
}
