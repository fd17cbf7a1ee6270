/*
 * Grows an object to eight times a fixed start scale within about a tenth of a timer second, then
 * deactivates it; Init resets each run.
 */
using UnityEngine;

public class Blammo : MonoBehaviour {	
	
	private Vector3 endGoal;
	private Vector3 startScale;
	private float tim = 0.0f;
	
	public void Init () {
        transform.localScale = new Vector3(0.5099604f,2.206897f,256.0001f) * 0.30f;
		startScale = transform.localScale;
		endGoal = startScale * 8;
		tim = 0;
	}

	void Update () {
	
		tim += GarnotixTimer.deltaTime * 10;
		this.transform.localScale = Vector3.Lerp(startScale, endGoal, tim);
		
		if(tim >= 1f){
			this.gameObject.SetActive(false);
		}
	}
}
