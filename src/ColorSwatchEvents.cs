/*
 * Finds the PCColorPickerSwatch on its parent when woken; both handlers are empty.
 */
using UnityEngine;

public class ColorSwatchEvents : MonoBehaviour {
	PCColorPickerSwatch swatch;
	
	void Awake(){
		swatch = ((PCColorPickerSwatch)transform.parent.GetComponent(typeof(PCColorPickerSwatch)));
	}

	void OnClick(){
	}

	void OnSelect()
	{
	}
}
