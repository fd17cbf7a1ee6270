/*
 * Title screen menu that tells the menu manager to start whenever any key goes down.
 */
using UnityEngine;

public class PCPressToStart : PCMenu
{
	public override void activateMenu (int num)
	{
		base.activateMenu(num);
	}
	
	
	void Update()
	{
		if (Input.anyKeyDown)
		{
			PCMenuListManager.instance.PressedToStart();
		}
	}
}
