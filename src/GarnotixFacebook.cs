using UnityEngine;

public class GarnotixFacebook : MonoBehaviour {
	public GarnotixFacebook () {}

	// Use this for initialization
	void Start () {
	}
}
