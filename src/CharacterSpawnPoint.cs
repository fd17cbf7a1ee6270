/*
 * Marks a spawn location on the grid with a facing angle in degrees; the editor gizmo snaps it to
 * whole x/z coordinates, which MyGridCell then uses to find its cell in the first grid.
 */
using UnityEngine;

public class CharacterSpawnPoint : MonoBehaviour {

	public float initialOrientation;

	public CharacterSpawnPoint () {
	}

	public virtual Character Spawn (){
		return null;
	}

	public void OnDrawGizmosSelected () {
		// Wraps the angle into [0, 360), so 725 becomes 5 and -90 becomes 270.
		while(initialOrientation >= 360){
			initialOrientation -= 360;
		}
		while(initialOrientation < 0){
			initialOrientation += 360;
		}
		// Moves the real object, not just the drawing, to integer x/z at floor height.
		transform.position = new Vector3(Mathf.RoundToInt(transform.position.x), -0.5f, Mathf.RoundToInt(transform.position.z));
		Gizmos.color = Color.blue;
		float rad = initialOrientation*Mathf.Deg2Rad;
		// Sin for x and cos for z make 0 degrees face +z and 90 face +x.
		Vector3 ray = new Vector3(Mathf.Sin(rad), 0, Mathf.Cos(rad));
		ray.Normalize();
		Gizmos.DrawRay(new Vector3(transform.position.x, 1, transform.position.z), ray);
		Gizmos.DrawLine(new Vector3(transform.position.x - .5f, -0.5f, transform.position.z -.5f), new Vector3(transform.position.x + .5f, -0.5f, transform.position.z -.5f));
		Gizmos.DrawLine(new Vector3(transform.position.x - .5f, -0.5f, transform.position.z -.5f), new Vector3(transform.position.x - .5f, -0.5f, transform.position.z +.5f));
		Gizmos.DrawLine(new Vector3(transform.position.x + .5f, -0.5f, transform.position.z -.5f), new Vector3(transform.position.x + .5f, -0.5f, transform.position.z +.5f));
		Gizmos.DrawLine(new Vector3(transform.position.x - .5f, -0.5f, transform.position.z +.5f), new Vector3(transform.position.x + .5f, -0.5f, transform.position.z +.5f));
		
	}

	public GridCell MyGridCell () {
		// Rounding matches the gizmo snap, so a snapped point indexes its own cell.
		return(GridManager.gridManager.grids[0][Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z)]);
	}
}
