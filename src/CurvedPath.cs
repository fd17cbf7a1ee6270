/*
 * Builds a smoothed movement path through a list of grid cells or points, then moves a character
 * along it frame by frame and can draw it as a flat ribbon mesh. A constructor records the raw
 * points, BuildPath inserts bend nodes and cuts the iTween curve into SplineSegment records, and
 * BuildVertices can optionally turn the cells into a textured strip with a tip graphic at each
 * end. The Tick variants share the mutable progress in pointOnPath, the segment queue and
 * indexVisited, so progress only moves forward. positionAtTime instead reads the fixed segment
 * array and can be asked about any moment from the start. toCharacterPlacementPath samples the
 * curve back into a cell-by-cell path with no gaps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CurvedPath {
  /// <summary>
  /// Snapshot of every segment, taken at the end of BuildPath. Unlike the pathSegments queue it
  /// keeps all entries, which lets positionAtTime measure from the start of the path.
  /// </summary>
  public SplineSegment[] pathSegmentsArray;

  /// <summary>
  /// Total iTween curve length through all nodes, or 0 with fewer than two nodes.
  /// </summary>
  public float pathLength;
  /// <summary>
  /// Average world length between consecutive nodes: pathLength divided by the number of node gaps.
  /// Each segment's distortion is this value over its own length.
  /// </summary>
  public float normalizedPathLength;
  /// <summary>
  /// Offset in degrees added to every heading computed from the curve, before the result is wrapped
  /// into the 0 to 360 range.
  /// </summary>
  public float angleAlongPath;

  /// <summary>
  /// Segments still ahead of the walker. The Tick methods dequeue the head once pointOnPath passes
  /// its endPercentage, so the head is the segment being walked.
  /// </summary>
  public Queue<SplineSegment> pathSegments;
  /// <summary>
  /// Progress along the whole curve as a percentage from 0 to 1. The Tick methods raise it and
  /// clamp it at 1, which ends the walk.
  /// </summary>
  public float pointOnPath;

  /// <summary>
  /// Curve nodes after BuildPath: the original points plus one or two inserted bends per gap.
  /// iTween interpolates through these.
  /// </summary>
  public Vector3[] nodes;
  /// <summary>
  /// Ribbon edge points built by BuildVertices. Left and right entries share an index, so each pair
  /// forms one cross-section.
  /// </summary>
  public Vector3[] leftVertices;
  public Vector3[] rightVertices;

  /// <summary>
  /// Height at which the ribbon mesh and its tip graphics are placed.
  /// </summary>
  public const float curveYPos = -0.4f;
  /// <summary>
  /// Full ribbon width. Each edge is offset by half of it from the centre line, 0.1 by default.
  /// </summary>
  public float curveWidth = 0.2f;

  /// <summary>
  /// Raw points the path passes through, before BuildPath adds bends.
  /// </summary>
  private List<Vector3> noControlPointNodes;
  private List<Vector3> rotationNoControlPointNodes;
  /// <summary>
  /// Copies of the input placements. They are kept only when rotations or a mesh are requested, and
  /// stay null for paths built from plain points.
  /// </summary>
  private List<CharacterPlacement> placements;

  /// <summary>
  /// Facing of the final placement. It stays at 0 when the input list is empty.
  /// </summary>
  public float lastRotation;

  public GameObject drawnLine;
  public PathNodeGraphic drawnLineGraphic;
  /// <summary>
  /// Pooled tip graphics at the two ends of the ribbon. destroyLine hands them back to the pool.
  /// </summary>
  public List<PathNodeGraphic> lineTips;

  /// <summary>
  /// When set, the Tick methods turn the view toward the rot of the nearest upcoming placement
  /// instead of toward the travel direction.
  /// </summary>
  public bool usingRotations;

  /// <summary>
  /// Index of the placement last chosen as nearest. It only moves forward, so the search in Tick
  /// never goes back to placements already passed.
  /// </summary>
  public int indexVisited;

  /// <summary>
  /// Takes each placement's cell centre as a raw node, copying the placement itself when rotations
  /// or the mesh will need it. It then builds the curve and, if asked, the ribbon. With an empty
  /// list BuildPath yields no nodes and no segments.
  /// </summary>
  public CurvedPath(List<CharacterPlacement> cps, bool generateMesh, bool useRotations) {
    noControlPointNodes = new List<Vector3>();
    usingRotations = useRotations;
    placements = new List<CharacterPlacement>();
    foreach (CharacterPlacement cp in cps) {
      noControlPointNodes.Add(cp.cell.position);
      if (usingRotations || generateMesh)
        placements.Add(cp.copy());
      // Flattens the node to character height. BuildPath sets its own heights on the nodes it
      // emits, so only x and z here shape the curve.
      noControlPointNodes[noControlPointNodes.Count - 1] = new Vector3(
        noControlPointNodes[noControlPointNodes.Count - 1].x,
        -0.5f,
        noControlPointNodes[noControlPointNodes.Count - 1].z
      );
    }
    if (cps.Count > 0)
      lastRotation = cps[cps.Count - 1].rot;
    BuildPath();
    if (generateMesh)
      BuildVertices();
  }

  /// <summary>
  /// Builds a curve directly from world points and keeps the caller's list by reference, without
  /// copying it. placements stays null and usingRotations stays false, so no mesh can be built and
  /// the Tick methods steer by travel direction.
  /// </summary>
  public CurvedPath(List<Vector3> points) {
    rotationNoControlPointNodes = null;
    noControlPointNodes = points;
    BuildPath();
  }

  /// <summary>
  /// Inserts bend points between each pair of raw nodes so the spline turns like a grid move, then
  /// measures the curve and cuts it into one SplineSegment per node gap. Example: from (0,0,0) to
  /// (2,0,8) the slope is 4, so the gap counts as a z move. Its length of about 8.25 exceeds 6.5,
  /// so bends go in at (1,0,2) and (1,0,6), followed by the end node at height 0.01.
  /// </summary>
  private void BuildPath() {

    List<Vector3> allPoints = new List<Vector3>();

    if (noControlPointNodes.Count > 0) {
      allPoints.Add(noControlPointNodes[0]);
      // Endpoint nodes sit at height 0.01, while inserted bends sit at 0.
      allPoints[0] = new Vector3(allPoints[0].x, 0.01f, allPoints[0].z);
    }
   
    for (int i = 1; i < noControlPointNodes.Count; i ++) {
      Vector3 nextNode = noControlPointNodes[i];
      // The slope in the ground plane decides whether the gap runs mostly along z or along x.
      // Equal x gives an infinite slope and takes the z branch. Identical points give NaN, which
      // fails the test and takes the x branch, where the zero distance adds only the midpoint.
      float slope = (nextNode.z - noControlPointNodes[i - 1].z) / (nextNode.x - noControlPointNodes[i - 1].x);
      if (Mathf.Abs(slope) >= 1) {
        // we are pretty much moving on the z axis
        float xDiff = nextNode.x - noControlPointNodes[i - 1].x;
        float zDiff = nextNode.z - noControlPointNodes[i - 1].z;
        // Long gaps get two bends, at a quarter and three quarters of the z change, both centred
        // in x, so the curve runs along z at each end. Shorter gaps get a single midpoint.
        if (Vector3.Distance(nextNode, noControlPointNodes[i - 1]) > 6.5f) {
          allPoints.Add(new Vector3(noControlPointNodes[i - 1].x + xDiff * 0.5f, 0, noControlPointNodes[i - 1].z + zDiff * 0.25f));
          allPoints.Add(new Vector3(noControlPointNodes[i - 1].x + xDiff * 0.5f, 0, noControlPointNodes[i - 1].z + zDiff * 0.75f));
        } else {
          allPoints.Add(new Vector3(noControlPointNodes[i - 1].x + xDiff * 0.5f, 0, noControlPointNodes[i - 1].z + zDiff * 0.5f));
        }
      } else {
        float xDiff = nextNode.x - noControlPointNodes[i - 1].x;
        float zDiff = nextNode.z - noControlPointNodes[i - 1].z;
        // Mirror of the z case: bends at a quarter and three quarters of the x change, centred in
        // z.
        if (Vector3.Distance(nextNode, noControlPointNodes[i - 1]) > 6.5f) {
          // demonstrate x first
          allPoints.Add(new Vector3(noControlPointNodes[i - 1].x + xDiff * 0.25f, 0, noControlPointNodes[i - 1].z + zDiff * 0.5f));
          allPoints.Add(new Vector3(noControlPointNodes[i - 1].x + xDiff * 0.75f, 0, noControlPointNodes[i - 1].z + zDiff * 0.5f));
        } else {
          allPoints.Add(new Vector3(noControlPointNodes[i - 1].x + xDiff * 0.5f, 0, noControlPointNodes[i - 1].z + zDiff * 0.5f));
        }
      }

      allPoints.Add(nextNode);
      allPoints[allPoints.Count - 1] = new Vector3(allPoints[allPoints.Count - 1].x, 0.01f, allPoints[allPoints.Count - 1].z);
    }

    nodes = allPoints.ToArray();
    // A path needs at least two nodes to be measured. A single node counts as length 0.
    if (nodes.Length > 1)
      pathLength = iTween.PathLength(nodes);
    else
      pathLength = 0;

    normalizedPathLength = pathLength / (nodes.Length - 1);

    pathSegments = new Queue<SplineSegment>();
    // Percentages give every node gap an equal share of the 0 to 1 range, so segment i covers
    // i/(n-1) to (i+1)/(n-1). Example: with 5 nodes and a total length of 8, a gap of length 1
    // spans 0.25 to 0.5 and gets distortion 2/1 = 2. Tick therefore advances through it twice as
    // fast in percent, which evens out world speed across long and short gaps.
    for (int i = 0; i < nodes.Length - 1; i++) {
      float index = (float)i;
      // The length is measured on the two end nodes alone, not on the curve through their
      // neighbours.
      float lengthOfSegment = iTween.PathLength(new[]{nodes[i], nodes[i + 1]});
      SplineSegment newSegment = new SplineSegment();
      newSegment.length = lengthOfSegment;
      newSegment.startPercentage = index / (nodes.Length - 1);
      newSegment.endPercentage = (index + 1) / (nodes.Length - 1);
      newSegment.distortion = normalizedPathLength / lengthOfSegment;
      pathSegments.Enqueue(newSegment);
    }

    pathSegmentsArray = pathSegments.ToArray();
  }

  /// <summary>
  /// Spawns a tip graphic at each end cell, then samples straight lines between consecutive
  /// placement cells into left and right edge points. These are stitched into a quad-strip mesh on
  /// an instantiated LineRenderer prefab. Fewer than two placements leave lineTips empty and build
  /// nothing.
  /// </summary>
  public void BuildVertices() {
    lineTips = new List<PathNodeGraphic>();

    if (placements.Count < 2) {
      return;
    }

    // The first tip sits on the first cell, turned by the angle from the second cell toward it
    // plus 90. The end tip below uses the mirrored angle minus 90.
    GridCell endCell = placements[0].cell;
    float faceCellAngle = placements[1].cell.angleToFaceCell(endCell);
    PathNodeGraphic pn = PoolManager.p.SpawnPooledObject("PathTip", new Vector3(endCell.position.x, 
                                                         CurvedPath.curveYPos, endCell.position.z), Quaternion.identity) as PathNodeGraphic;
    pn.transform.eulerAngles = new Vector3(-90, faceCellAngle + 90, 0);
    pn.SetActive(true);
	  pn.SetEnabled(true);
    lineTips.Add(pn);
    
    endCell = placements[placements.Count-1].cell;
    faceCellAngle = endCell.angleToFaceCell(placements[placements.Count-2].cell);
    pn = PoolManager.p.SpawnPooledObject("PathTip", new Vector3(endCell.position.x, 
                                                    CurvedPath.curveYPos, endCell.position.z), Quaternion.identity) as PathNodeGraphic;
    pn.transform.eulerAngles = new Vector3(-90, faceCellAngle - 90, 0);
    pn.SetActive(true);
	  pn.SetEnabled(true);
    lineTips.Add(pn);
    

    List<Vector3> leftVerticesList = new List<Vector3>();
    List<Vector3> rightVerticesList = new List<Vector3>();

    for (int i = 1; i < placements.Count; i ++) {
      GridCell prevCell = placements[i - 1].cell;
      GridCell nextCell = placements[i].cell;
      // Each gap gets 25 samples per unit of cell distance, rounded. Sample j lies j/distance of
      // the way from prev to next, so a gap stops one step short of the next cell, which the
      // following gap starts at.
      float distance = (Mathf.RoundToInt(GridCell.LinearDistanceBetweenCells(prevCell, nextCell) * 25));
      Vector3 displacement = nextCell.position - prevCell.position;
      Vector3 normalized = displacement.normalized;
      int initial = 0;
      float end = distance;
      // The first gap skips its first 14 samples and the last gap drops its final 12, leaving the
      // end cells, where the tips sit, uncovered. Example: two cells at distance 1 give 25
      // samples, but with only one gap the range runs from 14 to below 13. No vertices result, and
      // no mesh is made.
      if (i == 1) {
        initial += 14;
      }
      if (i == placements.Count - 1)
        end -= 12;
      for (int j = initial; j < end; j ++) {
        Vector3 pointOnPath = prevCell.position + ((displacement) * ((float)j / distance));
        pointOnPath.y = CurvedPath.curveYPos;
        // Rotating the direction by the turn from forward to right or left gives the sideways
        // normal in the ground plane. Each edge sits half the width from the centre.
        leftVerticesList.Add(pointOnPath + RotateByVector3(normalized, Vector3.right) * (curveWidth * 0.5f));
        rightVerticesList.Add(pointOnPath + RotateByVector3(normalized, Vector3.left) * (curveWidth * 0.5f));
      }
    }
    
    leftVertices = leftVerticesList.ToArray();
    rightVertices = rightVerticesList.ToArray();
  
    if (leftVertices.Length > 0) {
      Mesh customMesh = new Mesh();

      // Vertices alternate left and right, so row k uses indices 2k and 2k+1. n rows make n-1
      // quads of six indices each.
      Vector3[] verticesArr = new Vector3[leftVertices.Length * 2];
      Vector2[] textureVerticesArr = new Vector2[verticesArr.Length];
      int[] trianglesArr = new int [(leftVertices.Length - 1) * 6];
      int texStart = 0;
      for (int i = 0; i < verticesArr.Length; i += 2) {
        // The v coordinate alternates between 0 and 1 each row, so the texture repeats once per
        // pair of rows.
        textureVerticesArr[i] = new Vector2(0, texStart);
        textureVerticesArr[i + 1] = new Vector2(1, texStart);
        verticesArr[i] = leftVertices[i / 2];
        verticesArr[i + 1] = rightVertices[i / 2];
        if (texStart == 0)
          texStart = 1;
        else
          texStart = 0;
      }
      int trisIndex = 0;
      // Each quad between rows k and k+1 becomes the triangles (2k, 2k+1, 2k+3) and (2k, 2k+2,
      // 2k+3).
      for (int i = 0; i < trianglesArr.Length; i += 6) {
        trianglesArr[i] = trisIndex;
        trianglesArr[i + 1] = trisIndex + 1;
        trianglesArr[i + 2] = trisIndex + 3;
        trianglesArr[i + 3] = trisIndex;
        trianglesArr[i + 4] = trisIndex + 2;
        trianglesArr[i + 5] = trisIndex + 3;
        trisIndex += 2;
      }

      customMesh.vertices = verticesArr;
      customMesh.uv = textureVerticesArr;
      customMesh.triangles = trianglesArr;

      // The line object is instantiated fresh rather than taken from the pool, so destroyLine
      // destroys it instead of returning it.
      drawnLine = Object.Instantiate(Resources.Load("LineRenderer"), Vector3.zero, Quaternion.identity) as GameObject;
      drawnLine.transform.parent = PoolManager.p.transform; // not real pool, but houses PathNodeGraphic gameobjs
      if (drawnLine != null) {

        drawnLineGraphic = drawnLine.GetComponent<PathNodeGraphic>(); // assume there aren't more than 1 children in this object
        // Every MeshFilter in the prefab's hierarchy receives the same mesh.
        foreach(MeshFilter mFilter in drawnLine.GetComponentsInChildren<MeshFilter>()) {
          mFilter.mesh = customMesh;
        }

      }
    }
  }

  /// <summary>
  /// Turns rotateMe by the rotation that carries forward onto by. With by = right, (0,0,1) becomes
  /// (1,0,0), a 90 degree turn about y.
  /// </summary>
  public static Vector3 RotateByVector3(Vector3 rotateMe, Vector3 by) {
    var direction = Quaternion.FromToRotation(Vector3.forward, by);
    return direction * rotateMe;
  }

  /// <summary>
  /// Finds where a walker starting at the beginning would be after time at speed, in world
  /// distance, without touching Tick's state. It subtracts whole segment lengths until the
  /// remainder falls inside one, then maps the fraction into that segment's percent range. Example:
  /// lengths 2 and 3 spanning 0 to 0.5 and 0.5 to 1, with distance 3, land a third into the second
  /// segment, at 0.5 + 0.333 × 0.5 ≈ 0.667. Beyond the total length it returns the zero vector with
  /// successful false.
  /// </summary>
  public Vector3 positionAtTime(float time, float speed, out bool successful, out float yRotation) {
    yRotation = 0;
    successful = false;
    var speedDuration = time * speed;
    for (int i = 0; i < pathSegmentsArray.Length; i++) {
      SplineSegment segment = pathSegmentsArray[i];
      float lengthOfSegment = segment.length;
      if (speedDuration < lengthOfSegment) {
        float percentageAlongLengthOfSegment = speedDuration / lengthOfSegment; // percentage of the lenthOfSegment
        float percentageRange = segment.endPercentage - segment.startPercentage; // percentage range of the segment in the 0,1 range
        float pointOnPathToReturn = segment.startPercentage + (percentageAlongLengthOfSegment * percentageRange); // convert into point in range of 0,1 including segment data
        // The heading comes from a point 0.01 ahead. Near the end, where that would reach 1, it
        // uses a point 0.01 behind instead, keeping the same forward sense.
        float pointOnPathIncreased = pointOnPathToReturn + 0.01f;
        Vector3 positionToReturn = iTween.PointOnPath(nodes, pointOnPathToReturn);
        if (pointOnPathIncreased >= 1) {
          pointOnPathIncreased = pointOnPathToReturn - 0.01f;
          Vector3 pointOnPathDecreased = iTween.PointOnPath(nodes, pointOnPathIncreased);
          var deltaPathPos = positionToReturn - pointOnPathDecreased;
          // Atan2(x, z) gives degrees clockwise from +z in the ground plane. Negative results are
          // wrapped by adding 360.
          float facingRotationTest = (Mathf.Atan2(deltaPathPos.x, deltaPathPos.z) * Mathf.Rad2Deg) + angleAlongPath;
          if (facingRotationTest < 0) {
            facingRotationTest += 360;
          }
          yRotation = facingRotationTest;
        } else {
          var deltaPathPos = iTween.PointOnPath(nodes, pointOnPathIncreased) - positionToReturn;
          float facingRotationTest = (Mathf.Atan2(deltaPathPos.x, deltaPathPos.z) * Mathf.Rad2Deg) + angleAlongPath;
          if (facingRotationTest < 0) {
            facingRotationTest += 360;
          }
          yRotation = facingRotationTest;
        }
        successful = true;
        return positionToReturn;
      } else {
        speedDuration -= lengthOfSegment;
      }
    }
    return new Vector3();
  }

  /// <summary>
  /// Advances the shared progress by one recorded frame and puts the character's virtuaMan
  /// transform on the curve. The step is speed times GameRecording.recordingDeltaTime, scaled by
  /// the head segment's distortion and clamped to 1. It returns false once the end is reached or
  /// when the path has fewer than two nodes.
  /// </summary>
  public bool Tick(float speed, Character charMan) {
    Transform man = charMan.virtuaMan;
    if (pointOnPath >= 1) {
      return false;
    }

    if (nodes.Length < 2) {
      return false;
    }

    // Only one segment is dropped per call, so a large step can leave the head one segment behind
    // for a frame.
    if (pointOnPath > pathSegments.Peek().endPercentage)
      pathSegments.Dequeue();
    if (pathSegments.Count > 0) {
      pointOnPath += (speed * GameRecording.recordingDeltaTime) * pathSegments.Peek().distortion;

      if (pointOnPath > 1)
        pointOnPath = 1;

      // A speed that is not positive still changes progress but leaves the transform and facing
      // untouched.
      if (speed > 0) {
        iTween.PutOnPath(man, nodes, pointOnPath);

        // The heading needs a look-ahead of 0.01, so it is left unchanged in the final 1 percent.
        if (pointOnPath < 0.99) {
          Vector3 pathAheadPos = iTween.PointOnPath(nodes, pointOnPath + 0.01f);
          var deltaPathPos = pathAheadPos - man.position;
          float facingRotationTest = (Mathf.Atan2(deltaPathPos.x, deltaPathPos.z) * Mathf.Rad2Deg) + angleAlongPath;
          if (facingRotationTest < 0) {
            facingRotationTest += 360;
          }
          charMan.directionOfMove = facingRotationTest;
          if (usingRotations) {

            Vector3 ownPosition = ((Transform)man).transform.position;
            if (placements.Count > 0) {
              // The search starts from the last chosen placement and keeps any later one that is
              // strictly nearer, so ties keep the earlier index.
              CharacterPlacement toRotateTo = placements[indexVisited];
              float distanceFromOwn = Vector3.Distance(placements[indexVisited].cell.position, ownPosition);
              int newIndex = indexVisited;
              for (int i = indexVisited; i < placements.Count; i ++) {
                CharacterPlacement pl = placements[i];
                float dist = Vector3.Distance(pl.cell.position, ownPosition);
                if (dist < distanceFromOwn) {
                  newIndex = i;
                  toRotateTo = pl;
                  distanceFromOwn = dist;
                }
              }
              if (newIndex > indexVisited) {
                indexVisited = newIndex;
              }
              charMan.desiredDirectionOfView = toRotateTo.rot;
              // The view eases toward the target at a rate of 5 times the recorded delta per call,
              // instead of snapping to it.
              charMan.directionOfView = Mathf.LerpAngle(charMan.directionOfView, toRotateTo.rot, GameRecording.recordingDeltaTime * 5);
            }
          } else {
            charMan.desiredDirectionOfView = facingRotationTest;
            charMan.directionOfView = Mathf.LerpAngle(charMan.directionOfView, facingRotationTest, GameRecording.recordingDeltaTime * 5);
          }
        }

        // Height is forced back to -0.5 after PutOnPath, which places the transform at the curve's
        // own height.
        man.position = new Vector3(man.position.x, -0.5f, man.position.z);
      }
    }
    return (pointOnPath < 1);
  }

  /// <summary>
  /// Variant with a fixed view direction. The view eases toward rotation even after the walk is
  /// over. The travel heading comes from this frame's actual displacement rather than from a
  /// look-ahead point. Unlike the first Tick, it checks for an empty segment queue instead of a
  /// short node array.
  /// </summary>
  public bool Tick(float speed, Character charMan, float rotation) {
    Transform man = charMan.virtuaMan;
    charMan.desiredDirectionOfView = rotation;
    charMan.directionOfView = Mathf.LerpAngle(charMan.directionOfView, rotation, GameRecording.recordingDeltaTime * 5);
    if (pointOnPath >= 1) {
      return false;
    }
    if (pathSegments.Count <= 0) {
      return false;
    }

    if (pointOnPath > pathSegments.Peek().endPercentage)
      pathSegments.Dequeue();
    if (pathSegments.Count > 0) {
      pointOnPath += (speed * GameRecording.recordingDeltaTime) * pathSegments.Peek().distortion;
      Vector3 oldPos = man.position;
      if (pointOnPath > 1)
        pointOnPath = 1;

      if (speed > 0) {
        iTween.PutOnPath(man, nodes, pointOnPath);
        man.position = new Vector3(man.position.x, -0.5f, man.position.z);
        // The old position is read before the move, so the delta is the step taken in this frame.
        // With a zero step, Atan2(0,0) gives 0.
        var deltaPathPos = man.position - oldPos;
        float facingRotationTest = (Mathf.Atan2(deltaPathPos.x, deltaPathPos.z) * Mathf.Rad2Deg) + angleAlongPath;
        if (facingRotationTest < 0) {
          facingRotationTest += 360;
        }
        charMan.directionOfMove = facingRotationTest;
      }
    }
    return (pointOnPath < 1);
  }

  /// <summary>
  /// Predicts the grid cell the next Tick step would land in, without changing pointOnPath, using
  /// the head segment's distortion as it stands. It returns null for short paths, for an empty
  /// queue or for a speed that is not positive.
  /// </summary>
  public GridCell cellWouldMoveTo(float speed) {
    if (nodes.Length < 2) {
      return null;
    }
    if (pathSegments.Count > 0) {
      float potentialPointOnPath = pointOnPath + (speed * GameRecording.recordingDeltaTime) * pathSegments.Peek().distortion;

      if (potentialPointOnPath > 1)
        potentialPointOnPath = 1;

      if (speed > 0) {
        Vector3 potentialNextPosition = iTween.PointOnPath(nodes, potentialPointOnPath);
        // The world position becomes grid coordinates by offsetting from the first grid's first
        // cell and rounding. For example, origin x -5 and point x -2.4 give round(2.6) = 3.
        int xCoord = Mathf.RoundToInt(potentialNextPosition.x - GridManager.gridManager.grids[0].firstCellPosition.x);
        int zCoord = Mathf.RoundToInt(potentialNextPosition.z - GridManager.gridManager.grids[0].firstCellPosition.z);
        return GridManager.gridManager.getCell(xCoord, zCoord);
      }
    }
    return null;
  }

  /// <summary>
  /// Same as Tick, but it moves the Character's own transform and steps with Time.deltaTime, while
  /// the view easing still uses the recorded delta. When rotations are off, it records the current
  /// view as the desired view rather than the heading.
  /// </summary>
  public bool TickPreFirstTurn(float speed, Character charMan) {
    Transform man = charMan.transform;
    if (pointOnPath >= 1) {
      return false;
    }

    if (nodes.Length < 2) {
      return false;
    }

    if (pointOnPath > pathSegments.Peek().endPercentage)
      pathSegments.Dequeue();
    if (pathSegments.Count > 0) {
      pointOnPath += (speed * Time.deltaTime) * pathSegments.Peek().distortion;
      
      if (pointOnPath > 1)
        pointOnPath = 1;

      if (speed > 0) {
        iTween.PutOnPath(man, nodes, pointOnPath);

        if (pointOnPath < 0.99) {
          Vector3 pathAheadPos = iTween.PointOnPath(nodes, pointOnPath + 0.01f);
          var deltaPathPos = pathAheadPos - man.position;
          float facingRotationTest = (Mathf.Atan2(deltaPathPos.x, deltaPathPos.z) * Mathf.Rad2Deg) + angleAlongPath;
          if (facingRotationTest < 0) {
            facingRotationTest += 360;
          }
          charMan.directionOfMove = facingRotationTest;
          if (usingRotations) { // will use transform rotations

            Vector3 ownPosition = ((Transform)man).transform.position;
            if (placements.Count > 0) {
              CharacterPlacement toRotateTo = placements[indexVisited];
              float distanceFromOwn = Vector3.Distance(placements[indexVisited].cell.position, ownPosition);
              int newIndex = indexVisited;
              for (int i = indexVisited; i < placements.Count; i++) {
                CharacterPlacement pl = placements[i];
                float dist = Vector3.Distance(pl.cell.position, ownPosition);
                if (dist < distanceFromOwn) {
                  newIndex = i;
                  toRotateTo = pl;
                  distanceFromOwn = dist;
                }
              }
              if (newIndex > indexVisited) {
                indexVisited = newIndex;
              }
              charMan.desiredDirectionOfView = toRotateTo.rot;
              charMan.directionOfView = Mathf.LerpAngle(charMan.directionOfView, toRotateTo.rot, GameRecording.recordingDeltaTime * 5);
            }
          } else {
            charMan.desiredDirectionOfView = charMan.directionOfView;
            charMan.directionOfView = Mathf.LerpAngle(charMan.directionOfView, facingRotationTest, GameRecording.recordingDeltaTime * 5);
          }
        }

        man.position = new Vector3(man.position.x, -0.5f, man.position.z);
      }
    }
    return (pointOnPath < 1);
  }

  /// <summary>
  /// Fixed-rotation variant of TickPreFirstTurn, stepping with Time.deltaTime on the Character's
  /// own transform.
  /// </summary>
  public bool TickPreFirstTurn(float speed, Character charMan, float rotation) {
    Transform man = charMan.transform;
    charMan.desiredDirectionOfView = rotation;
    charMan.directionOfView = Mathf.LerpAngle(charMan.directionOfView, rotation, GameRecording.recordingDeltaTime * 5);
    if (pointOnPath >= 1) {
      return false;
    }
    if (pathSegments.Count <= 0) {
      return false;
    }

    if (pointOnPath > pathSegments.Peek().endPercentage)
      pathSegments.Dequeue();
    if (pathSegments.Count > 0) {
      pointOnPath += (speed * Time.deltaTime) * pathSegments.Peek().distortion;
      Vector3 oldPos = man.position;
      if (pointOnPath > 1)
        pointOnPath = 1;

      if (speed > 0) {
        iTween.PutOnPath(man, nodes, pointOnPath);
        man.position = new Vector3(man.position.x, -0.5f, man.position.z);
        var deltaPathPos = man.position - oldPos;
        float facingRotationTest = (Mathf.Atan2(deltaPathPos.x, deltaPathPos.z) * Mathf.Rad2Deg) + angleAlongPath;
        if (facingRotationTest < 0) {
          facingRotationTest += 360;
        }
        charMan.directionOfMove = facingRotationTest;
      }
    }
    return (pointOnPath < 1);
  }

  /// <summary>
  /// Prediction counterpart to TickPreFirstTurn, scaling the step by Time.deltaTime instead of the
  /// recorded delta.
  /// </summary>
  public GridCell cellWouldMoveToPreFirstTurn(float speed) {
    if (nodes.Length < 2) {
      return null;
    }
    if (pathSegments.Count > 0) {
      float potentialPointOnPath = pointOnPath + (speed * Time.deltaTime) * pathSegments.Peek().distortion;

      if (potentialPointOnPath > 1)
        potentialPointOnPath = 1;

      if (speed > 0) {
        Vector3 potentialNextPosition = iTween.PointOnPath(nodes, potentialPointOnPath);
        int xCoord = Mathf.RoundToInt(potentialNextPosition.x - GridManager.gridManager.grids[0].firstCellPosition.x);
        int zCoord = Mathf.RoundToInt(potentialNextPosition.z - GridManager.gridManager.grids[0].firstCellPosition.z);
        return GridManager.gridManager.getCell(xCoord, zCoord);
      }
    }
    return null;
  }

  /// <summary>
  /// Gizmo view: the iTween curve in the given colour, then each ribbon edge as a magenta polyline.
  /// </summary>
  public void DrawPath(Color c) {
    if (nodes != null && nodes.Length > 1) {
      iTween.DrawPath(nodes, c);
      Gizmos.color = c;
    }
    if (leftVertices != null) {
      Gizmos.color = Color.magenta;
      Gizmos.DrawLine(leftVertices[0], leftVertices[1]);
      Gizmos.DrawLine(rightVertices[0], rightVertices[1]);
      for (int i = 1; i < leftVertices.Length; i ++) {
        Gizmos.DrawLine(leftVertices[i - 1], leftVertices[i]);
        Gizmos.DrawLine(rightVertices[i - 1], rightVertices[i]);
      }
    }
  }
  
  /// <summary>
  /// Sums the segments still queued, so it shrinks as Tick dequeues passed segments and counts the
  /// current segment in full.
  /// </summary>
  public float lengthAlongPath() {
    float returnMe = 0;
    foreach (SplineSegment ss in pathSegments) {
      returnMe += ss.length;
    }
    return returnMe;
  }

  /// <summary>
  /// One node gap of the curve: its share of the 0 to 1 range, its measured length, and the factor
  /// Tick multiplies the step by while inside it.
  /// </summary>
  public class SplineSegment {
    public float startPercentage;
    public float endPercentage;
    public float length;
    public float distortion;
  }

  /// <summary>
  /// Walks the curve in 1 percent steps, maps each sample to its closest grid cell and appends a
  /// placement whenever the cell changes. Gaps are filled so consecutive cells differ by one step
  /// in x or z. Each placement stores the heading from the current sample toward the next one.
  /// </summary>
  public CharacterPlacementPath toCharacterPlacementPath(bool showActive) {
    CharacterPlacementPath returnMe = new CharacterPlacementPath();
    float stepSize = 0.01f;
    GridCell prevCell = null; // need to only add a cell once
    for (float testPercentAlongPath = 0; testPercentAlongPath <= 1; testPercentAlongPath += stepSize) {
      Vector3 testPosition = iTween.PointOnPath(nodes, testPercentAlongPath);
      GridCell gridCell = GridManager.gridManager.closestCell(testPosition); // closest cell, should be on our path

      // Compares references, bypassing any == overload on GridCell.
      if ((object)gridCell != (object)prevCell) {
        if (prevCell != null) {
          // if the cell is beyond prevCell.right --> moveY = 0, moveX = 1
          // if the cell is beyond prevCell.foward --> moveZ = 1, moveY = 0 
          // if the cell is prevCell.left/--backward, respectively

          int moveX = gridCell.xCoordinate - prevCell.xCoordinate;
          int moveZ = gridCell.zCoordinate - prevCell.zCoordinate;
          // there probably should be no jumps in gridCell, so there must be a move in between

          while(Mathf.Abs(moveX) > 1) {
            int moveDir = -1;
            if (moveX > 1) 
              moveDir = 1;

            GridCell cellToAdd = GridManager.gridManager.getCell(prevCell.xCoordinate + moveDir, prevCell.zCoordinate);
            Vector3 pointAheadTwice1 = iTween.PointOnPath(nodes, testPercentAlongPath + stepSize);
            Vector3 deltaPathPos1 = pointAheadTwice1 - testPosition;
            float directionToMoveTowardsNext1 = (Mathf.Atan2(deltaPathPos1.x, deltaPathPos1.z) * Mathf.Rad2Deg) + (angleAlongPath);
            if (directionToMoveTowardsNext1 < 0) {
              directionToMoveTowardsNext1 += 360;
            }
            returnMe.AddPlace(new CharacterPlacement(cellToAdd, directionToMoveTowardsNext1));
            prevCell = cellToAdd;
            moveX = gridCell.xCoordinate - prevCell.xCoordinate;
          }
          while(Mathf.Abs(moveZ) > 1) {
            int moveDir = -1;
            if (moveZ > 1) 
              moveDir = 1;
            GridCell cellToAdd = GridManager.gridManager.getCell(prevCell.xCoordinate, prevCell.zCoordinate + moveDir);
            Vector3 pointAheadTwice2 = iTween.PointOnPath(nodes, testPercentAlongPath + stepSize);
            Vector3 deltaPathPos2 = pointAheadTwice2 - testPosition;
            float directionToMoveTowardsNext2 = (Mathf.Atan2(deltaPathPos2.x, deltaPathPos2.z) * Mathf.Rad2Deg) + (angleAlongPath);
            if (directionToMoveTowardsNext2 < 0) {
              directionToMoveTowardsNext2 += 360;
            }
            returnMe.AddPlace(new CharacterPlacement(cellToAdd, directionToMoveTowardsNext2));
            prevCell = cellToAdd;
            moveZ = gridCell.zCoordinate - prevCell.zCoordinate;
          }
          // A diagonal step gets a corner cell: the x neighbour, unless it is impassable or
          // already on the path, in which case the z neighbour.
          if (Mathf.Abs(moveX) == 1 && Mathf.Abs(moveZ) == 1) {
            // they are only the opposite. Not sure whether x or z movement will be better, so we have to check for legality
            GridCell xModCell = GridManager.gridManager.getCell(prevCell.xCoordinate + moveX, prevCell.zCoordinate);
            GridCell zModCell = GridManager.gridManager.getCell(prevCell.xCoordinate, prevCell.zCoordinate + moveZ);
            if (!xModCell.isPassable() || returnMe.isCellOnPath(xModCell)) {
              ScDebug.Log("take the x");
              // take the z if we can, moving in the alternate direction will produce an illegal cell
              Vector3 pointAheadTwice = iTween.PointOnPath(nodes, testPercentAlongPath + stepSize);
              Vector3 deltaPathPos = pointAheadTwice - testPosition;
              float directionToMoveTowardsNext = (Mathf.Atan2(deltaPathPos.x, deltaPathPos.z) * Mathf.Rad2Deg) + (angleAlongPath);
              if (directionToMoveTowardsNext < 0) {
                directionToMoveTowardsNext += 360;
              }
              returnMe.AddPlace(new CharacterPlacement(zModCell, directionToMoveTowardsNext));
            } else {
              // take the x, since moving in the alternate direction produced a legal cell
              Vector3 pointAheadTwice = iTween.PointOnPath(nodes, testPercentAlongPath + stepSize);
              Vector3 deltaPathPos = pointAheadTwice - testPosition;
              float directionToMoveTowardsNext = (Mathf.Atan2(deltaPathPos.x, deltaPathPos.z) * Mathf.Rad2Deg) + (angleAlongPath);
              if (directionToMoveTowardsNext < 0) {
                directionToMoveTowardsNext += 360;
              }
              returnMe.AddPlace(new CharacterPlacement(xModCell, directionToMoveTowardsNext));
            }
          }
        }

        // If the new cell equals the cell before the last one, the path has stepped out and back.
        // The detour cell is removed instead of adding a duplicate.
        if (returnMe.isSecondToLastCell(gridCell)) {
          returnMe.removeLastCell();
          prevCell = gridCell;
        } else {
          // not the second to last cell/last or first cell = we can safely add this cell
          Vector3 pointAheadTwice = iTween.PointOnPath(nodes, testPercentAlongPath + stepSize);
          Vector3 deltaPathPos = pointAheadTwice - testPosition;
          float directionToMoveTowardsNext = (Mathf.Atan2(deltaPathPos.x, deltaPathPos.z) * Mathf.Rad2Deg) + (angleAlongPath);
          if (directionToMoveTowardsNext < 0) {
            directionToMoveTowardsNext += 360;
          }
          returnMe.AddPlace(new CharacterPlacement(gridCell, directionToMoveTowardsNext));
          prevCell = gridCell;
        }
      }
    }
    return returnMe;
  }

  /// <summary>
  /// Destroys the instantiated line object and returns each tip to the pool. The list is cleared,
  /// so a second call does nothing more to the tips.
  /// </summary>
  public void destroyLine() {
    if (drawnLine != null) {
      Object.Destroy(drawnLine);
    }
    if (lineTips != null) {
      foreach (PathNodeGraphic pn in lineTips) {
        pn.ReturnToPool();
      }
      lineTips.Clear();
    }
  }

  /// <summary>
  /// Shows or hides the ribbon and both tips without destroying them.
  /// </summary>
  public void setDrawnActive(bool isActive) {
    if (drawnLineGraphic != null) {
      drawnLineGraphic.SetActive(isActive);
    }
    if (lineTips != null) {
      foreach (PathNodeGraphic pn in lineTips) {
        pn.SetActive(isActive);
      }
    }
  }

}
