/*
 * Stores only a grid position and a rotation value.
 */
using UnityEngine;

public class CustomPlayerSpawnEscape : MonoBehaviour {
    public Coordinates mPosition;
    public int mRotation;
}
