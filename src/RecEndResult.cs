/*
 * Holds no data, and without a MonoBehaviour base its empty Start and Update are not Unity
 * callbacks.
 */
using UnityEngine;

public class RecEndResult   {
	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
