/*
 * Deactivates the game object on Start when hideAndroid is true, which it is by default.
 */
using UnityEngine;

public class MetroHideOnAndroid : MonoBehaviour
{
	public bool hideIOS;

	public bool hideAndroid = true;

	public bool hideKindle = true;

	public bool hidePc = true;

	private void Start()
	{
		if (this.hideAndroid)
		{
			base.gameObject.SetActive(false);
		}
	}
}
