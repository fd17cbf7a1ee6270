using UnityEngine;

/// <summary>
/// Script attached to an item in an item list, provides a way to jump up and down inside the item list.
/// </summary>
public class MetroItemListCustomJump : MonoBehaviour {

	public MetroItemListCustom list;
	public bool up;
	
	static float lastJump = -666;
	void Update()
	{
		Vector3 pos = transform.position;
		if (MetroUISlider.Instance.GetCurrPanel() != transform.parent.parent.name)
		{
			return;
		}
		if (up)
		{
			if (pos.y < 0.5f || pos.y > 0.82f)
			{
				return;
			}
			if (Time.time - lastJump < 0.5f)
			{
				return;
			}
		}
		else
		{
			if (pos.y < -0.7f || pos.y > 0)
			{
				return;
			}
			if (Time.time - lastJump < 0.5f)
			{
				return;
			}
		}
		if (Input.GetAxisRaw("Vertical") == 1)
		{
			if (up)
			{
				OnClick();
				lastJump = Time.time;
			}
		}
		else if (Input.GetAxisRaw("Vertical") == -1)
		{
			if (up == false)
			{
				OnClick();
				lastJump = Time.time;
			}
		}
	}
	
	void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling() && list.slide == false)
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
