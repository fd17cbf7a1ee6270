/*
 * Marks out in the editor the grid rectangle and defusal time for a bomb, and puts that bomb into
 * an active state. Start deactivates the bomb whenever the game is not in bomb defusal mode. Spawn
 * copies the time into all three timer fields, orders the corners and gathers the covered cells.
 */
using UnityEngine;
using System.Collections.Generic;
public class BombSpawnPoint : MonoBehaviour
{
    public int xCoordinate;
    public int zCoordinate;
    public int xCoordinate2;
    public int zCoordinate2;
    public Bomb myBomb;
    public float timeToDefuseBomb = 10.0f;

    void Start()
    {
        if(!GameManager.m.doingBombDefusal())
        {
            myBomb.gameObject.SetActive(false);
        }
    }

    public Bomb Spawn()
    {
        Bomb thisBomb = myBomb;
        thisBomb.timeLeftToDefuse = timeToDefuseBomb;
        thisBomb.timeToDefuseTotal = timeToDefuseBomb;
        thisBomb.visualTimeLeftToDefuse = timeToDefuseBomb;

        //set x co-ords side by side
        if (xCoordinate > xCoordinate2)
        {
            int swap = xCoordinate2;
            xCoordinate2 = xCoordinate;
            xCoordinate = swap;
        }

        //set z co-ords front to back
        if (zCoordinate > zCoordinate2)
        {
            int swap = zCoordinate2;
            zCoordinate2 = zCoordinate;
            zCoordinate = swap;
        }
        thisBomb.myGridCells = new List<GridCell>();
        // Upper bounds are exclusive: corners (2,3) and (4,5) give x 2–3 and z 3–4, which is four
        // cells. Equal coordinates give no cells.
        for (int xDiff = xCoordinate; xDiff < xCoordinate2; xDiff++)
        {
            for (int zDiff = zCoordinate; zDiff < zCoordinate2; zDiff++)
            {
                thisBomb.myGridCells.Add(GridManager.gridManager.getCell(xDiff, zDiff));
            }
        }
        thisBomb.myState = Bomb.BombState.active;
        return thisBomb;
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        // Coordinates are shifted by half a cell so the outline lies on cell edges rather than
        // centres.
        Gizmos.DrawLine(new Vector3(xCoordinate-0.5f, -0.5f, zCoordinate-0.5f), new Vector3(xCoordinate2 - 0.5f, -0.5f, zCoordinate-0.5f));
        Gizmos.DrawLine(new Vector3(xCoordinate-0.5f, -0.5f, zCoordinate-0.5f), new Vector3(xCoordinate-0.5f, -0.5f, zCoordinate2 - 0.5f));
        Gizmos.DrawLine(new Vector3(xCoordinate2-0.5f, -0.5f, zCoordinate-0.5f), new Vector3(xCoordinate2 - 0.5f, -0.5f, zCoordinate2 - 0.5f));
        Gizmos.DrawLine(new Vector3(xCoordinate-0.5f, -0.5f, zCoordinate2-0.5f), new Vector3(xCoordinate2 - 0.5f, -0.5f, zCoordinate2 - 0.5f));
    }
}
