using System;
using UnityEngine;

public class GarnotixFacebook : MonoBehaviour {
	public GarnotixFacebook () {}

	// Use this for initialization
	void Start () {
	}

	// posts a message on the player's wall through the Facebook plug-in: done(error, result) when the post is answered,
	// failed(error) when the plug-in reports a failure
	public static void postMessage(string message, Action<string, object> done, Action<string> failed) {
		Facebook.postMessage(message, done, failed);
	}
}
