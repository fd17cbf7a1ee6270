// The loading screen between the menus, the missions and the report: a tip, the mission's place, and the load of LoadScreen.levelToLoad.
using UnityEngine;

public static class Scene_LoadingLand
{
	public static void Setup()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();

		GameObject screen = new GameObject("LoadScreen");
		LoadScreen load = screen.AddComponent<LoadScreen>();
		GameObject location = new GameObject("MissionLocation");
		location.transform.parent = screen.transform;
		load.locationText = location.AddComponent<TextMesh>();
		LoadHelper helper = screen.AddComponent<LoadHelper>();
		helper.loadScript = load;

		GameObject tip = new GameObject("Tip");
		tip.transform.parent = screen.transform;
		tip.AddComponent<TextMesh>();
		tip.AddComponent<LoadScreenTip>();
	}
}
