using UnityEngine;

public class LoadHelper : MonoBehaviour {
	public LoadScreen loadScript;
	
	// Update is called once per frame
	void Update () {
		loadScript.UpdateProgress();
	}
}
