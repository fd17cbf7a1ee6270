/*
 * Sets up one mission difficulty card. If the player's total stars fall below this difficulty's
 * unlock count, every child is hidden and a lock showing the required count is turned on.
 * Otherwise the lock is hidden. The saved rating for this mission and difficulty then sets which
 * star sprites are lit.
 */
using UnityEngine;

public class MetroDifficultyCard : MonoBehaviour {
	public bool IsSelected { get { return GetComponent<MetroSelectToggle>().selected; } }
	
	public UISprite[] stars = new UISprite[4];
	public int difficulty = 1;
	public int rating = 0;
	
	MetroListDataItem data;
	public void SetData(MetroListDataItem aData)
	{
		data = aData;
		
		int starsNeeded = PlayerValues.totalStars;
		// difficulty is 1-based, so difficulty 1 reads index 0 of the unlock table; the cast
		// requires the item to be a mission.
		int starsUnlock = ((MetroListDataMission)aData).difficultyUnlocks[difficulty-1];
		
		// Example: 5 total stars against an unlock of 10 locks the card, and the label shows "10".
		if(starsNeeded < starsUnlock)
		{
			for(int i=0; i<transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
			
			//we need more stars to unlock this.
			GameObject diffLock = MetroHelper.GetChild(transform, "DiffLock").gameObject;
			MetroHelper.GetComponent<UILabel>(transform, "NumStarsText").text = ""+starsUnlock;
			
			
			diffLock.SetActive(true);
		}
		else
		{
			MetroHelper.GetChild(transform, "DiffLock").gameObject.SetActive(false);
		}
		
		if(data)
		{
			MetroSaveDataMissions missionData = MetroData.Instance.GetSave("Progression") as MetroSaveDataMissions;
			rating = missionData.GetRating(data.transform.parent.name, data.gameObject.name, difficulty-1);
		}
		
		// With rating 2, stars 0 and 1 are full white and the rest are grey; a rating of 0 leaves
		// all of them grey.
		for(int i=0; i<stars.Length; i++)
		{
			if(i < rating)
			{
				stars[i].color = new Color(1.0f,1.0f,1.0f,1.0f);
			}
			else
			{
				stars[i].color = new Color(0.5f,0.5f,0.5f,1.0f);
			}
		}
	}
}
