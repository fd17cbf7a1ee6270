/*
 * Inspector-set references to other buttons for each direction, click and escape.
 */
using UnityEngine;

public class UIControllerButton : MonoBehaviour {
	public bool startsSelected = false;
	public UIControllerButton selectOnClick;
	public UIControllerButton selectOnUp, selectOnDown, selectOnLeft, selectOnRight, selectOnEscape;
}
