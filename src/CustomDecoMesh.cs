/*
 * Describes a decoration's footprint as rows of integer cell types and turns it into grid cell
 * positions for placement and overlap tests. GetCellPositions(rotation) builds offsets from the
 * rows and rotates them. The two-argument overload shifts those offsets by a center, and the
 * parameterless one uses the stored mPosition and mRotation. CheckCollision compares the absolute
 * cells of two meshes built that way. When the object is selected in the editor, it draws a sphere
 * for each occupied cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomDecoMesh : MonoBehaviour {
    [System.Serializable]
    public class RowOfBools {
        /// <summary>
        /// One row of the footprint; a nonzero entry marks an occupied cell, and its value is kept
        /// as that cell's type.
        /// </summary>
        public int[] cellTypes;
    }
    /// <summary>
    /// Row index i becomes offset y = -i and column index j becomes x = j, so later rows run toward
    /// negative y.
    /// </summary>
    public List<RowOfBools> rows;
    public string meshId;

    /// <summary>
    /// Grid cell used as the footprint's origin; of the rotation values, only 90, 180 and 270
    /// change the footprint.
    /// </summary>
    public Coordinates mPosition;
    public int mRotation;
    
    /// <summary>
    /// Returns true as soon as any absolute cell of this mesh equals, by ==, one of otherMesh's
    /// cells, each mesh using its own stored position and rotation. Every pair is compared, and if
    /// either footprint is empty the result is false.
    /// </summary>
    public bool CheckCollision(CustomDecoMesh otherMesh){
        Dictionary<Coordinates, int> ownPositions = GetCellPositions(mRotation, mPosition);
        Dictionary<Coordinates, int> otherPositions = otherMesh.GetCellPositions(otherMesh.mRotation, otherMesh.mPosition);
        foreach (KeyValuePair <Coordinates, int> kv in ownPositions) {
            foreach(KeyValuePair <Coordinates, int> kvo in otherPositions) {
                if (kv.Key == kvo.Key) {
                    return true;
                }
            }
        }
        return false;
    }
	
	/// <summary>
	/// Rotates the offsets, then adds center to each: offset (1,2) with center (5,3) gives (6,5).
	/// Cell types carry over unchanged.
	/// </summary>
	public Dictionary<Coordinates, int> GetCellPositions(int rotation, Coordinates center) {
        Dictionary<Coordinates, int> cellOffsets = GetCellPositions(rotation);
        Dictionary <Coordinates, int> newCellOffsets = new Dictionary<Coordinates, int>();
        foreach (KeyValuePair<Coordinates, int> kv in cellOffsets) {
            newCellOffsets.Add(new Coordinates(kv.Key.x + center.x, kv.Key.y + center.y), kv.Value);
        }
        return newCellOffsets;

    }

    public Dictionary<Coordinates, int> GetCellPositions() {
        return GetCellPositions(mRotation, mPosition);
    }

    /// <summary>
    /// Builds offsets from the rows, then rotates them about cell (0,0). Any rotation other than
    /// 90, 180 or 270, including 0, returns them unrotated.
    /// </summary>
    public Dictionary<Coordinates, int> GetCellPositions(int rotation) {
        Dictionary <Coordinates, int> cellOffsets = new Dictionary<Coordinates, int>();
        for (int i = 0; i < rows.Count; i++) {
            for (int j = 0; j < rows[i].cellTypes.Length; j ++) {
                // Zero entries are skipped, so they occupy no cell and can never collide.
                if (rows[i].cellTypes[j] != 0) {
                    cellOffsets.Add(new Coordinates(j,-i), rows[i].cellTypes[j]);
                }
            }
        }
        // Each branch copies the keys and values into lists, transforms the keys, then clears and
        // refills the dictionary, because keys cannot be replaced while it is being enumerated.
        // For 90, (x,y) becomes (-y,x), so offset (2,-1) goes to (1,2).
        if (rotation == 90) {
            List<Coordinates> keys = new List<Coordinates>();
            List<int> values = new List<int>();
            foreach(KeyValuePair <Coordinates, int> kv in cellOffsets) {
                keys.Add(kv.Key);
                values.Add(kv.Value);
                keys[keys.Count - 1] = new Coordinates(-keys[keys.Count - 1].y, keys[keys.Count - 1].x);
            }
            cellOffsets.Clear();
            for (int i = 0; i < keys.Count; i++) {
                cellOffsets.Add(keys[i], values[i]);
            }
        } else if (rotation == 180) {
            List<Coordinates> keys = new List<Coordinates>();
            List<int> values = new List<int>();
            foreach(KeyValuePair <Coordinates, int> kv in cellOffsets) {
                keys.Add(kv.Key);
                values.Add(kv.Value);
                // 180 negates both axes, so (2,-1) becomes (-2,1).
                keys[keys.Count - 1] = new Coordinates(-keys[keys.Count - 1].x, -keys[keys.Count - 1].y);
            }
            cellOffsets.Clear();
            for (int i = 0; i < keys.Count; i++) {
                cellOffsets.Add(keys[i], values[i]);
            }
        } else if (rotation == 270) {
            List<Coordinates> keys = new List<Coordinates>();
            List<int> values = new List<int>();
            foreach(KeyValuePair <Coordinates, int> kv in cellOffsets) {
                keys.Add(kv.Key);
                values.Add(kv.Value);
                // 270 maps (x,y) to (y,-x), so (2,-1) becomes (-1,-2).
                keys[keys.Count - 1] = new Coordinates(keys[keys.Count - 1].y, -keys[keys.Count - 1].x);
            }
            cellOffsets.Clear();
            for (int i = 0; i < keys.Count; i++) {
                cellOffsets.Add(keys[i], values[i]);
            }
        }
        return cellOffsets;
    }

    /// <summary>
    /// Draws the unrotated rows at the transform's position, with row i at world z offset -i;
    /// mRotation and mPosition are not used here.
    /// </summary>
    private void OnDrawGizmosSelected() {
        Gizmos.color = new Color(0,0,1,0.5f);
        for (int i = 0; i < rows.Count; i++) {
            for (int j = 0; j < rows[i].cellTypes.Length; j ++) {
                if (rows[i].cellTypes[j] != 0) {
                    Gizmos.DrawSphere(this.transform.position + new Vector3(j,0,-i), 0.55f); 
                    // Cells of type 2 get a second sphere one unit higher.
                    if (rows[i].cellTypes[j] == 2) {
                        Gizmos.DrawSphere(this.transform.position + new Vector3(j,1,-i), 0.55f); 
                    }
                }
            }
        }
    }
}
