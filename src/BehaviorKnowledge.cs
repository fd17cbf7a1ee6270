/*
 * Rebuilds an enemy's picture of the fight each time refreshKnowledge runs. It records which
 * player characters the enemy is trading fire with and who holds cover, which room it stands in
 * and the room beyond each door, and which rooms players might be in, judged from known positions
 * and heard sounds. From that it derives doors to watch, adjacent rooms believed free of players,
 * and a subset of those rooms whose other doors also lead nowhere risky. Every collection except
 * opposingCells is replaced with a new list on each refresh, and this class fills them only there.
 */
using UnityEngine;
using System.Collections.Generic;

public class BehaviorKnowledge {
	public EnemyCharacter character;
	public Room myRoom;
	public Room[] adjacentRooms;
	public bool playerInRoom;
	public int numPlayersInRoom;
	public List<Room> roomsPlayersMightBeIn;
	public List<Room> safeRooms;
	public List<GridCell> safeDoors;
	public List<Room> superSafeRooms;
	public List<GridCell> doorsOfInterest;
	public List<Character> guysEngagedWith;
	public int numHaveHalfCoverFrom;
	public int numHaveFullCoverFrom;
	public int numOpposingInHalfCover;
	public int numOpposingInFullCover;
	public List<GridCell> opposingCells = new List<GridCell>();	
	
	public BehaviorKnowledge(EnemyCharacter enemy){
		character = enemy;
	}
	
	public void refreshKnowledge(){
		opposingCells.Clear();
		playerInRoom = false;
		numPlayersInRoom = 0;
		numOpposingInFullCover = 0;
		numHaveHalfCoverFrom = 0;
		numOpposingInHalfCover = 0;
		numHaveFullCoverFrom = 0;
		guysEngagedWith = new List<Character>();
		foreach(PlayerCharacter playerCharacter in GameManager.m.playerCharacters){
			if(playerCharacter.isOutOfTheGame()){ continue; }
			// A player counts as engaged if either side targets the other; out-of-game players are
			// skipped.
			if(playerCharacter.personShootingAt == character || character.personShootingAt == playerCharacter){
				guysEngagedWith.Add(playerCharacter);
				// Full cover counts only while leaning; otherwise half cover is checked, so each
				// engaged player adds at most one to each side's cover counters.
				if(playerCharacter.isLeaning && playerCharacter.MyGridCell.hasFullCoverFromCharacter(playerCharacter,character)){
					numOpposingInFullCover++;
				}else if(playerCharacter.MyGridCell.hasHalfCoverFromCell(character.MyGridCell)){
					numOpposingInHalfCover++;
				}
				if(character.isLeaning && character.MyGridCell.hasFullCoverFromCharacter(character,playerCharacter)){
					numHaveFullCoverFrom++;
				}else if(character.MyGridCell.hasHalfCoverFromCell(playerCharacter.MyGridCell)){
					numHaveHalfCoverFrom++;
				}
			}
		}
		myRoom = character.MyGridCell.MyRoom();
		// Falls back to the entry door's room when the enemy's cell has no room.
		if(myRoom == null && character.entryDoor != null){
			myRoom = character.entryDoor.MyRoom();
		}
		adjacentRooms = new Room[myRoom.doors.Length];
		// adjacentRooms runs parallel to myRoom.doors: slot i holds the room across door i, the
		// last non-self room if that door connects several, or null when it connects none.
		for(int i=0;i<adjacentRooms.Length;i++){
			List<Room> rooms = myRoom.doors[i].ConnectedRooms();
			foreach(Room room in rooms){
				if(room != myRoom){
					adjacentRooms[i] = room;
				}
			}
		}
		roomsPlayersMightBeIn = new List<Room>();
		safeRooms = new List<Room>();
		superSafeRooms = new List<Room>();
		doorsOfInterest = new List<GridCell>();
		safeDoors = new List<GridCell>();
		foreach(EnemyCharacter.SoldierKnowledge knowledge in character.knowledge.knownPlayerSoldiers){
			if(knowledge.soldier.isDead()){
				continue;
			}
			// A soldier seen leaning and still at its last known cell also threatens from the cell
			// it leans into.
			if(knowledge.soldier.MyGridCell == knowledge.lastKnownCell && knowledge.soldier.isLeaning){
				opposingCells.Add(knowledge.soldier.cellLeaningInto);
			}
			opposingCells.Add(knowledge.lastKnownCell);
			Room playerRoom = knowledge.lastKnownCell.MyRoom();
			// With full knowledge the soldier's actual cell replaces the last sighting.
			if(knowledge.hasFullKnowledge){
				playerRoom = knowledge.soldier.MyGridCell.MyRoom();
			}
			// myRoom itself is listed as a room players might be in when a soldier is placed
			// there.
			if(playerRoom == myRoom){
				playerInRoom = true;
				numPlayersInRoom++;
				if(roomsPlayersMightBeIn.Contains(playerRoom) == false){ 
					roomsPlayersMightBeIn.Add(playerRoom);
				}
			}
			for(int i=0;i<adjacentRooms.Length;i++){
				if(adjacentRooms[i] == null){ continue; }
				if(adjacentRooms[i] == playerRoom){
					if(roomsPlayersMightBeIn.Contains(playerRoom) == false){ 
						roomsPlayersMightBeIn.Add(playerRoom);
					}
					GridCell door = myRoom.doors[i];
					if(doorsOfInterest.Contains(door) == false){
						doorsOfInterest.Add(door);
					}
				}
			}
		}
		foreach(EnemyCharacter.SoundKnowledge sound in character.knowledge.soundsHeard){
			// A sound at a door touching myRoom marks only that door; other sounds mark an
			// adjacent room and its door, and sounds from farther rooms are ignored.
			if(sound.cellFrom.isDoor){
				if(sound.cellFrom.ConnectedRooms().Contains(myRoom)){
					if(doorsOfInterest.Contains(sound.cellFrom) == false){
						doorsOfInterest.Add(sound.cellFrom);
					}
				}
			}else{
				Room soundRoom = sound.cellFrom.MyRoom();
				for(int i=0;i<adjacentRooms.Length;i++){
					if(adjacentRooms[i] == null){ continue; }
					if(adjacentRooms[i] == soundRoom){
						if(roomsPlayersMightBeIn.Contains(soundRoom) == false){ 
							roomsPlayersMightBeIn.Add(soundRoom);
						}
						GridCell door = myRoom.doors[i];
						if(doorsOfInterest.Contains(door) == false){
							doorsOfInterest.Add(door);
						}
					}
				}
			}
		}
		// safeDoors and safeRooms are filled in step, so index i of one matches the other.
		for(int i=0;i<adjacentRooms.Length;i++){
			Room adjacentRoom = adjacentRooms[i];
			if(adjacentRoom != null && roomsPlayersMightBeIn.Contains(adjacentRoom) == false){
				safeDoors.Add(myRoom.doors[i]);
				safeRooms.Add(adjacentRoom);
			}
		}
		foreach(Room safeRoom in safeRooms){
			// Example: an adjacent room with no suspected players but a second door into a
			// suspected room stays in safeRooms but is left out of superSafeRooms.
			bool trulySafe = true;
			for(int i=0;i<safeRoom.doors.Length;i++){
				List<Room> rooms = safeRoom.doors[i].ConnectedRooms();
				foreach(Room room in rooms){
					//so long as the door doesn't lead to a risky room
					if(room != safeRoom && character.behaviorKnowledge.roomsPlayersMightBeIn.Contains(room)){
						trulySafe = false;
						break;
					}
				}
			}
			if(trulySafe){
				superSafeRooms.Add(safeRoom);
			}
		}
	}
	
}
