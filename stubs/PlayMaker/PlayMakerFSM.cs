// Stands in for PlayMaker's PlayMakerFSM: a small state machine whose transitions the scene sets; an event moves it to a state that can wait, send a message and load a level.
using System.Collections;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour {
	[System.Serializable]
	public class Transition {
		public string eventName;
		public string toState;
		public float wait;           // seconds in the state before its actions
		public string sendMessage;   // sent to this object ("" none)
		public string loadLevel;     // level loaded ("" none)

		public Transition() {
		}

		public Transition(string eventName, string toState, float wait, string sendMessage, string loadLevel) {
			this.eventName = eventName;
			this.toState = toState;
			this.wait = wait;
			this.sendMessage = sendMessage;
			this.loadLevel = loadLevel;
		}
	}

	public string ActiveStateName = "Start";
	public Transition[] transitions = new Transition[0];

	// an event with no transition is ignored, as PlayMaker does
	public void SendEvent(string eventName) {
		// This matches in any state, unlike PlayMaker, where only the active state's transitions
		// or global ones fire.
		foreach (Transition t in transitions) {
			if (t.eventName == eventName) {
				ActiveStateName = t.toState;
				StartCoroutine(EnterState(t));
				return;
			}
		}
	}

	IEnumerator EnterState(Transition t) {
		if (t.wait > 0f) {
			yield return new WaitForSeconds(t.wait);
		}
		if (ActiveStateName != t.toState) yield break;
		if (!string.IsNullOrEmpty(t.sendMessage)) {
			gameObject.SendMessage(t.sendMessage, null, SendMessageOptions.DontRequireReceiver);
		}
		if (!string.IsNullOrEmpty(t.loadLevel)) {
			Application.LoadLevel(t.loadLevel);
		}
	}
}
