// Stands in for the Facebook plug-in that the after-action report shares a mission through (by GarnotixFacebook). A plain
// stand-in: nobody signs in and nothing leaves the machine. It keeps what was posted and, a second later (as a reply from
// the network), answers as a signed-in player's post is answered: the completion handler, with no error. Only a test's own
// call (FailNextPostForTest) makes a post fail, through the failure handler.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Facebook : MonoBehaviour {
	public static List<string> posted = new List<string>();
	static string failure;

	Action<string, object> completionHandler;
	Action<string> failedHandler;
	string error;

	public static void postMessage(string message, Action<string, object> completionHandler, Action<string> failedHandler) {
		posted.Add(message);
		Facebook post = new GameObject("FacebookPost").AddComponent<Facebook>();
		post.completionHandler = completionHandler;
		post.failedHandler = failedHandler;
		post.error = failure;
		failure = null;
		post.Invoke("answer", 1f);
	}

	void answer() {
		if (error == null) completionHandler(null, new Dictionary<string, object> { { "id", "post" + posted.Count } });
		else failedHandler(error);
		Destroy(gameObject);
	}

	// For tests only: the next post fails with this error.
	public static void FailNextPostForTest(string error) {
		failure = error;
	}
}
