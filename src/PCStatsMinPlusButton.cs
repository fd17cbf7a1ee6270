/*
 * Steps one stat up or down on a stats page: a tap applies one step on release, while holding
 * repeats steps at intervals that shrink by a tenth each time.
 */
using UnityEngine;

public class PCStatsMinPlusButton : MonoBehaviour
{
	public AttributeEnum statType;

	public bool isPlus;

	public PCSoldierStatsPage statsPage;

	private bool hasIncreased;

	private bool holding;

	private float timer;

	private float timeToTrigger = 0.3f;

	private void Update()
	{
		if (holding)
		{
			timer += Time.deltaTime;
			if (timer > timeToTrigger)
			{
				timer = 0f;
				statsPage.plusMinusButtons(statType, isPlus);
				hasIncreased = true;
				timeToTrigger *= 0.9f;
			}
		}
	}

	private void OnPress(bool pressed)
	{
		if (pressed)
		{
			holding = true;
			hasIncreased = false;
			timer = 0f;
			timeToTrigger = 0.25f;
		}
		else
		{
			holding = false;
			// Skipped if holding already stepped, so a long press adds no extra step on release.
			if (!hasIncreased)
			{
				statsPage.plusMinusButtons(statType, isPlus);
			}
		}
	}
}
