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
			lerpy = Mathf.MoveTowards(lerpy, 1f, Time.deltaTime * 5f);
		}
		else
		{
			lerpy = Mathf.MoveTowards(lerpy, 0f, Time.deltaTime * 5f);
		}
		myTexture.color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1f), Color.white, lerpy);
		float num = 520f;
		float num2 = 580f;
		if (mySquadID == 2)
		{
			num2 = 600f;
			num = 540f;
		}
		float num3 = -10f;
		float num4 = -100f;
		float num5 = Mathf.Lerp(num, num2, lerpy);
		float num6 = Mathf.Lerp(num3, num4, lerpy);
		base.transform.localScale = new Vector3(num5, num5, 1f);
		base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, num6);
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
