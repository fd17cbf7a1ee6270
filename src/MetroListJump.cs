/*
 * Turns vertical input into list scrolling for an up or down scroll button. It acts only while its
 * grandparent is the current slider panel and the button sits in a set vertical screen band. It
 * then scrolls the owned-weapon list if one is assigned, otherwise the item list.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/OnClick Jump List")]
public class MetroListJump : MonoBehaviour {
	
	public MetroOwnedWeaponList ownedWeapList;
	public MetroItemList list;
	public bool up;
	/// <summary>
	/// Static, so all jump buttons share one 0.5-second cooldown. The negative start lets the first
	/// press through.
	/// </summary>
	static float lastJump = -666;
	
	void Update()
	{	
		Vector3 vPos = transform.position;

		if(MetroUISlider.Instance.GetCurrPanel() != transform.parent.parent.name)
			return;

		if(up)
		{
			if(vPos.y < 0.5f || vPos.y > 0.82f || Time.time - lastJump < 0.5f)
				return;
		}else{
			if(vPos.y < -0.70f || vPos.y > 0.0f || Time.time - lastJump < 0.5f)
				return;
		}

		if(Input.GetAxisRaw("Vertical") == 1)
		{
			if(up)
			{
				OnClick();	
				lastJump = Time.time;
			}
		}
		else if(Input.GetAxisRaw("Vertical") == -1)
		{
			if(!up)
			{
				OnClick();	
				lastJump = Time.time;	
			}
		}
	}

	void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling())
		{
			
			if(up) Apsalar.SendEvent("clk_scoll_list_up");
			else Apsalar.SendEvent("clk_scroll_list_down");
			
			if (ownedWeapList)
			{
				if (up)
				{
					ownedWeapList.ScrollUp();
				}
				else
				{
					ownedWeapList.ScrollDown();
				}
			}
			else
			{
				if (up)
				{
					list.ScrollUp();
				}
				else
				{
					list.ScrollDown();
				}			
			}
		}
	}
}
