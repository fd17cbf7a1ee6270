/*
 * Drives one stat row in the menu: a bar for the stat value, green or red bars for a rise or fall,
 * and labels. setName also fills the row's tooltip with a fixed description for each known stat.
 */
using UnityEngine;

public class PCMenuStatDisplay : MonoBehaviour {
	public Transform standardBar, greenBar, redBar;
	
	public UILabel nameLabel;
	public UILabel valueLabel;
	
	/// <summary>
	/// Taken from the same GameObject in Awake; setName needs it present.
	/// </summary>
	private PCTooltipObject tooltipObj;
	
	void Awake () {
		tooltipObj = GetComponent<PCTooltipObject>();
	}
	
	//shows a single stat with no change
	public void showPerc(float perc){
		// Bar width is 110 times perc at a fixed height of 11, e.g. perc 0.5 gives width 55.
		standardBar.transform.localScale = new Vector3(110f*perc, 11f, 1f);
		greenBar.gameObject.SetActive(false);
		redBar.gameObject.SetActive(false);
	}
	
	//uses an old and new perc to show increase or decrease of a stat
	public void showPercChange(float oldPerc, float newPerc){
		// A drop shows the standard bar at the new value and the red bar out to the old one; e.g.
		// old 0.8 and new 0.5 give widths 88 and 55. A rise or an equal value takes the green
		// branch, with the green bar out to the new value.
		if(oldPerc > newPerc){
			greenBar.gameObject.SetActive(false);
			redBar.gameObject.SetActive(true);
			standardBar.transform.localScale = new Vector3(110f*newPerc, 11f, 1f);
			redBar.transform.localScale = new Vector3(110f*oldPerc, 11f, 1f);
		}else{
			greenBar.gameObject.SetActive(true);
			redBar.gameObject.SetActive(false);
			standardBar.transform.localScale = new Vector3(110f*oldPerc, 11f, 1f);
			greenBar.transform.localScale = new Vector3(110f*newPerc, 11f, 1f);
		}
	}
	
	public void setName(string text){
		nameLabel.text = text;
		tooltipObj.headerText = text;
		// Only these seven names set a body text; any other name keeps the previous body. ROF also
		// replaces the header with its full name.
		if(text == "Accuracy"){
			tooltipObj.bodyText = "Improves chance of shots hitting and of critical shots.";
		}else if(text == "Speed"){
			tooltipObj.bodyText = "Improves movement speed and distance unit can travel each round.";
		}else if(text == "ROF"){
			tooltipObj.headerText = "Rate Of Fire";
			tooltipObj.bodyText = "Increases bursts fired per second.";
		}else if(text == "Noise"){
			tooltipObj.bodyText = "Increases likelihood of enemies being alerted to the unit's presence.";
		}else if(text == "Damage"){
			tooltipObj.bodyText = "Increases damage dealt per shot.";
		}else if(text == "Health"){
			tooltipObj.bodyText = "Improves the amount of damage soldier can take.";
		}else if(text == "Range"){
			tooltipObj.bodyText = "Effective range of the weapon, in meters.";
		}
	}
	
	public void setValueLabel(string text){
		valueLabel.text = text;
	}
}
