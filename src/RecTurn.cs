/*
 * Records one turn for playback. The constructor snapshots the current GameManager state:
 * character health and flags, bombs when defusing, doors and the bomb countdown. It also creates
 * one empty waypoint path per player and enemy character, in the same order as GameManager's
 * arrays. The paths and event lists start empty. totalFramesRecorded bounds playback, and
 * TweenWaypoint reads the paths by character index to give an interpolated sample for a fractional
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecTurn  {
	public int totalFramesRecorded;
	public int whichTurn;
	public float startingTimeLeftForBombsToGoOff;
	//Initial Start State for this turn
	public List<RecPcInfo> playerCharactersStartState;
	/// <summary>
	/// Stays null unless the game is doing bomb defusal, so code reading it must check for null.
	/// </summary>
	public List<RecBombInfo> bombsStartState;
	public List<RecEnemyInfo> enemyCharactersStartState;
	public List<RecDoorInfo> doorsStartState;

	public List<RecWaypointPath> playerPaths;
	public List<RecWaypointPath> enemyPaths;

	//Events
	public List<RecEvent> events;
	public List<RecTimerEvent> timerEvents;
	public List<RecTimerEvent> activeTimerEvents;
	
	public RecTurn(int turn) {
		whichTurn = turn;

		//Player Paths
		playerPaths = new List<RecWaypointPath>(GameManager.m.playerCharacters.Length);
		for(var i=0; i<GameManager.m.playerCharacters.Length; i++) {
			playerPaths.Add(new RecWaypointPath());
		}

		//Enemy Paths
		enemyPaths = new List<RecWaypointPath>(GameManager.m.enemyCharacters.Length);
		for(var i=0; i<GameManager.m.enemyCharacters.Length; i++) {
			enemyPaths.Add(new RecWaypointPath());
		}

		//Events
		events = new List<RecEvent>();
		timerEvents = new List<RecTimerEvent>();
		activeTimerEvents = new List<RecTimerEvent>();

		playerCharactersStartState = new List<RecPcInfo>();
		enemyCharactersStartState = new List<RecEnemyInfo>();
		doorsStartState = new List<RecDoorInfo>();
		
		if(GameManager.m.doingBombDefusal()) {
			bombsStartState = new List<RecBombInfo>();
			foreach(Bomb b in GameManager.m.bombs) {
				bombsStartState.Add(new RecBombInfo(b.timeLeftToDefuse, b.myState, b.isHidden));
			}
		}

		startingTimeLeftForBombsToGoOff = GameManager.m.timeForBombsToGoOff;

		foreach(PlayerCharacter pc in GameManager.m.playerCharacters) {
			playerCharactersStartState.Add(new RecPcInfo(pc.health, pc.isExtracted, pc.isDbno()));
		}
		foreach(EnemyCharacter ec in GameManager.m.enemyCharacters) {
			enemyCharactersStartState.Add(new RecEnemyInfo(ec.health, ec.isHidden, ec.isFlashed));
		}

		if(WorldDoor.worldDoors != null) {
			foreach(WorldDoor wd in WorldDoor.worldDoors) {
				// Null doors are skipped, so an index here may not match the same index in
				// worldDoors.
				if(wd != null) {
					doorsStartState.Add(new RecDoorInfo(wd.myDoorState, wd.secondary));
				}
			}
		}
	}

	/// <summary>
	/// Blends the waypoint at the whole frame with the next one by the fractional part. For
	/// example, 4.25 mixes waypoints 4 and 5 at 0.25 for x, z and both angles, while the grid cell
	/// and animation state come from waypoint 4.
	/// </summary>
	public RecWaypoint TweenWaypoint(Character.alignment myAlignment, int charIndex, float playbackTime) {
		if(myAlignment == Character.alignment.player) {
			// At or past the last frame this returns the stored final waypoint itself. Otherwise
			// index+1 stays at most totalFramesRecorded-1: with 10 frames, 8.9 reads waypoints 8
			// and 9. The path therefore needs at least totalFramesRecorded entries.
			if(playbackTime >= totalFramesRecorded-1) {
				return playerPaths[charIndex].waypoints[playerPaths[charIndex].waypoints.Count-1];
			}
			RecWaypoint wp = playerPaths[charIndex].waypoints[(int)playbackTime];
			RecWaypoint wpNext = playerPaths[charIndex].waypoints[(int)playbackTime+1];
			float mix = playbackTime-(int)playbackTime;
			// LerpAngle takes the shorter arc, so blending 350 and 10 at 0.5 gives 0 rather than
			// 180.
			RecWaypoint wpMix = new RecWaypoint(wp.gridCell, Mathf.Lerp(wp.locX, wpNext.locX, mix),
				Mathf.Lerp(wp.locZ, wpNext.locZ, mix), Mathf.LerpAngle(wp.directionOfMove, wpNext.directionOfMove, mix),
				Mathf.LerpAngle(wp.directionOfView, wpNext.directionOfView, mix), wp.myAnimState);
			return wpMix;
		} else {
			// Enemy branch, the same as the player branch but reading enemyPaths.
			if(playbackTime >= totalFramesRecorded-1) {
				return enemyPaths[charIndex].waypoints[enemyPaths[charIndex].waypoints.Count-1];
			}
			RecWaypoint wp = enemyPaths[charIndex].waypoints[(int)playbackTime];
			RecWaypoint wpNext = enemyPaths[charIndex].waypoints[(int)playbackTime+1];
			float mix = playbackTime-(int)playbackTime;
			RecWaypoint wpMix = new RecWaypoint(wp.gridCell, Mathf.Lerp(wp.locX, wpNext.locX, mix),
				Mathf.Lerp(wp.locZ, wpNext.locZ, mix), Mathf.LerpAngle(wp.directionOfMove, wpNext.directionOfMove, mix),
				Mathf.LerpAngle(wp.directionOfView, wpNext.directionOfView, mix), wp.myAnimState);
			return wpMix;
		}
	}
}
