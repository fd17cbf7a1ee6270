/*
 * Holds an ordered route of grid cells, each with a facing rotation, and keeps those rotations
 * consistent as the route is edited. Adding cells and marking or removing frame points all end in
 * recalculateRotations. It treats frame-point indices and door cells as fixed keys and turns
 * smoothly between them, or, with no keys, faces each cell toward the next one. framePoints stores
 * positions in placements, so removing the front cell shifts them down. rateSimilarity compares
 * two routes by length and per-cell facing, and claimLastCell moves this path's single claim to
 * its end cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterPlacementPath 
{
    public List<CharacterPlacement> placements;
    /// <summary>
    /// Sorted indices into placements whose rotations are held fixed while the others are
    /// interpolated; indices at or past the end are ignored by recalculateRotations.
    /// </summary>
    public List<int> framePoints;

	public GridCell claimedCell; //single cell, as only the path ends are ever "claimed"

    public CharacterPlacementPath()
    {
        placements = new List<CharacterPlacement>();
        framePoints = new List<int>();
    }

    /// <summary>
    /// Each placement is copied through its own copy(), and framePoints gets a new list, so editing
    /// the copy leaves this path alone; claimedCell is not carried over.
    /// </summary>
    public CharacterPlacementPath Copy()
    {
        CharacterPlacementPath cpp = new CharacterPlacementPath();
        foreach (CharacterPlacement pl in this.placements)
        {
            cpp.placements.Add(pl.copy());
        }
        cpp.framePoints = new List<int>(this.framePoints);
        return cpp;
    }

    public void Clear()
    {
    }

    /// <summary>
    /// Rotations are recomputed on every append, so a long path built cell by cell reruns the whole
    /// interpolation each time.
    /// </summary>
    public void AddPlace(CharacterPlacement placement)
    {
        placements.Add(placement);
        recalculateRotations();
    }

    /// <summary>
    /// Each AddPlace reruns recalculateRotations, which can replace the given direction on cells
    /// that are not frame points or doors.
    /// </summary>
    public void AddCellsFromPath(CharacterPlacementPath otherPath, float direction)
    {
        foreach (CharacterPlacement pl in otherPath.placements)
        {
			AddPlace(new CharacterPlacement(pl.cell, direction));
        }
    }
    public void AddCellsFromPath(CharacterPlacementPath otherPath)
    {
        foreach (CharacterPlacement pl in otherPath.placements)
        {
            AddPlace(pl.copy());
        }
    }

    /// <summary>
    /// Unlike AddPlace and removeFirstCell, this neither recomputes rotations nor shifts the stored
    /// framePoints indices.
    /// </summary>
    public void AddAtBeginning(CharacterPlacement cell)
    {
        placements.Insert(0, cell);
    }

    /// <summary>
    /// Throws on an empty path; the second-last accessors below need at least two placements.
    /// </summary>
    public GridCell lastCell()
    {
        return placements[placements.Count-1].cell;
    }

    public CharacterPlacement lastPlacement()
    {
        return placements[placements.Count-1];
    }

    public GridCell secondLastCell()
    {
        return placements[placements.Count - 2].cell;
    }

    public CharacterPlacement secondLastPlacement()
    {
        return placements[placements.Count - 2];
    }

    public int Length()
    {
        return placements.Count;
    }

    /// <summary>
    /// Sums the distance of each consecutive pair, so a path of zero or one cell measures 0.
    /// </summary>
    public float physicalLength()
    {
        float length = 0.0f;
        for(int i = 1; i < placements.Count; i++)
		{
			GridCell cell1 = placements[i-1].cell;
			GridCell cell2 = placements[i].cell;
			length += GridCell.LinearDistanceBetweenCells(cell1, cell2);
		}
		return length;
    }

    public void removeLastCell()
    {
        removeLastCell(true);
    }
    /// <summary>
    /// The frame point is dropped first, while its index still exists, and that call recomputes
    /// rotations before the cell itself goes.
    /// </summary>
    public void removeLastCell(bool showActive)
    {
        removeFramePoint(placements.Count - 1);
        placements.RemoveAt(placements.Count - 1);
    }

    public void removeFirstCell()
    {
        if (placements.Count > 0)
        {
            placements.RemoveAt(0);
            // Removes the value 0, not the position; then every remaining index drops by one so
            // each still names the same cell.
            framePoints.Remove(0);
            for (int i = 0; i < framePoints.Count; i++)
            {
                framePoints[i]--;
            }
        }
    }
    public GridCell getCell(int index)
    {
        return placements[index].cell;
    }
    public CharacterPlacement getPlacement(int index)
    {
        return placements[index];
    }
    public CharacterPlacement getPlacement(GridCell cell)
    {
        foreach (CharacterPlacement pl in placements)
        {
            if(pl.cell == cell)
            {
                return pl;
            }
        }
        return null;
    }

    public bool isCellOnPath(GridCell cell)
    {
        foreach (CharacterPlacement pl in placements)
        {
            if (cell == pl.cell)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the index of the first placement on that cell, or -1 when the cell is absent.
    /// </summary>
    public int indexOfCellInPath(GridCell cell)
    {
        foreach (CharacterPlacement pl in placements)
        {
            if (cell == pl.cell)
            {
                return placements.IndexOf(pl);
            }

        }
        return -1;
    }

    public bool isSecondToLastCell(GridCell cell)
    {
        if (placements.Count < 2)
        {
            return false;
        }
        if (secondLastPlacement().cell == cell)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Marks only the first index whose cell matches; if no cell matches, nothing changes.
    /// </summary>
    public void makeFramePoint(CharacterPlacement placement, bool showNode)
    {
        for (int i = 0; i < placements.Count; i++)
        {
            if (placements[i].cell == placement.cell)
            {
                ScDebug.Log("Found " + placement.cell);
                makeFramePoint(i, showNode);
				return;
			}
		}
    }

	/// <summary>
	/// Whatever rotation the cell already has becomes the fixed key value.
	/// </summary>
	public void makeFramePoint(int index, bool showNode)
	{
		//Mark a cell as a frame point, rotations will be interpolated to this node and others marked
        ScDebug.Log("making frame point " + index);
		if(!framePoints.Contains(index))
		{
            ScDebug.Log("this is a new frame point");
			framePoints.Add(index);
			framePoints.Sort();
        }
        recalculateRotations();
    }

    public void makeFramePoint(int index, float rotation)
    {
        placements[index].rot = rotation;
        if (!framePoints.Contains(index))
        {
            framePoints.Add(index);
            framePoints.Sort();
        }
        recalculateRotations();
    }

    public void removeFramePoint(CharacterPlacement placement)
    {
        for (int i = 0; i < placements.Count; i++)
        {
            if (placements[i].cell == placement.cell)
            {
                removeFramePoint(i);
            }
        }
    }

    /// <summary>
    /// Rotations are recomputed even when the index was not a frame point.
    /// </summary>
    public void removeFramePoint(int index)
	{
		if(framePoints.Contains(index))
		{
			framePoints.Remove(index);
			framePoints.Sort();
		}
        recalculateRotations();
	}

	public void recalculateRotations()
	{
        // Collects key indices in ascending order: listed frame points, plus door cells past the
        // start, whose rotation is reset to face them from the previous cell.
        List<int> rotationFrames = new List<int>();
		for(int i = 0; i < placements.Count; i++)
		{
			if(framePoints.Contains(i))
			{
				rotationFrames.Add(i);
            }
            else if (placements[i].cell.isDoor && i > 0)
            {
                rotationFrames.Add(i);
                placements[i].rot = placements[i - 1].cell.angleToFaceCell(placements[i].cell);
            }
        }
		if(rotationFrames.Count > 0 )
		{
			// The first segment runs from index 0, using its current rotation, to the first key.
			int firstFrame = 0;
			float firstRotation = placements[firstFrame].rot;
			int secondFrame = rotationFrames[0];
			float secondRotation = placements[secondFrame].rot;
			float frameLength = (secondFrame);
			float target = secondRotation - firstRotation;
			// Brings the turn into the -180 to 180 range so it goes the short way round.
			if(target > 0)
			{
				if(target > 180)
				{
					target = target - 360;
				}
			}
			else
			{
				if(target < -180)
				{
					target = target + 360;
				}
			}
			// Example: rotation 350 at index 0 and 10 at a key at index 4 gives target 20 and a
			// step of 5, so indices 1 to 3 get 355, 360 and 365; values are not wrapped back below
			// 360.
			float rotChooser = target / frameLength;
			for(int i = firstFrame+1; i < secondFrame; i++)
			{
				firstRotation += rotChooser;
				placements[i].rot = firstRotation;
			}
		}
		else
		{
			// With no keys, each cell faces its step to the next: +x gives 90, -x 270, +z 0, -z
			// 180, with x taking precedence; the last cell repeats the final step. Example:
			// (0,0),(1,0),(1,1) gives 90, 0, 0.
			for(int i = 1; i < placements.Count; i++)
			{
                int dx = placements[i].cell.xCoordinate - placements[i-1].cell.xCoordinate;
                int dz = placements[i].cell.zCoordinate - placements[i - 1].cell.zCoordinate;
                if (dx > 0)
				{
					placements[i-1].rot = 90;
					if(i == placements.Count-1)
					{
						placements[i].rot = 90;
					}
				}
				else if(dx < 0)
				{
					placements[i-1].rot = 270;
					if(i == placements.Count-1)
					{
						placements[i].rot = 270;
					}
				}
				else if(dz > 0)
				{
                    placements[i - 1].rot = 0;
					if(i == placements.Count-1)
					{
						placements[i].rot = 0;
					}
				}
				else if(dz < 0)
				{
                    placements[i - 1].rot = 180;
					if(i == placements.Count-1)
					{
						placements[i].rot = 180;
					}
				}
                else
                {
                    //no x, z change
                    placements[i].rot = placements[i-1].rot;

                }

            }
			return;
		}
		// Each key interpolates toward the next key the same way; cells after the final key all
		// copy its rotation.
		for(int i = 0; i < rotationFrames.Count; i++)
		{
			int ithFrame = rotationFrames[i];
			float firstRotation = placements[ithFrame].rot;
			if(i < rotationFrames.Count-1)
			{
				int nextFrame = rotationFrames[i+1];
				float secondRotation = placements[nextFrame].rot;
				float frameLength = nextFrame - ithFrame;
				float target = secondRotation - firstRotation;
				if(target > 0)
				{
					if(target > 180)
					{
						target = target - 360;
					}
				}
				else
				{
					if(target < -180)
					{
						target = target + 360;
					}
				}
				float rotChooser = target / frameLength;
				for(int j = ithFrame+1; j < nextFrame; j++)
				{
					firstRotation += rotChooser;
					placements[j].rot = firstRotation;
				}
			}
			else
			{
				for(int j = ithFrame+1; j < placements.Count; j++)
				{
					placements[j].rot = firstRotation;
				}
			}
		}

	}

	/// <summary>
	/// Length score is 1 minus the length gap over this path's length, so 10 against 8 cells gives
	/// 0.8 and can go below zero.
	/// </summary>
	public float rateSimilarity(CharacterPlacementPath otherPath)
	{
        float pathLengthSimilarity = 1.0f;
        float pathOrientationSimilarity = 1.0f;
        int difference = Mathf.Abs(otherPath.Length() - Length());
        pathLengthSimilarity = 1.0f - (float)difference / (float)Length();

        float averageNodeSimilarity = 0.0f;
        // Each of this path's cells is matched to the first placement on the same cell in the
        // other path; unmatched cells add 0 to the average.
        foreach(CharacterPlacement pl in placements)
        {
            foreach(CharacterPlacement opl in otherPath.placements)
            {
                if(opl.cell == pl.cell)
                {
                    float nodeSimilarity = 1.0f;
                    float otherRot = opl.rot;
                    float myRot = pl.rot;
                    float angleDifference = Mathf.Abs(otherRot - myRot);
                    if(angleDifference > 180)
                    {
                        angleDifference = 360 - angleDifference;
                    }
                    // Folds the gap to 0 to 180 and maps it to 1 down to 0.5; 350 against 10 is a
                    // 20-degree gap, giving about 0.944.
                    nodeSimilarity = 1.0f - (angleDifference / 180) * 0.5f;
                    averageNodeSimilarity += nodeSimilarity;
                    break;
                }
            }
        }
        pathOrientationSimilarity = averageNodeSimilarity / Length();

		return pathLengthSimilarity * pathOrientationSimilarity;
	}

	/// <summary>
	/// Releases this path's previous claim before claiming the current end, so it holds at most one
	/// claimed cell through this method.
	/// </summary>
	public void claimLastCell()
	{
		if(claimedCell != null)
		{
			claimedCell.unclaim();
		}
		claimedCell = lastCell();
		claimedCell.claim();
	}

}
