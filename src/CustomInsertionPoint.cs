/*
 * Hold an insertion point's door cell, entry-type flags and spawn coordinates, both as a scene
 * component and as a serializable class.
 */
using UnityEngine;

public class CustomInsertionPoint : MonoBehaviour {
    public Coordinates doorCell;
    public bool[] allowedEntryTypes;
    public Coordinates[] spawnPoints;
}

[System.Serializable]
public class CL_InsertionPoint {
    public Coordinates doorCell;

    public bool[] allowedEntryTypes;

    public Coordinates[] spawnPoints;
}
