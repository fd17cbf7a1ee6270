/*
 * Base record holding a character's health for turn-start snapshots.
 */
using UnityEngine;

public class RecCharInfo  {
	public int health;

}
