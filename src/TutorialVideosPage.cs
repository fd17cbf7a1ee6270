/*
 * Each frame while viewingParent has children, its local y follows the scroll bar. For example, a
 * ScrollPoint of 0 gives -30.89 and 1 gives 287.
 */
using UnityEngine;

public class TutorialVideosPage : PCMenu
{
	private void Awake()
	{
	}

	private void Update()
	{
		if (viewingParent.childCount > 0)
		{
			float y = Mathf.Lerp(-30.88882f, 287f, scrollBar.ScrollPoint);
			viewingParent.transform.localPosition = new Vector3(-472.6678f, y, -89.98272f);
		}
	}

	public PCScrollBar scrollBar;

	public Transform viewingParent;
}
