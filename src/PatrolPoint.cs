/*
 * A placed marker that stores a facing angle and can show or hide a loaded visual child. When
 * selected in the editor, it reads the object's yaw into directionToFace, snaps the object onto
 * whole x and z values at height -0.5, and draws a facing ray and a square outline. cell() maps
 * its position to a grid cell through the static GridManager instance.
 */
using UnityEngine;

public class PatrolPoint : MonoBehaviour {
    /// <summary>
    /// Yaw in degrees, overwritten from the transform each time the selected gizmo draws.
    /// </summary>
    public float directionToFace;

    public GameObject visual;

    public void toggleVisual()
    {
        if (visual == null)
        {
            // Loads the PatrolPointVisual prefab from a Resources folder and parents it half a
            // unit above the point with no local rotation.
            visual = Instantiate(Resources.Load("PatrolPointVisual")) as GameObject;
            visual.transform.parent = transform;
            visual.transform.localEulerAngles = Vector3.zero;
            visual.transform.position = transform.position + new Vector3(0,0.5f,0);
        }
        else
        {
            // Unity's overloaded equality makes visual compare equal to null after this, so the
            // next toggle recreates it.
            DestroyImmediate(visual);
        }
    }

    public void turnOnVisual()
    {
        if (visual == null)
        {
            visual = Instantiate(Resources.Load("PatrolPointVisual")) as GameObject;
            visual.transform.parent = transform;
            visual.transform.localEulerAngles = Vector3.zero;
            visual.transform.position = transform.position + new Vector3(0, 0.5f, 0);
        }
    }

    public void turnOffVisual()
    {
        if (visual != null)
        {
            DestroyImmediate(visual);
        }
    }

	public void OnDrawGizmosSelected () {
        directionToFace = transform.eulerAngles.y;

        // Keeps the angle in [0, 360): -90 becomes 270 and 450 becomes 90.
        while (directionToFace >= 360)
        {
            directionToFace -= 360;
        }

        while (directionToFace < 0)
        {
            directionToFace += 360;
        }

        // Moves the object itself in the editor, for example (2.6, 3, -1.4) becomes (3, -0.5, -1).
        transform.position = new Vector3(
          Mathf.RoundToInt(transform.position.x),
          -0.5f,
          Mathf.RoundToInt(transform.position.z));

        GridManager g = FindObjectOfType(typeof(GridManager)) as GridManager;
		Gizmos.color = Color.blue;
        float rads = directionToFace *(float)Mathf.Deg2Rad;
        // Yaw 0 points along +z and 90 along +x.
        Vector3 dir = new Vector3(Mathf.Sin(rads),0,Mathf.Cos(rads));
        dir.Normalize();
        Gizmos.DrawRay(new Vector3(transform.position.x, 1, transform.position.z), dir);

        // These four lines outline a 1 by 1 square centred on the point at y -0.5.
        Gizmos.DrawLine(new Vector3(transform.position.x - 0.5f, -0.5f, transform.position.z - 0.5f), new Vector3(transform.position.x + 0.5f, -0.5f, transform.position.z - 0.5f));
        Gizmos.DrawLine(new Vector3(transform.position.x - 0.5f, -0.5f, transform.position.z - 0.5f), new Vector3(transform.position.x - 0.5f, -0.5f, transform.position.z + 0.5f));
        Gizmos.DrawLine(new Vector3(transform.position.x + 0.5f, -0.5f, transform.position.z - 0.5f), new Vector3(transform.position.x + 0.5f, -0.5f, transform.position.z + 0.5f));
        Gizmos.DrawLine(new Vector3(transform.position.x - 0.5f, -0.5f, transform.position.z + 0.5f), new Vector3(transform.position.x + 0.5f, -0.5f, transform.position.z + 0.5f));        
	}

    public GridCell cell()
    {
        // Needs GridManager.gridManager to be assigned before this is called.
        return GridManager.gridManager.closestCell(transform.position);
    }
}
