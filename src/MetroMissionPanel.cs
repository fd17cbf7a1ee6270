using UnityEngine;

// The panel of one mission in a mission tab: its name, place and map, the difficulty cards (locked by stars), the UAV
// toggle and the start button (MetroSceneEvent), all set from the mission's data.
[AddComponentMenu("MetroUI/Mission Panel")]
public class MetroMissionPanel : MonoBehaviour
{
	public void SetData(MetroListDataItem data)
	{
		MetroListDataMission mission = (MetroListDataMission)data;

		// The title is uppercased after the lookup, so a localized string is uppercased too.
		MetroHelper.GetComponent<TextMesh>(transform, "Title").text = Localized(mission.localizedMissionString, mission.name).ToUpper();
		MetroHelper.GetComponent<TextMesh>(transform, "Location").text = Localized(mission.localizedLocationString, mission.opTitle);
		MetroHelper.GetComponent<TextMesh>(transform, "Description").text = mission.description;
		UITexture map = MetroHelper.GetComponent<UITexture>(transform, "MapImage");
		// The "SCN_" prefix is dropped for the image name: "SCN_Dam" loads "MapImages/ART_Dam".
		// Other ids are used whole.
		string levelImage = mission.levelID.StartsWith("SCN_") ? mission.levelID.Substring(4) : mission.levelID;
		map.material = Resources.Load("MapImages/ART_" + levelImage, typeof(Material)) as Material;
		if (mission.missionTex != null)
		{
			// A copy, so setting the mission's texture leaves the shared loaded material unchanged
			// for other panels.
			map.material = new Material(map.material);
			map.material.mainTexture = mission.missionTex;
		}

		foreach (MetroDifficultyCard card in GetComponentsInChildren<MetroDifficultyCard>())
		{
			card.SetData(mission);
		}

		MetroSceneEvent start = GetComponentInChildren<MetroSceneEvent>();
		start.sceneName = mission.levelID;
		start.mission = mission;
		start.nextMission = mission.nextMission;
		// Deselected as well as hidden, so a hidden toggle cannot leave the UAV chosen.
		if (start.useUAV != null && !mission.allowsUAV)
		{
			start.useUAV.selected = false;
			start.useUAV.gameObject.SetActive(false);
		}
	}

	private string Localized(string key, string fallback)
	{
		// A null key or a key missing from LocStrings gives the fallback.
		if (key != null && LocStrings.strings.ContainsKey(key))
		{
			return LocStrings.strings[key];
		}
		return fallback;
	}
}
