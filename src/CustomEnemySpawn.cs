/*
 * Stores one enemy spawn's grid position, rotation, enemy type, two behaviour settings, difficulty
 * flags and visual.
 */
using UnityEngine;

public class CustomEnemySpawn : MonoBehaviour {
    public string enemyType;

    public Coordinates mPosition;
    public int mRotation;
	public EnemySpawnPoint.behaviorType combatBehavior;
	public EnemySpawnPoint.behaviorType alertedBehavior;
    public bool[] difficulties;
	public bool alwaysSpawn;
    public EnemyCharacter myVisual;
}
