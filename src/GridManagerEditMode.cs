/*
 * Builds and animates the editor's block grid for a level held as a flat, row-major color array,
 * where index = z * width + x. GenerateGridFromTexture2D must run first: it sizes the floor,
 * stores the colors and dimensions, and spawns one block per color high above the grid. Each
 * frame, Update eases every block toward a height chosen by its color, while raising the selected
 * cells and giving them the selected material. SetCoordinateToValue edits colors by numeric value,
 * SetBlockColors refreshes materials from those colors, and GetLevelString turns the colors back
 * into one digit per cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridManagerEditMode : MonoBehaviour {

	public Transform decoBlockPrefab;

    /// <summary>
    /// One block per cell, indexed the same way as colors.
    /// </summary>
    public Transform[] decoBlocks;

    Color[] colors;
    int width, height;

    public Transform floorMesh;

    GameObject decoBlocksParent;

    public Material fullCover;
    public Material halfCover;
    public Material doorMat;
    public Material penetratable;
    public Material selected;

    [System.NonSerialized]
    public Coordinates currentlySelectedCell;

    /// <summary>
    /// Update highlights and raises the blocks at these coordinates.
    /// </summary>
    [System.NonSerialized]
    public List<Coordinates> currentlySelectedCells = new List<Coordinates>();

    /// <summary>
    /// Distance in units per second that Update moves a block toward its target height.
    /// </summary>
    public float dropSpeed = 45;

    public void GenerateGridFromTexture2D(Color[] _colors, int mWidth, int mHeight, string mName) {
        // Centers the floor under blocks that sit at integer x from 0 to width-1 and z from 0 to
        // height-1, so width 10 gives center x 4.5. The texture repeats once every two cells.
        floorMesh.transform.position = new Vector3(mWidth * 0.5f - 0.5f, 0, mHeight * 0.5f - 0.5f);
        floorMesh.transform.localScale = new Vector3(mWidth, mHeight, 1);
        floorMesh.renderer.material.SetTextureScale("_MainTex", new Vector2(mWidth * 0.5f, mHeight * 0.5f));

        colors = _colors;
        width = mWidth;
        height = mHeight;
		
        // colors.Length must not exceed width * height, because the loop below indexes this array
        // with each color index.
        decoBlocks = new Transform[width * height];

        decoBlocksParent = new GameObject("BlocksParent");
        decoBlocksParent.transform.parent = this.transform;
        for (int i = 0; i < colors.Length; i++) {
            int x = 0;
            int z = 0;
            XZFromI(i, ref x , ref z );
            // Blocks start at a random whole height from 4 to 29, and Update then drops them into
            // place.
            Transform decoBlock = Instantiate(decoBlockPrefab, new Vector3(x,Random.Range(4,30),z), Quaternion.identity) as Transform;
            decoBlocks[i] = decoBlock;
            decoBlocks[i].parent = decoBlocksParent.transform;
            SetBlockColor(i);
        }
    }

    /// <summary>
    /// Emits one digit per recognised color: white 0, green 1, red 2, yellow 3, blue 4, magenta 6.
    /// Any other color adds nothing, so the string can be shorter than colors.Length.
    /// </summary>
    public string GetLevelString() {
        string goingString = string.Empty;
        for (int i = 0; i < colors.Length; i ++) {
            if (colors[i] == Color.white) {
                goingString += "0";
            } else if (colors[i] == Color.green) {
                goingString += "1";
            } else if (colors[i] == Color.red) {
                goingString += "2";
            } else if (colors[i] == new Color(1,1,0,1))
            {
                goingString += "3";
            } else if (colors[i] == Color.blue) {
                goingString += "4";
            } else if (colors[i] == new Color(1,0,1,1))
            {
                goingString += "6";
            }

        }
        return goingString;
    }


    /// <summary>
    /// Peels off whole rows by repeated subtraction: with width 10, i = 23 gives z = 2 and x = 3. z
    /// is incremented from whatever value it comes in with, so callers pass 0.
    /// </summary>
    void XZFromI(int i, ref int x, ref int z) {
        while (i >= width) {
            i -= width;
            z++;
        }
        x = i;
    }

    /// <summary>
    /// Inverse of XZFromI: (3,2) with width 10 gives 23. The pair (-1,-1) returns -1, which matches
    /// no block index.
    /// </summary>
    int IFromXZ(int x , int z) {
        if (x == -1 && z == -1) {
            return -1;
        }
        return (z * width + x);
    }
	
	/// <summary>
	/// Hiding moves every block to a random height between -15 and -5, so when the grid is shown
	/// again Update raises the blocks back into place.
	/// </summary>
	public void ToggleRenderers() {
		decoBlocksParent.SetActive(!decoBlocksParent.activeSelf);
		if (!decoBlocksParent.activeSelf) {
			for (int i = 0; i < decoBlocks.Length; i ++) {
				decoBlocks[i].transform.position = new Vector3(decoBlocks[i].position.x, Random.Range(-15f, -5f), decoBlocks[i].position.z);
			}
		}
	}

    void Update() {
        if (decoBlocks == null) {
            return;
        }
        // Frames lasting 0.2 seconds or longer are skipped, as are frames where the grid is hidden
        // or not yet built.
        if (Time.deltaTime >= 0.2f) {
            return;
        }
        if (!decoBlocksParent.activeSelf) {
            return;
        }
        int index = IFromXZ(currentlySelectedCell.x, currentlySelectedCell.y);
        List<int> indexes = new List<int>();
        foreach (Coordinates c in currentlySelectedCells) {
            indexes.Add(IFromXZ(c.x, c.y));
        }

        for (int i = 0; i < decoBlocks.Length; i++) {
            float height = 0;
            // A block that still has the selected material but is no longer selected gets its
            // color's material back.
            if(!indexes.Contains(i) && decoBlocks[i].renderer.sharedMaterial == selected) {
                SetBlockColor(i);
            }

            if (indexes.Contains(i)) {
                if (decoBlocks[i].renderer.sharedMaterial != selected) {
                    decoBlocks[i].renderer.sharedMaterial = selected;
                }
                height = 0.5f;
            } else {
                
                // Target heights by color: white -2, yellow and red 1, green 0, blue 0.5; any
                // other color keeps the default of 0.
                if (colors[i] == Color.white) {
                    height = -2;
                } else if (colors[i] == new Color(1,1,0,1) || colors[i] == Color.red) {
					height = 1;
				} else if (colors[i] == Color.green) {
                    height = 0;
                } else if (colors[i] == Color.blue) {
                    height = 0.5f;
                }
            }

            // MoveTowards steps at most Time.deltaTime * dropSpeed and lands exactly on the
            // target, so this exact comparison stops further moves once the block arrives.
            if (decoBlocks[i].position.y != height) {
					decoBlocks[i].position = Vector3.MoveTowards(decoBlocks[i].position, new Vector3(decoBlocks[i].position.x, height, decoBlocks[i].position.z), Time.deltaTime * dropSpeed);
			}
        }
    }

    /// <summary>
    /// Reverses GetLevelString's mapping; values other than 0 to 4 and 6 leave the color unchanged.
    /// Only the color changes here, so a call to SetBlockColors is needed to update materials. new
    /// Color(1,1,0) has alpha 1, so it equals the yellow tested elsewhere.
    /// </summary>
    public void SetCoordinateToValue(Coordinates c, int val) {
        int thisIndex = IFromXZ(c.x,c.y);
        if (val == 0) {
            colors[thisIndex] = Color.white;
        } else if (val == 1) {
            colors[thisIndex] = Color.green;
        } else if (val == 2) {
            colors[thisIndex] = Color.red;
        } else if (val == 3) {
            colors[thisIndex] = new Color(1,1,0);
        } else if (val == 4) {
            colors[thisIndex] = Color.blue;
        } else if (val == 6) {
            colors[thisIndex] = new Color(1,0,1);
        }
    }

    public void SetBlockColors() {
        for (int i = 0; i < colors.Length; i ++) {
            SetBlockColor(i);
        }
    }

    /// <summary>
    /// White and red both use fullCover, and colors with no branch, such as magenta, keep the
    /// block's current material.
    /// </summary>
    void SetBlockColor(int i){
        if (colors[i] == Color.white) {
            decoBlocks[i].renderer.sharedMaterial = fullCover;
        } else if (colors[i] == Color.red) {
            decoBlocks[i].renderer.sharedMaterial = fullCover;
        } else if (colors[i] == Color.green) {
            decoBlocks[i].renderer.sharedMaterial = halfCover;
        } else if (colors[i] == new Color(1,1,0,1)) {
            decoBlocks[i].renderer.sharedMaterial = doorMat;
        } else if (colors[i] == Color.blue) {
            decoBlocks[i].renderer.sharedMaterial = penetratable;
        }
    }
}
