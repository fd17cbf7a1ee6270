/*
 * Holds a gun's name label and sends the finished keyboard entry to the marketplace page as a
 * rename.
 */
using UnityEngine;

public class PCNameGunButton : MonoBehaviour 
{
	public PCMarketplacePage loadoutMenu;
	public UILabel nameLabel;
	
	private string oldName;
	private string gunName;
	
	private bool activated;
	
	private bool waitingToDelete;
	private float timeDeleteDown;
	private float timeToTriggerDelete = 0.15f;
	
	void Start()
	{
		gunName = nameLabel.text;
	}
	void OnClick()
	{
	}
	
	
	private float finishedTime = -666f;
	
	void Update()
	{
	}
	
	public void FinishKeyboardInput()
	{
		// Strips every "|" character, so "Blaster|" becomes "Blaster". If nothing is left, the
		// name set by setName is restored.
		nameLabel.text = nameLabel.text.Replace( "|", string.Empty );
		gunName = nameLabel.text;
		
		if ( nameLabel.text == string.Empty )
		{
			nameLabel.text = oldName;
			gunName = oldName;
		}
		
		activated = false;
		finishedTime = Time.time;
		
		// The rename is sent even when the name fell back to the old one.
		loadoutMenu.renameCurrentGun(gunName);
	}
	
	public void setName( string newName )
	{
		nameLabel.text = newName;
		gunName = newName;
		// Also records the name as the fallback for empty input.
		oldName = newName;
	}
}
