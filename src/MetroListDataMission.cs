/*
 * Describes a mission as a list item; equipping it sets the game mode and level, then loads the
 * loading scene.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Data Mission")]
public class MetroListDataMission : MetroListDataItem
{
	public bool allowsUAV = true; //Allow UAV on this level
	public GameManager.GameMode missionType;
	public string opTitle;
	public Vector3 stupidOrangeCrap;
	public string flagSpriteName;
	public string levelID;
	public string localizedLocationString;
	public string localizedMissionString;
	public Texture missionTex;
	public MetroListDataMission nextMission;
	public int[] difficultyUnlocks = new int[5];
	
	
	/// <summary>
	/// Ignores the soldier, slot, squad and variant arguments. It sets the static game mode and the
	/// level ID to load before switching scenes, so both are already set when the loading scene
	/// reads them.
	/// </summary>
	public override void OnEquip(int aSoldier, int aConsumableSlot = 0, bool useCurrentlyViewingSquad = false, string variant = null)
	{
		if (missionType == GameManager.GameMode.BombDefusal)
		{
			Debug.Log("setting type to bomb defusal");
		}
		else
		{
			Debug.Log("setting type to terrorist hunt");
		}
		GameManager.currGameMode = missionType;
                
		LoadScreen.levelToLoad = levelID;
		Application.LoadLevel("LoadingLand");
	}

}
