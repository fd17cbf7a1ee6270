/*
 * Extends a list data item with six numeric stats and a model prefab.
 */
using UnityEngine;

public class MetroGunData : MetroListDataItem
{
	public float accuracy;

	public float weight;

	public float noise;

	public float damage;

	public float rateOfFire;

	public float range;

	public GameObject modelPrefab;
}
