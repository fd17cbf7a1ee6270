/*
 * Squad screen: lists the current squad's four soldier names, spawns their 3D models with each
 * soldier's loadout and gun, and sets up the 3D camera. A soldier button passes its index on to
 * the controller.
 */
using UnityEngine;

public class MainMenu_SquadGroup : MainMenu_Submenu 
{	public TextMesh squadName;
	
	
	public PlayerCharacter soldierPrefab;
	
	public TextMesh[] soldierNames = new TextMesh[4];
	
	public PlayerCharacter[] squadMembers;
	
	public MainMenu_Controller mainScript;

	void Start()
	{
	}
	
	void Update()
	{	if(fUp || fDown)
			handleFading();
	}
	
	/// <summary>
	/// Button1 to Button4 map to soldier indices 0 to 3.
	/// </summary>
	public void ButtonPressed(string buttonName)
	{	if(buttonName == "Button1")
		{	mainScript.SquadMemberChosen(0);
		}
		if(buttonName == "Button2")
		{	mainScript.SquadMemberChosen(1);
		}
		if(buttonName == "Button3")
		{	mainScript.SquadMemberChosen(2);
		}
		if(buttonName == "Button4")
		{	mainScript.SquadMemberChosen(3);
		}
	}
	
	public override void additionalInit ()
	{	int i = 0;
		foreach(TextMesh t in soldierNames)
		{	t.text = PlayerValues.currSquadInfo.teamMembers[i].firstName+"\n"+PlayerValues.currSquadInfo.teamMembers[i].lastName;
			i++;
		}
		
		i = 0;
		// Models are created only when the array is missing or not four long, so reopening the
		// menu reuses the spawned soldiers. Each model is placed at the matching man slot of the
		// 3D camera.
		if(squadMembers == null || squadMembers.Length != 4)
		{	squadMembers = new PlayerCharacter[4];
			Transform[] manSlots = MainMenu_3DCamera.camera3d.manSlots;
			for(i = 0; i < 4; i ++)
			{	squadMembers[i] = Instantiate(soldierPrefab,manSlots[i].position,manSlots[i].rotation) as PlayerCharacter;
				squadMembers[i].myLoadout = PlayerValues.currSquadInfo.teamMembers[i].loadout.Copy();
				squadMembers[i].LoadMyGun();
				squadMembers[i].hookUpMyGunAttachments();
				squadMembers[i].GetComponent<CharacterController>().enabled = false;
			}
		}
		squadName.text = "<i>"+PlayerValues.currSquadInfo.teamName.ToUpper()+"</i>";
		MainMenu_3DCamera.camera3d.manCamera.enabled = true;
		MainMenu_3DCamera.camera3d.FocusOnMan(-1);
		MainMenu_3DCamera.camera3d.manCameraUpperRight.localPosition = new Vector3(-329.8541f,250.3256f,-384.2968f);
		MainMenu_3DCamera.camera3d.ChangeCameraRect(0.2f);
	}
}
