/*
 * Hides every child of this object and shows lockPanel with the required count while the player's
 * total stars are below requiredStars; otherwise it shows every child and hides lockPanel,
 * rechecking on Start and on every enable.
 */
using UnityEngine;

[AddComponentMenu( "MetroUI/Star Lock" )]
public class MetroStarLock : MonoBehaviour
{
	public GameObject lockPanel; // child objects that have ".active = false;" in Start()
	public int requiredStars;
	
	void Start()
	{
		setUpLocks();
	}

	void OnEnable()
	{
		setUpLocks();
	}
	
	private void setUpLocks()
	{
		int currStars = PlayerValues.totalStars;
		
		if (currStars < requiredStars) {
			// lock up
			int childcount = this.transform.childCount;
			for (int i = 0; i < childcount; i++) {
				this.transform.GetChild(i).gameObject.SetActive(false);
			}
			MetroHelper.GetComponent<UILabel>(lockPanel.transform, "NumStarsText").text = string.Empty + requiredStars;
			// This runs after the loop, so lockPanel stays visible even if it is one of the hidden
			// children.
			lockPanel.SetActive(true);
		}
		else {
			int childcount = this.transform.childCount;
			for (int i = 0; i < childcount; i++) {
				this.transform.GetChild(i).gameObject.SetActive(true);
			}
			lockPanel.SetActive(false);
		}

	}
}
