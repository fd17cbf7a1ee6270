// The first scene: the splash, whose MainMenu_Splash marks the start and loads MainMenuMinotro.
using UnityEngine;

public static class Scene_Splash
{
	public static void Setup()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		cam.tag = "MainCamera";
		new GameObject("Splash").AddComponent<MainMenu_Splash>();
	}
}
