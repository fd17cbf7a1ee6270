using UnityEngine;

//a pooled marker drawn on a grid cell (the cells a grenade may be thrown to)
public class CellVisual : PooledObject {
}
