/*
 * Squad groups an array of player characters with the team info they were built from and drives
 * them as one unit through each game frame and turn. The constructor binds each character to its
 * team member by array index, so teamMembers must have at least as many entries as characters when
 * loadMyInfo is true. runFrameTick advances every character and lets high-level intelligence
 * characters reveal hidden enemies and bombs nearby, while endActions closes each live character's
 * AI action, turn and status effects. Inventory is held as two string slots per character, with
 * "none" marking an empty slot.
 */
using UnityEngine;

[System.Serializable]
public class Squad {
	public PlayerCharacter[] characters;
	public TeamInfo teamInfo;
	
	public Squad( PlayerCharacter[] pcs, TeamInfo ti, bool loadMyInfo ) {
		teamInfo = ti;
		characters = pcs;
		for ( int i = 0; i < characters.Length; i++ ) {
			if ( loadMyInfo ) {
				// Each character gets its own copy of the member info, and health starts at full,
				// derived from the health rating.
				characters[i].myInfo = teamInfo.teamMembers[i].Copy();
				characters[i].health = characters[i].maxHealth = Statistics.HealthByRating( characters[i].myInfo.health.rating );
				characters[i].name = "PC"+i+" "+characters[i].myInfo.firstName+" "+characters[i].myInfo.lastName;
				characters[i].mySquad = this;
				characters[i].indexInSquad = i;
			}
			else {
				characters[i].indexInSquad = i;
			}
		}
	}
	
	/// <summary>
	/// A new array of characters not out of the game is built on every read, so hasActiveCharacters
	/// and isMemberInCell each allocate one.
	/// </summary>
	public PlayerCharacter[] ActiveCharacters {
		get {
			System.Collections.Generic.List<PlayerCharacter> result = new System.Collections.Generic.List<PlayerCharacter>();
			foreach( PlayerCharacter pc in characters ) {
				if( !pc.isOutOfTheGame() ) {
					result.Add( pc );
				}
			}
			return result.ToArray();
		}
	}
	
	public void AwardCharactersWithXp( int xp ) {
		// Adds the xp to the first four members of PlayerValues.currSquadInfo rather than to this
		// squad's teamInfo.
		for ( int i = 0; i < 4; i++ ) {
			PlayerValues.currSquadInfo.teamMembers[i].experience += xp;
		}
	}
	
	public bool runFrameTick() {
		bool internalChange = false;
		foreach( PlayerCharacter pc in characters ) {
			// A character that is dead or down (dbno) only ticks if its AI acts while dead;
			// otherwise it skips scouting and its own tick for this frame.
			if( pc.isDead() ) {
				pc.deathTick();
			}
			if( pc.isDead() || pc.myCondition == Character.condition.dbno ) {
				if ( pc.myAI != null && pc.myAI.actsWhileDead ) {
					if ( pc.runFrameTick() ) {
						internalChange = true;
					}
				}
				continue;
			}
			// Hidden enemies and bombs count as spotted when closer than the range that
			// Statistics.IntelDistance gives for the character's modified special stat.
			if( pc.isIntelligence() && pc.myInfo.level >= 5 ) {
				foreach( EnemyCharacter target in GameManager.m.enemyCharacters ) {
					if( target.isDead() ) {
						continue;
					}
					if( target.isHidden ) {
						float dist = GridCell.LinearDistanceBetweenCells( pc.MyGridCell, target.MyGridCell );
						if ( dist < Statistics.IntelDistance( pc.ModifiedSpecial() ) ) {
							GameManager.m.gameRecording.AddEvent( new RecEventLookoutPing( (Character)target ) );
							target.showMe();
						}
					}
				}
				
				if ( GameManager.m.doingBombDefusal() ) {
					foreach( Bomb bomb in GameManager.m.bombs ) {
						if ( bomb.isHidden ) {
							foreach( GridCell cell in bomb.myGridCells ) {
								float dist = GridCell.LinearDistanceBetweenCells( cell, pc.MyGridCell );
								if( dist < Statistics.IntelDistance( pc.ModifiedSpecial() ) ) {
									GameManager.m.gameRecording.AddEvent( new RecEventLookoutPing( bomb ) );
									bomb.showMe();
									// Stops after the first bomb cell in range, so one bomb
									// records at most one ping per character per frame.
									break;
								}
							}
						}
					}
				}
			}
			
			if ( pc.runFrameTick() ) {
				internalChange = true;
			}
		}
		// True if any character's tick reported a change this frame.
		return internalChange;
	}
	
	public void endActions() {
		foreach( PlayerCharacter pc in characters ) {
			if ( pc.isOutOfTheGame() ) {
				continue;
			}
			if( pc.myAI != null ) {
				if ( pc.myAI.takingAction ) {
					pc.myAI.endAction();
				}
				pc.myAI.endTurn();
			}
			pc.statusEffectsEndTurn();
		}
	}
	
	public Vector3 UpdateBounds() {
		Vector3 meanPos = Vector3.zero;
		int aliveCount = 0;
		foreach( PlayerCharacter pc in characters ) {
			// Averages positions of characters that are alive and still in the game, e.g. (2,0,4)
			// and (4,0,8) give (3,0,6); with none counted the result stays at the origin.
			if( pc.isAlive() && !pc.isOutOfTheGame() ) {
				meanPos += pc.transform.position;
				aliveCount++;
			}
		}
		
		if( aliveCount != 0 ) {
			meanPos /= aliveCount;
		}
		// Any mean farther than 300 units from the origin is replaced by the origin.
		if ( meanPos.magnitude > 300 ) {
			return Vector3.zero;
		}
		return meanPos;
	}
	
	public void clearAIs() {
		foreach( PlayerCharacter pc in characters ) {
			pc.myAI = null;
		}
	}
	
	public void beginRound() {
		foreach( PlayerCharacter pc in characters ) {
			if( pc != null && pc.isAlive() && pc.myAI != null ) {
				pc.myAI.beginRound();
			}
		}
	}
	
	//does not remove any item... only checks if it has any...
	public int hasInventoryItem( string itemId )
	{
		int result = 0;
		// Counts matches in both slots of the first four characters, e.g. the item in slot 0 of
		// character 0 and slot 1 of character 2 returns 2.
		for(int i =0; i< 4; i++)
		{
			if(characters[i].myLoadout.invSlot0 == itemId)
			{
				result += 1;
			}
			if(characters[i].myLoadout.invSlot1 == itemId)
			{
				result += 1;
			}
		}
		return result;
	}
	
	//DOES remove item!
	public void useInventoryItem( string itemId )
	{
		// Clears only the first match, checking slot 0 before slot 1 for each character in order.
		for(int i =0; i< 4; i++)
		{
			if(characters[i].myLoadout.invSlot0 == itemId)
			{
				characters[i].myLoadout.invSlot0 = "none";
				return;
			}
			if(characters[i].myLoadout.invSlot1 == itemId)
			{
				characters[i].myLoadout.invSlot1 = "none";
				return;
			}
		}
	}
	
	//adds item to the first empty slot it finds...
	public void addInventoryItem( string itemId )
	{
		// If all eight slots are filled, the item is not stored and nothing reports it.
		for(int i =0; i < 4; i++)
		{
			if(characters[i].myLoadout.invSlot0 == "none")
			{
				characters[i].myLoadout.invSlot0 = itemId;
				return;
			}
			if(characters[i].myLoadout.invSlot1 == "none")
			{
				characters[i].myLoadout.invSlot1 = itemId;
				return;
			}
		}
	}
	
	public bool hasActiveCharacters() {
		return ActiveCharacters.Length > 0;
	}
	
	public bool isMemberInCell( GridCell cell ) {
		foreach( PlayerCharacter pc in ActiveCharacters ) {
			if( pc.MyGridCell == cell ) {
				return true;
			}
		}
		return false;
	}
}
