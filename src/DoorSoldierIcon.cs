/*
 * Pairs a PlayerCharacter reference with a text mesh; stores references only.
 */
using UnityEngine;

public class DoorSoldierIcon : MonoBehaviour
{
	public PlayerCharacter associatedCharacter;

	public TextMesh soldierName;
}
