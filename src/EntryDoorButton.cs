/*
 * Holds icon and text references; hides the helper object on Awake.
 */
using UnityEngine;

public class EntryDoorButton : MonoBehaviour
{
	public UISprite doorIcon;

	public TextMesh doorName;

	public GameObject helperStuff;

	private void Awake()
	{
		helperStuff.SetActive(false);
	}
}
