/*
 * Turns presses on a control into stat changes on an AfterActionReport. A quick tap changes the
 * stat once on release. Holding repeats the change, first after 0.25 s and then after intervals
 * 10% shorter each time: 0.225 s, 0.2025 s and so on.
 */
using UnityEngine;

public class AARStatsMinPlusButton : MonoBehaviour {
	
	public int statIndex;
	public AfterActionReport aar;
	
	public bool isPlus;
	
	private bool hasIncreased = false;
	
	private bool holding = false;
	private float timer = 0;
	private float timeToTrigger = 0.3f;
	
	// Update is called once per frame
	void Update () {
		if(holding) {
			timer+=Time.deltaTime;
			if(timer > timeToTrigger) {
				timer = 0;
				if(isPlus) {
					aar.plusStat(statIndex);
				} else {
					aar.minusStat(statIndex);
				}
				hasIncreased = true;
				// Each repeat makes the next one arrive sooner.
				timeToTrigger *= 0.9f;
			}
		}
	}
	
	void OnPress(bool pressed) {
		if(pressed) {
			holding = true;
			hasIncreased = false;
			timer = 0;
			timeToTrigger = 1f/4f;
		} else {
			holding = false;
			// Applies the change on release only if holding never triggered one, so a hold adds no
			// extra step.
			if(!hasIncreased) {
				if(isPlus) {
					aar.plusStat(statIndex);
				} else {
					aar.minusStat(statIndex);
				}
			}
		}
	}
}
