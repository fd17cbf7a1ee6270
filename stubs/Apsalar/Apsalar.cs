// Stands in for the Apsalar analytics SDK: events are taken and dropped; nothing is recorded or sent.
using System.Collections.Generic;

public class Apsalar {
	public static void SendEvent(string eventName) {
	}

	public static void SendEvent(Dictionary<string, object> args, string eventName) {
	}
}
