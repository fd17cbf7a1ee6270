/*
 * Clicking the track starts a drag of its linked scroll handle.
 */
using UnityEngine;

public class PCScrollBarBackground : MonoBehaviour 
{
	public PCScrollBar myScrollBar;
	
	void OnMouseDown()
	{
		Debug.Log( "Mouse down " + (this.name) );
		myScrollBar.becomeGrabbed();
	}
}
