/*
 * Picks a player character prefab from the selected squad index and instantiates it. Later,
 * PlaceInWorld snaps a character onto this point's rounded grid position with a facing angle and
 * remembers which character it placed. A marker object can be created under the point on demand.
 * While the point is selected in the editor, its rotation is copied into initialOrientation.
 */
using UnityEngine;

public class PlayerSpawnPoint : CharacterSpawnPoint {
	
	public GameObject visual;

	//in case we need this later to move or destroy the guy
	[System.NonSerialized]
	public Character spawnedCharacter;

	/// <summary>
	/// Added to the rounded x and z when placing a character; the y component is ignored because
	/// placement height is fixed at -0.5.
	/// </summary>
	public Vector3 initPositionOffset = Vector3.zero;

	public override Character Spawn() {
		PlayerCharacter pc=null;

		// Indices 1 to 6 and 8 each map to one prefab; any other value, such as 0 or 7, falls
		// through to the final branch.
		if(PlayerValues.CurrentlySelectedSquadIndex==1)
			pc = GameManager.m.sealPrefab;
		else if(PlayerValues.CurrentlySelectedSquadIndex==2)
			pc = GameManager.m.sfPrefab;
		else if(PlayerValues.CurrentlySelectedSquadIndex==3)
			pc = GameManager.m.rangersPrefab;
		else if(PlayerValues.CurrentlySelectedSquadIndex==4)
			pc = GameManager.m.jtf2Prefab;
		else if(PlayerValues.CurrentlySelectedSquadIndex==5)
			pc = GameManager.m.sasPrefab;
		else if(PlayerValues.CurrentlySelectedSquadIndex==6)
			pc = GameManager.m.kskPrefab;
        else if (PlayerValues.CurrentlySelectedSquadIndex == 8)
            pc = GameManager.m.frozenSynapsePrefab;
		else
			pc = GameManager.m.spetsnazPrefab;

		PlayerCharacter pc2 = Instantiate(pc, new Vector3(Mathf.RoundToInt(transform.position.x),-.5f,Mathf.RoundToInt(transform.position.z)), Quaternion.identity) as PlayerCharacter;
		pc2.transform.position = new Vector3(50393f,29282f,Random.Range(238,488732));

		return pc2;
	}

	/// <summary>
	/// With orientPoint given, position still comes from this point's rounded coordinates, but the
	/// offset and facing come from orientPoint. Example: a point at (3.6, 0, -2.4) with offset
	/// (0.5, 0, 0) places the character at (4.5, -0.5, -2).
	/// </summary>
	public void PlaceInWorld(PlayerCharacter pc, PlayerSpawnPoint orientPoint=null, bool setupGridCoords=true) {
		if(orientPoint == null) {
			pc.transform.position = new Vector3(Mathf.RoundToInt(transform.position.x)+initPositionOffset.x,-.5f,Mathf.RoundToInt(transform.position.z)+initPositionOffset.z);
			if(setupGridCoords) {
				pc.virtuaMan.position = pc.transform.position;
				pc.setupGridCoordinates();
			}
			pc.transform.eulerAngles = new Vector3(0f,initialOrientation,0f);

			// Read back from the transform, which reports yaw in the 0 to 360 range (-90 becomes
			// 270); the desired angle is set to match so no turn is pending.
			pc.directionOfView = pc.transform.eulerAngles.y;
			pc.desiredDirectionOfView = pc.directionOfView;
		}
		else {
			pc.transform.position = new Vector3(Mathf.RoundToInt(transform.position.x)+orientPoint.initPositionOffset.x,-.5f,Mathf.RoundToInt(transform.position.z)+orientPoint.initPositionOffset.z);
			if(setupGridCoords) {
				pc.virtuaMan.position = pc.transform.position;
				pc.setupGridCoordinates();
			}
			pc.transform.eulerAngles = new Vector3(0f,orientPoint.initialOrientation,0f);

			pc.directionOfView = pc.transform.eulerAngles.y;
			pc.desiredDirectionOfView = pc.directionOfView;
		}

		spawnedCharacter = pc;
	}

	/// <summary>
	/// Creates the marker when it is absent and destroys it otherwise; after DestroyImmediate the
	/// field compares equal to null, so the next call creates it again.
	/// </summary>
	public void toggleVisual() {
		if(visual == null) {
			visual = Instantiate(Resources.Load("PlayerSpawnVisual")) as GameObject;
			visual.transform.parent = transform;
			visual.transform.localEulerAngles = Vector3.zero;
			visual.transform.position = transform.position;
		}
		else {
			DestroyImmediate(visual);
		}
	}

	public void turnOnVisual() {
		if(visual == null) {
			visual = Instantiate(Resources.Load("PlayerSpawnVisual")) as GameObject;
			visual.transform.parent = transform;
			visual.transform.localEulerAngles = Vector3.zero;
			visual.transform.localPosition = Vector3.zero;
		}
	}

	public void turnOffVisual() {
		if(visual != null)
			DestroyImmediate(visual);
	}

	void OnDrawGizmosSelected() {
		base.OnDrawGizmosSelected();

		// Rotating the object in the editor is what sets the spawn facing.
		initialOrientation = transform.localEulerAngles.y;

		// Draws a one-unit square centred on the unrounded position plus the offset, only when an
		// offset is set.
		if(initPositionOffset != Vector3.zero) {
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine(new Vector3(transform.position.x-.5f+initPositionOffset.x,-.5f,transform.position.z-.5f+initPositionOffset.z),new Vector3(transform.position.x+.5f+initPositionOffset.x,-.5f,transform.position.z-.5f+initPositionOffset.z));
			Gizmos.DrawLine(new Vector3(transform.position.x-.5f+initPositionOffset.x,-.5f,transform.position.z-.5f+initPositionOffset.z),new Vector3(transform.position.x-.5f+initPositionOffset.x,-.5f,transform.position.z+.5f+initPositionOffset.z));
			Gizmos.DrawLine(new Vector3(transform.position.x+.5f+initPositionOffset.x,-.5f,transform.position.z-.5f+initPositionOffset.z),new Vector3(transform.position.x+.5f+initPositionOffset.x,-.5f,transform.position.z+.5f+initPositionOffset.z));
			Gizmos.DrawLine(new Vector3(transform.position.x-.5f+initPositionOffset.x,-.5f,transform.position.z+.5f+initPositionOffset.z),new Vector3(transform.position.x+.5f+initPositionOffset.x,-.5f,transform.position.z+.5f+initPositionOffset.z));
		}
	}
}
