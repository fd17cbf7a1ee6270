/*
 * Maps a world-space hit point to a cell of the first grid that GridManager holds, and returns the
 * cell at the cached coordinates instead once xCoordCache is set.
 */
using UnityEngine;

public class GridCellWorld : MonoBehaviour {
	public int xCoordCache = -1;
	public int zCoordCache = -1;
	
	public GridCell AssociatedGridCell
	{
		get
		{
			// A value of -1 in xCoordCache means no cell is cached; zCoordCache is not checked.
			if ( xCoordCache == -1 )
				return null;
			
			return GridManager.gridManager.grids[ 0 ][ xCoordCache, zCoordCache ];
		}
	}
	
	public GridCell MyGridCell( Vector3 hitPoint )
	{
	
		if ( AssociatedGridCell != null )
			return AssociatedGridCell;
	
		GridManager.Grid myGrid = null;
		if( GridManager.gridManager )
			myGrid = GridManager.gridManager.grids[ 0 ];
		if( myGrid == null )
			myGrid = ( GameObject.FindObjectOfType( typeof( GridManager ) ) as GridManager ).grids[ 0 ];
		
		// We offset all dots for the sake of the grid
		hitPoint += myGrid.firstCellPosition;
	
		// Rounding picks the nearest cell, so an offset point at x 2.4, z 3.6 gives cell 2, 4,
		// which is kept only if it lies inside cellsWide by cellsLong.
		int xUse = ( int )Mathf.RoundToInt( hitPoint.x );
		int zUse = ( int )Mathf.RoundToInt( hitPoint.z );
		if( xUse < myGrid.cellsWide && zUse < myGrid.cellsLong && xUse >= 0 && zUse >= 0 )
			return myGrid[ xUse, zUse ];	
		else 
			return null;
	}
	
	void OnDrawGizmosSelected() {
		
	}
}
