/*
 * One clickable squad card that eases between a dimmed and a highlighted look. PCSquadSelect flips
 * the selected flag, and every frame Update moves lerpy toward 1 or 0 and derives the tint, scale
 * and depth from it. A click forwards the card to its owning squadSelect.
 */
using UnityEngine;

public class PCSquadSelectGuy : MonoBehaviour
{
	public void showSelected()
	{
		selected = true;
	}

	public void showUnselected()
	{
		selected = false;
	}

	private void Update()
	{
		if (selected)
		{
			// At 5 units per second, a full change from 0 to 1 takes 0.2 s.
			lerpy = Mathf.MoveTowards(lerpy, 1f, Time.deltaTime * 5f);
		}
		else
		{
			lerpy = Mathf.MoveTowards(lerpy, 0f, Time.deltaTime * 5f);
		}
		myTexture.color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1f), Color.white, lerpy);
		float unselectedScale = 520f;
		float selectedScale = 580f;
		if (mySquadID == 2)
		{
			selectedScale = 600f;
			unselectedScale = 540f;
		}
		float unselectedZ = -10f;
		float selectedZ = -100f;
		// At lerpy 0.5, scale is 550 (570 for ID 2) and z is -55.
		float scale = Mathf.Lerp(unselectedScale, selectedScale, lerpy);
		float z = Mathf.Lerp(unselectedZ, selectedZ, lerpy);
		base.transform.localScale = new Vector3(scale, scale, 1f);
		base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, z);
	}

	private void OnClick()
	{
		squadSelect.selectGuy(this);
	}

	public PCSquadSelect squadSelect;

	public UITexture myTexture;

	public int mySquadID;

	public bool selected;

	private float lerpy;
}
