/*
 * Unity component with empty Awake and OnEnable callbacks; it does nothing.
 */
using UnityEngine;

public class MetroDisableIfIAPsOff : MonoBehaviour {
	
	void OnEnable ()
	{
	}
	
	
	void Awake()
	{
		
	}
}
