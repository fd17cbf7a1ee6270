/*
 * Presents one mission as a clickable card whose lock state depends on the player's star total for
 * a chosen difficulty. setMissionData fills the title and map image and then applies
 * setDifficulty, which sets isLocked. OnClick, becomeUnselected and setDifficulty read or set that
 * flag, so a locked card stays unclickable. A click on an unlocked card is passed to
 * missionPage.makeCardActive.
 */
using UnityEngine;

public class PCMenuMissionCard : MonoBehaviour
{
	public UITexture missionImage;
	public UISprite background;
	public UILabel missionNameTxt;
	
	public MetroListDataMission data;
	public PCMissionPage missionPage;
	
	//for when mission is locked
	public GameObject lockedGroup;
	public UILabel starsRequiredLabel;
	public UIButtonKeys buttonKey;
	private bool isLocked;
	
	public void setMissionData(MetroListDataMission _missionData, int difficulty = 0, int opNumber = 0)
	{		
		this.data = _missionData;
		
		// Text is uppercased and ": " becomes " -" plus a line break, e.g. "Op: Night" shows as
		// "OP -" over "NIGHT".
		string formattedString = LocStrings.strings[data.localizedMissionString].ToUpper();
		formattedString = formattedString.Replace(": ", " -\n");
	
		missionNameTxt.text = formattedString;
		
		// Level IDs containing "BLD" drop their first four characters, e.g. "BLD_Docks" loads
		// MapImages/ART_Docks.
		if(data.levelID.Contains("BLD"))
			missionImage.material = Resources.Load("MapImages/ART_"+data.levelID.Remove(0,4),typeof(Material)) as Material;
		else
			missionImage.material = Resources.Load("MapImages/ART_"+data.levelID,typeof(Material)) as Material;
		
		//for some reason this aspect ratio works with this image
		missionImage.uvRect = new Rect(0.125f, 0.0f, 0.375f, 0.75f);
		
		//shows locked/unlocked state
		setDifficulty(difficulty);
	}
	
	public void OnClick()
	{
		if(isLocked == true)
		{			
			return;
		}
		
		missionPage.makeCardActive(this);
	}
	
	public void becomeSelected()
	{
		// Orange highlight; disabling the collider and button scale stops the selected card being
		// clicked again.
		background.color = new Color(242/255.0f, 111/255.0f, 33/255.0f);
		collider.enabled = false;
		
		UIButtonScale bs = GetComponent<UIButtonScale>();
		if(bs != null)
			bs.enabled = false;
		
		setButtonness(false);
	}
	
	public void becomeUnselected()
	{
		background.color = new Color32(100,100,100,255);
		
		//if this card is locked keep it "unclickable"
		if(isLocked == true)
		{
			setButtonness(false);
		}
		else
		{
			setButtonness(true);
		}
	}
	
	private void setButtonness(bool enable)
	{
		collider.enabled = enable;
		
		UIButtonScale bs = GetComponent<UIButtonScale>();
		if(bs != null)
			bs.enabled = enable;
	}
	
	public void setDifficulty(int difficulty)
	{
		// Required stars above totalStars lock the card; an equal count unlocks it. E.g. 12
		// required with 11 stars locks it and shows "12".
		if(data.difficultyUnlocks[difficulty] > PlayerValues.totalStars)
		{
			//lock up this mission card
			isLocked = true;
			missionNameTxt.enabled = false;
			missionImage.color = Color.gray;
			lockedGroup.SetActive(true);
			
			starsRequiredLabel.text = data.difficultyUnlocks[difficulty]+"";
			
			setButtonness(false);
		}
		else
		{
			//if it was locked before, now it needs to be updated
			isLocked = false;
			missionNameTxt.enabled = true;
			missionImage.color = Color.white;
			lockedGroup.SetActive(false);
			
			setButtonness(true);
		}
	}
}
