using UnityEngine;

//where a layout of the level puts an enemy: which enemy, which way he faces, how he behaves alerted and in a fight,
//and the level's things he is given (patrol points, areas of operations and avoidance)
public class EnemySpawnPoint : CharacterSpawnPoint {
	// read and written only as ints (custom levels); named after the game's Behavior classes
	public enum behaviorType {Aggressive, Normal, Defensive, Flanker, Coward};

	public EnemyCharacter enemyPrefab;
	public behaviorType combatBehavior = behaviorType.Normal;
	public behaviorType alertedBehavior = behaviorType.Normal;
	public EnemyCharacter.PatrolInfo patrolInfo;
	public Zone areaOfOperations;
	public Zone areaOfAvoidance;

	public GameObject visual;

	//the enemy, standing on the cell under the point
	public override Character Spawn() {
		GridCell cell = GridManager.gridManager.closestCell(transform.position);
		Vector3 at = new Vector3(cell.position.x, -0.5f, cell.position.z);
		EnemyCharacter ec = Instantiate(enemyPrefab, at, Quaternion.Euler(0f, initialOrientation, 0f)) as EnemyCharacter;
		ec.combatBehavior = combatBehavior;
		ec.alertedBehavior = alertedBehavior;
		ec.myPatrolInfo = patrolInfo;
		ec.areaOfOperations = areaOfOperations;
		ec.usesAreaOfOperations = areaOfOperations != null;
		ec.areaOfAvoidance = areaOfAvoidance;
		ec.usesAreaOfAvoidance = areaOfAvoidance != null;
		ec.directionOfView = initialOrientation;
		ec.desiredDirectionOfView = initialOrientation;
		ec.virtuaMan.position = at;
		ec.setupGridCoordinates();
		return ec;
	}

	public void turnOnVisual() {
		if (visual == null) {
			visual = Instantiate(Resources.Load("EnemySpawnVisual")) as GameObject;
			visual.transform.parent = transform;
			visual.transform.localEulerAngles = Vector3.zero;
			visual.transform.localPosition = Vector3.zero;
		}
	}

	public void turnOffVisual() {
		if (visual != null) {
			DestroyImmediate(visual);
		}
	}
}
