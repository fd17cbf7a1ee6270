/*
 * Holds wrist placement offsets and a muzzle point for a shotgun model, with no behaviour of its
 * own.
 */
using UnityEngine;

public class BreachingShotgun : MonoBehaviour
{
	public Vector3 positionOnWrist;

	public Vector3 eulerAnglesOnWrist;
	
	public Transform muzzle;
}
