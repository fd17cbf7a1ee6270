using UnityEngine;

//the overlay over the grid that tints cells: a texture with a pixel a cell, drawn on this object's renderer
public class FogOfWar : MonoBehaviour {
	public Texture2D fogTexture;

	public void highlightCell(int x, int z, Color color) {
		if (fogTexture == null) {
			GridManager.Grid grid = GridManager.gridManager.grids[0];
			fogTexture = new Texture2D(grid.cellsWide, grid.cellsLong);
			if (renderer != null) {
				renderer.material.mainTexture = fogTexture;
			}
		}
		fogTexture.SetPixel(x, z, color);
		fogTexture.Apply();
	}
}
