/*
 * Each frame, copies the selected world axes of transformToMatch onto this object. Any other axis
 * stays where its starting local position puts it.
 */
using UnityEngine;

public class MatchPosition : MonoBehaviour {
	public Transform transformToMatch;
	
	public bool matchX=true;
	public bool matchY=true;
	public bool matchZ=true;
	
	public Vector3 originalLocalPosition;
	
	void Awake () {
		originalLocalPosition=transform.localPosition;
	}
	
	void Update () {
		// Resetting first makes unmatched axes come from the original local position rather than
		// from the previous frame's result.
		transform.localPosition=originalLocalPosition;
	
		float x=transform.position.x;
		float y=transform.position.y;
		float z=transform.position.z;
		
		if (matchX) {
			x=transformToMatch.position.x;
		}
		
		if (matchY) {
			y=transformToMatch.position.y;
		}
		
		if (matchZ) {
			z=transformToMatch.position.z;
		}
		
		transform.position=new Vector3(x, y, z);
	}
}
