/*
 * Empty Unity component class that declares no fields or behaviour.
 */
using UnityEngine;

public class PlayerPrefsCloud : MonoBehaviour {
}
