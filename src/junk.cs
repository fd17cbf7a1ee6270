using UnityEngine;

public class Junk : MonoBehaviour {


	// Use this for initialization
	void Start () {
		
		rigidbody.AddForce( new Vector3( -1000f, 0f, 0f ) );
		
	}
	
	// Update is called once per frame
	void Update () {
	




	}
}
