/*
 * A two-argument callback logs a fixed message; OnClick only tests slider and fullscreen-view
 * state.
 */
using UnityEngine;

public class MetroEmailUrBrosEvent : MonoBehaviour {
	
	public void pissShit(string error, object result)
	{
		Debug.Log("Fuck");
	}
	
	void OnClick()
	{
		if( enabled && !MetroUISlider.Instance.NotScrolling() && MetroFullscreenView.ActiveInstance != null )
		{
		}
	}
}
