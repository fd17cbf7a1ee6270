/*
 * Drives a melee enemy that never shoots and steers each frame tick by adding weighted unit
 * steering vectors. Those vectors are: chase the nearest visible player, else pursue the
 * best-rated memory, else wander; plus flocking with nearby zombies and obstacle avoidance. It
 * then turns smoothly toward the normalized sum and moves its virtuaMan if the target cell is
 * passable and holds no player. Memories come from heard sounds, being shot and losing sight of a
 * player; they count down by recordingDeltaTime and are scored through MemoryPreferences. An
 * attack starts when a visible player is within 1.5 and deals damage after a 0.2 second wind-up.
 */
using UnityEngine;
using System.Collections.Generic;

public class Zombie : EnemyCharacter {
	/// <summary>
	/// Created lazily by whichever memory method runs first; entries are removed once their timer
	/// runs out.
	/// </summary>
	public List<Memory> memories;
	/// <summary>
	/// rateMemory gives a bonus to any memory whose cell equals this memory's cell.
	/// </summary>
	public Memory targetMemory;

	public MemoryPreferences memoryPrefs;

	/// <summary>
	/// Players seen on the previous tick, compared with the fresh list to detect who was lost.
	/// </summary>
	public List<Character> visibleDudes;
	private bool doingAttack;
	private Character attackTarget;
	private float timeLeftToDealDamage;

	#region weights
	private float wanderAngle;
	private float wanderWeight = 1.5f;
	/// <summary>
	/// Because every steering term is roughly unit length and the sum is normalized, only the
	/// ratios matter: an obstacle response at 100 outweighs a chase at 15.
	/// </summary>
	private float obstacleAvoidanceWeight = 100f;
	private float separationWeight = 3f;
	private float alignmentWeight = 1.5f;
	private float cohesionWeight = 1.5f;
	private float chaseWeight = 15f;
	private float pursueMemoryWeight = 10f;

	private float soundMemoryDuration = 5f;
	private float playerLostMemoryDuration = 6f;
	private float shotAtMemoryDuration = 5f;
	private float timeToDealDamage = .2f;
	private int attackDamage = 50;

	private float wanderCircleDistance = 1f;
	private float wanderCircleRadius = .95f;
	/// <summary>
	/// The wander angle moves by a random amount in the range -100 to +100 degrees per call.
	/// </summary>
	private float angleChange = 200f;

	/// <summary>
	/// Probes at 0.1, 0.5 and 1 unit ahead along the heading.
	/// </summary>
	private float obstacleCheckDistance1 = .1f;
	private float obstacleCheckDistance2 = .5f;
	private float obstacleCheckDistance3 = 1f;

	private float flockRadius = 5f;
	private float separationDistance = 1.5f;

	#endregion

	public class Memory {
		private MemoryType memType;
		private float timeLeft;
		private GridCell sourceCell;

		public Memory(MemoryType _memType, GridCell _sourceCell, float _timeLeft) {
			memType = _memType;
			sourceCell = _sourceCell;
			timeLeft = _timeLeft;
		}

		/// <summary>
		/// Subtracts one recording tick and reports expiry; for example, with a 0.05 tick a 5
		/// second memory lasts 100 ticks.
		/// </summary>
		public bool decay() {
			timeLeft -= GameRecording.recordingDeltaTime;
			return (timeLeft <= 0);
		}

		public GridCell getCell() {
			return sourceCell;
		}

		public float getTimeLeft() {
			return timeLeft;
		}
	}

	[System.Serializable]
	public class MemoryPreferences {
		/// <summary>
		/// Negative, so each unit of distance lowers a memory's rating.
		/// </summary>
		public float memoryDistanceWeight = -1f;
		public float memoryIsCloseWeight = 10f;
		public float closenessRequirement = 5f;
		public float timeLeftWeight = 2f;
		public float alreadyTargetedWeight = 8f;
	}



	public enum MemoryType {
		sound,
		playerSeen
	};

	public override bool findSomeoneToShoot() {
		//don't shoot
		return false;
	}

	public override void shotAt(Character shooter) {
		addShotAtMemory(shooter);
	}

	/// <summary>
	/// The zombie becomes alerted on every sound, but it stores no memory and returns false when it
	/// can already see the source cell.
	/// </summary>
	public override bool hearSound(GridCell source, bool shareWithEnemies) {
		becomeAlerted();
		if(canSeeTargetCell(source))
			return false;
		
		addSoundHeardMemory(source);
		return true;
	}

	public override bool runFrameTick() {
		//vectors will be in form: x = heading x, y = heading z
		//first vector is this zombies current heading (we're currently going this way)
		float angleToFace = directionOfView * Mathf.PI/180f;
		// Heading is (sin, cos) of the yaw, so 0 degrees is (0, 1) along +z and 90 degrees is (1,
		// 0) along +x.
		Vector2 currentHeading = new Vector2(Mathf.Sin(angleToFace),Mathf.Cos(angleToFace));
		
		//flocking determines the final zombie heading
		//the final heading is determined by adding all these weighted steering vectors together
		
		//update visibleDudes
		if(visibleDudes == null)
			visibleDudes = new List<Character>();

		//get some new eyes on the zombie threats
		List<Character> visDudes = playersCanSee();

		//see any dudes we used to see? Create memories about the dudes we have lost track of
		if(visDudes != null) {
			// Must run before visibleDudes is replaced, otherwise the lost players could no longer
			// be found.
			foreach(Character c in visibleDudes) {
				if(visDudes.Contains(c)) {} //not a memory because we still see the dude
				else
					//uh oh
					addPlayerLostMemory(c);
			}

			visibleDudes = visDudes;
		}
		if(visDudes != null && visDudes.Count > 0) {
			//CHARGE (they can see some players)
			Character closest = closestCharacter(visDudes);
			// Weighted at 15 against the unit current heading, so the chase largely sets the new
			// direction.
			currentHeading += chaseVector(closest)*chaseWeight;
			
		} else if(hasMemories()) {
			//if this guy can see no one, he heads for the memory he likes best
			Memory favMemory = favoriteMemory();
			if(favMemory != null)
				currentHeading += chaseVector(favMemory.getCell())*pursueMemoryWeight;
		} else {
			//wander around aimlessly
			currentHeading += wander(currentHeading)*wanderWeight;
		}
		
		List<Zombie> fellowZombies = myFlock();
		if(fellowZombies.Count > 0) {
			//stay together scattered fool!
			currentHeading += cohesion(fellowZombies,currentHeading)*cohesionWeight;
			//get aligned with the brotherhood
			currentHeading += alignment(fellowZombies,currentHeading)*alignmentWeight;
			//don't walk into me, man
			currentHeading += separation(fellowZombies,currentHeading)*separationWeight;
			
		}
		
		//save my ass please, please save my ass!!!
		currentHeading += obstacleAvoidance(currentHeading)*obstacleAvoidanceWeight;
		
		//always good to clean up after yourself
		currentHeading.Normalize();
		
		//go do that
		float finalDirection = Mathf.Atan2(currentHeading.x,currentHeading.y)*Mathf.Rad2Deg;
		// If the summed heading was near zero, Normalize leaves it zero and Atan2(0, 0) gives 0
		// degrees. LerpAngle turns the short way round at a rate of five times the tick.
		directionOfView = Mathf.LerpAngle(directionOfView,finalDirection,GameRecording.recordingDeltaTime*5f); //okay, basically do that, but not too fast
		
		angleToFace = directionOfView * Mathf.PI/180f;
		// Movement follows the smoothed facing, not the desired one.
		currentHeading = new Vector2(Mathf.Sin(angleToFace),Mathf.Cos(angleToFace));
		
		float dX = currentHeading.x * moveSpeed()*GameRecording.recordingDeltaTime;
		float dZ = currentHeading.y * moveSpeed()*GameRecording.recordingDeltaTime;
		Vector3 desiredPosition = new Vector3(virtuaMan.position.x + dX, virtuaMan.position.y, virtuaMan.position.z + dZ);
		GridCell desiredCell = GridManager.gridManager.closestCell(desiredPosition);

		// A blocked move leaves the zombie in place but keeps the turn; onNewCell fires only when
		// the position crosses into another cell.
		if(desiredCell != null && ableToMoveTo(desiredCell)) {
			//I'm the master of my domain NOW
			virtuaMan.position = desiredPosition;
			//did this put me in a new cell? We don't like this
			if(MyGridCell != desiredCell) {
					onNewCell(desiredCell);
			}
		}
		
		//I am the master of my domain
		directionOfMove = directionOfView;
		
		//kraaaaaaaaaaains
		decayMemories ();
		
		// If the target is gone or dead, the last visible player within 1.5 becomes the target.
		// The timer keeps running either way, and when no target is found damageTarget does
		// nothing.
		if(doingAttack) {
			if(attackTarget == null || attackTarget.isDead()) {
				foreach(Character c in visDudes) {
					if(c as PlayerCharacter != null) {
						if((c as PlayerCharacter).isOutOfTheGame())
							continue;
						if(GridCell.LinearDistanceBetweenCells((c as PlayerCharacter).MyGridCell,MyGridCell) < 1.5f)
							attackTarget = c;
					}
				}
			}

			timeLeftToDealDamage -= GameRecording.recordingDeltaTime;
			if(timeLeftToDealDamage <= 0) {
				damageTarget();

				doingAttack = false;
				attackTarget = null;
			}
		} else {
			//okay, just last thing is to check if we're in a good position to attack someone, am I next to someone?
			//if so, ATTACK
			foreach(Character c in visDudes) {
				if(c as PlayerCharacter != null) {
					if((c as PlayerCharacter).isOutOfTheGame())
						continue;
					if(GridCell.LinearDistanceBetweenCells((c as PlayerCharacter).MyGridCell,MyGridCell) < 1.5f)
						attack(c);
				}
			}
		}

		return true;
	}

	public override void chooseAIForRound() {}

	public override void seeGrenade(GridCell source, float radius) {}

	
	#region flocking
	/// <summary>
	/// Adds a point on a circle of radius 0.95, centred one unit ahead, at wanderAngle. The result
	/// is a heading that drifts smoothly instead of jumping.
	/// </summary>
	public Vector2 wander(Vector2 currVector) {
		Vector2 wanderVector = Vector2.zero;
		Vector2 circleCenter = currVector;
		circleCenter.Normalize();
		circleCenter *= wanderCircleDistance;
		
		float angle = wanderAngle * Mathf.PI/180f;
		Vector2 displacement = new Vector2(Mathf.Sin(angle),Mathf.Cos(angle))*wanderCircleRadius;
		
		wanderVector = circleCenter + displacement;
		
		wanderVector.Normalize();
		
		//change the angle a little bit
		wanderAngle += Random.Range(0f,1f) * angleChange - angleChange*.5f;
		// A change of at most 100 degrees from an angle in 0 to 360 means one addition suffices:
		// -30 becomes 330, and 410 becomes 50 through the modulo.
		if(wanderAngle < 0)
			wanderAngle = 360f+wanderAngle;
		else
			wanderAngle = wanderAngle % 360f;
		
		return wanderVector;
	}

	/// <summary>
	/// A farther probe runs only when the nearer one hit an impassable cell or left the grid.
	/// Steering therefore happens only when all three probes are blocked; otherwise the result is
	/// zero.
	/// </summary>
	public Vector2 obstacleAvoidance(Vector2 currVector) {
		currVector.Normalize();

		float dX = currVector.x*obstacleCheckDistance1;
		float dZ = currVector.y*obstacleCheckDistance1;
		Vector3 checkPosition = new Vector3(virtuaMan.position.x+dX,virtuaMan.position.y,virtuaMan.position.z+dZ);
		GridCell checkCell = GridManager.gridManager.closestCell(checkPosition);
		if(checkCell == null || !checkCell.isPassable()) {
			float dX2 = currVector.x*obstacleCheckDistance2;
			float dZ2 = currVector.y*obstacleCheckDistance2;
			Vector3 checkPosition2 = new Vector3(virtuaMan.position.x+dX2,virtuaMan.position.y,virtuaMan.position.z+dZ2);
			checkCell = GridManager.gridManager.closestCell(checkPosition2);
		}
		if(checkCell == null || !checkCell.isPassable()) {
			float dX3 = currVector.x*obstacleCheckDistance3;
			float dZ3 = currVector.y*obstacleCheckDistance3;
			Vector3 checkPosition3 = new Vector3(virtuaMan.position.x+dX3,virtuaMan.position.y,virtuaMan.position.z+dZ3);
			checkCell = GridManager.gridManager.closestCell(checkPosition3);
		}
		
		if(checkCell == null || !checkCell.isPassable()) {
			float finalDirection = Mathf.Atan2(currVector.x,currVector.y)*Mathf.Rad2Deg;
			List<GridCell> adjCells = MyGridCell.GetAdjacentCells(true);
			GridCell closestToHeading = null;
			float closest = 1000f;
			foreach(GridCell g in adjCells) {
				if(g != null && g.isPassable()) {
					float cellFaceAngle = MyGridCell.angleToFaceCell(g);
					float dif = Mathf.Abs(cellFaceAngle - finalDirection);
					// Wraps the difference to the short way round: 350 against 10 gives 340, which
					// becomes 20.
					if(dif > 180f)
						dif = 360f - dif;
					if(dif < closest) {
						closest = dif;
						closestToHeading = g;
					}
				}
			}
			if(closestToHeading != null) {
				Vector3 faceVect = closestToHeading.position - virtuaMan.position;
				faceVect.Normalize();
				// Returns the correction from the current heading toward the chosen free
				// neighbour, not the direction to it.
				Vector2 dir = new Vector2(faceVect.x - currVector.x, faceVect.z - currVector.y);
				dir.Normalize();
				
				return dir;
			}
		}

		return Vector2.zero;
	}
	
	/// <summary>
	/// Living zombies other than this one, within flockRadius and not blocked by
	/// LineHelper.shotBlocked.
	/// </summary>
	public List<Zombie> myFlock() {
		List<Zombie> allMyBros = new List<Zombie>();
		
		foreach(EnemyCharacter e in GameManager.m.enemyCharacters) {
			Zombie z = e as Zombie;
			if(z != null && !z.isDead() && z != this && GridCell.LinearDistanceBetweenCells(MyGridCell,z.MyGridCell) <= flockRadius && !LineHelper.shotBlocked(MyGridCell,z.MyGridCell))
				allMyBros.Add(z);
		}
		
		return allMyBros;
	}

	
	public Vector2 cohesion(List<Zombie> zombies, Vector2 currVector) {
		Vector3 midPoint = Vector3.zero;
		
		foreach(Zombie z in zombies) {
			midPoint += z.virtuaMan.position;
		}
		
		// Callers pass a non-empty list, as runFrameTick checks the count first.
		midPoint /= (float)zombies.Count;
		
		Vector3 cohesionVector = midPoint - virtuaMan.position;
		cohesionVector.Normalize();
		return new Vector2(cohesionVector.x, cohesionVector.z);
	}

	public Vector2 alignment(List<Zombie> zombies, Vector2 currVector) {
		Vector2 alignVector = Vector3.zero;
		
		foreach(Zombie z in zombies) {
			float dir = z.directionOfView*Mathf.PI/180f;
			Vector2 brotherVector = new Vector2(Mathf.Sin(dir),Mathf.Cos(dir));
			alignVector += brotherVector;
		}
		
		
		// Left unnormalized, so opposing neighbours cancel: one facing 0 degrees and one facing
		// 180 degrees average to zero.
		alignVector /= (float)zombies.Count;
		
		return alignVector;
	}
	
	//the purpose of this one is to avoid other zombies
	public Vector2 separation(List<Zombie> zombies, Vector2 currVector) {
		Vector2 separationVector = Vector2.zero;
		
		foreach(Zombie z in zombies) {
			float dist = Vector3.Distance(z.virtuaMan.position, virtuaMan.position);
			if(dist <= separationDistance) {
				Vector3 diff = z.virtuaMan.position - virtuaMan.position;
				separationVector += new Vector2(diff.x,diff.z);
			}
		}
		
		separationVector.Normalize();
		return (-1f * separationVector);
	}
	#endregion

	/// <summary>
	/// Returns a list in every case, possibly empty; players out of the game are skipped.
	/// </summary>
	public List<Character> playersCanSee() {
		List<Character> sees = new List<Character>();
		
		foreach(PlayerCharacter pc in GameManager.m.playerCharacters) {
			if(pc.isOutOfTheGame())
				continue;
			if(canSeeTargetGuy(pc)) {
				sees.Add (pc);
			}
		}
		
		return sees;
	}

	/// <summary>
	/// Requires a non-empty list; on a tie the earlier entry is kept.
	/// </summary>
	public Character closestCharacter(List<Character> dudes) {
		Character closest = dudes[0];
		float closestDist = Vector3.Distance(virtuaMan.position,closest.virtuaMan.position);
		
		for(int i=1;i<dudes.Count;i++) {
			float thisDist = Vector3.Distance(virtuaMan.position,dudes[i].virtuaMan.position);
			if(thisDist < closestDist) {
				closestDist = thisDist;
				closest = dudes[i];
			}
		}
		
		return closest;
	}
	/// <summary>
	/// A direct line gives a straight heading toward the character. Otherwise the zombie heads for
	/// entry 1 of the A* path. With no path, or a path of one entry, the result is zero and the
	/// other steering terms decide.
	/// </summary>
	public Vector2 chaseVector(Character c) {
		if(!LineHelper.directPath(MyGridCell,c.MyGridCell)) {
			CharacterPlacementPath chaseToPlayer = PathHelper.findPathAStar(MyGridCell,c.MyGridCell, true, 5f);
			if(chaseToPlayer != null && chaseToPlayer.placements.Count > 1) {
				Vector3 dif = chaseToPlayer.placements[1].cell.position-virtuaMan.position;
				Vector2 d = new Vector2(dif.x,dif.z);
				d.Normalize();
				return d;
			}
		} else {
			Vector3 dif = c.virtuaMan.position-virtuaMan.position;
			Vector2 d = new Vector2(dif.x,dif.z);
			d.Normalize();
			return d;
		}
		
		return Vector2.zero;
	}

	/// <summary>
	/// Same as the character overload, but targets a fixed cell.
	/// </summary>
	public Vector2 chaseVector(GridCell gC) {
		if(!LineHelper.directPath(MyGridCell,gC)) {
			CharacterPlacementPath chaseToPlayer = PathHelper.findPathAStar(MyGridCell,gC, true, 5f);
			if(chaseToPlayer != null && chaseToPlayer.placements.Count > 1) {
				Vector3 dif = chaseToPlayer.placements[1].cell.position-virtuaMan.position;
				Vector2 d = new Vector2(dif.x,dif.z);
				d.Normalize();
				return d;
			}
		} else {
			Vector3 dif = gC.position-virtuaMan.position;
			Vector2 d = new Vector2(dif.x,dif.z);
			d.Normalize();
			return d;
		}
		
		return Vector2.zero;
	}
	
	/// <summary>
	/// Zombies may share cells with each other but never enter a cell holding a player.
	/// </summary>
	public bool ableToMoveTo(GridCell cell) {
		if(cell.isPassable()) {
			List<Character> occupants = cell.occupants;
			foreach(Character c in occupants) {
				if(c.isPlayer())
					return false;
			}
			
			return true;
		} else
			return false;
	}
	
	
	public bool hasMemories() {
		if(memories == null) {
			memories = new List<Memory>();
			return false;
		} else
			return (memories.Count > 0);
	}
	
	/// <summary>
	/// Expired entries are collected first because removing from a list inside its foreach would
	/// throw.
	/// </summary>
	public void decayMemories() {
		if(memories == null)
			memories = new List<Memory>();
		
		List<Memory> pushOutThePoorDecayed = new List<Memory>();
		
		foreach(Memory m in memories) {
			if(m.decay()) {
				//no longer important, push out
				pushOutThePoorDecayed.Add(m);
			}
		}
		
		foreach(Memory m in pushOutThePoorDecayed) {
			memories.Remove(m);
		}
	}
	
	/// <summary>
	/// The highest rating wins, and ties keep the earlier memory.
	/// </summary>
	public Memory favoriteMemory() {
		//yup, take the one with highest weight
		if(memories != null && memories.Count > 0) {
			Memory favMemory = memories[0];
			float favoriteRating = rateMemory(memories[0]);

			for(int i=1;i<memories.Count;i++) {
				float thisRating = rateMemory(memories[i]);
				if(thisRating > favoriteRating) {
					favoriteRating = thisRating;
					favMemory = memories[i];
				}
			}

			return favMemory;
		}

		return null;
	}

	/// <summary>
	/// With default weights, a memory 4 units away with 3 seconds left scores -4 + 10 + 6 = 12. One
	/// 8 units away with 5 seconds left scores -8 + 0 + 10 = 2.
	/// </summary>
	public float rateMemory(Memory m) {
		float rating = 0;

		GridCell cell = m.getCell();
		float dist = Vector3.Distance(cell.position,virtuaMan.position);
		rating += (dist*memoryPrefs.memoryDistanceWeight);

		if(dist <= memoryPrefs.closenessRequirement)
			rating += memoryPrefs.memoryIsCloseWeight;

		if(targetMemory != null && targetMemory.getCell() == cell)
			rating += memoryPrefs.alreadyTargetedWeight;

		rating += m.getTimeLeft()*memoryPrefs.timeLeftWeight;

		return rating;
	}

	public void addShotAtMemory(Character guyShotBy) {
		if(memories == null)
			memories = new List<Memory>();
		
		// Records the shooter's cell at the moment of the shot, lasting 5 seconds.
		Memory newMemory = new Memory(MemoryType.playerSeen, guyShotBy.MyGridCell, shotAtMemoryDuration);
		memories.Add (newMemory);
	}
	
	public void addPlayerLostMemory(Character lostPlayer) {
		if(memories == null)
			memories = new List<Memory>();
		
		Memory newMemory = new Memory(MemoryType.playerSeen, lostPlayer.MyGridCell, playerLostMemoryDuration);
		memories.Add(newMemory);
	}
	
	public void addSoundHeardMemory(GridCell source) {
		if(memories == null)
			memories = new List<Memory>();
		
		Memory newMemory = new Memory(MemoryType.sound, source, soundMemoryDuration);
		memories.Add(newMemory);
	}

	/// <summary>
	/// Only starts the wind-up; runFrameTick counts it down and then calls damageTarget.
	/// </summary>
	public void attack(Character target) {
		attackTarget = target;
		doingAttack = true;
		timeLeftToDealDamage = timeToDealDamage;
	}

	/// <summary>
	/// Deals 50 slash damage and adds the hit to the game recording; a null target is ignored.
	/// </summary>
	public void damageTarget() {
		if(attackTarget != null) {
			attackTarget.takeDamage(attackDamage,Character.damageType.slash,Vector3.zero,this);
			GameManager.m.gameRecording.AddEvent(new RecEventTakeDamage(this,attackTarget,attackDamage,string.Empty));
		}
	}
}
