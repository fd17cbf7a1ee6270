/*
 * Pairs a grid cell with a rotation; copy returns a new placement holding the same cell.
 */
using UnityEngine;

public class CharacterPlacement 
{
    public GridCell cell;
    public float rot;

    public CharacterPlacement(GridCell _loc, float _rot)
    {
        cell = _loc;
        rot = _rot;
    }

    public CharacterPlacement copy()
    {
        return new CharacterPlacement(cell, rot);
    }

}
