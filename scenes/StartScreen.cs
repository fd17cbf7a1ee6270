// Scene helper (not a scene): what the trade-show start screens (PaxMenu, QuickTapToStart, QuickTapToStart2) share: the UI
// root and its NGUI camera, the screen's object with its PlayMakerFSM, whose "Fade" fades out and loads LoadingLand, the
// division choice, and their sprites (the other widgets and the buttons are the legacy menus').
using UnityEngine;

public static class StartScreen
{
	const int uiLayer = 5;

	// the UI root and its camera, and the screen's object, where the screen's script goes
	public static GameObject Begin(string name)
	{
		GameObject root = new GameObject("UI Root");
		root.layer = uiLayer;
		root.AddComponent<UIRoot>();
		Camera cam = Scene_MainMenuMinotro.Child("UICamera", root.transform, 0, 0).AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1f;
		cam.nearClipPlane = -10f;
		cam.farClipPlane = 10f;
		cam.cullingMask = 1 << uiLayer;
		cam.gameObject.AddComponent<UICamera>();
		GameObject screen = Scene_MainMenuMinotro.Child(name, root.transform, 0, 0);
		PlayMakerFSM fsm = screen.AddComponent<PlayMakerFSM>();
		fsm.transitions = new PlayMakerFSM.Transition[] {new PlayMakerFSM.Transition("Fade", "FadeOut", 1f, string.Empty, "LoadingLand")};
		return screen;
	}

	// the quick start screens: the logo, the line that asks for a tap, then for a division, and the division buttons (hidden)
	public static GameObject Divisions(GameObject screen, out UILabel tapToStart, out GameObject logo)
	{
		logo = Scene_MainMenuMinotro.Child("GarnotixLogo", screen.transform, 0, 100);
		logo.AddComponent<UISprite>().spriteName = "garnotix";
		tapToStart = Scene_MainMenuMinotro.Label("TapToStart", screen.transform, 0, -200, "TAP TO START");
		GameObject squads = Scene_MainMenuMinotro.Child("SquadsPanel", screen.transform, 0, 0);
		Scene_MainMenuMinotro.Button("sealsButton", squads.transform, -150, 0, screen, "NAVY SEALS");
		Scene_MainMenuMinotro.Button("jtf2Button", squads.transform, 150, 0, screen, "JTF2");
		squads.SetActive(false);
		return squads;
	}

	public static UISprite Sprite(GameObject parent, string name, float x, float y, string sprite)
	{
		UISprite s = Scene_MainMenuMinotro.Child(name, parent.transform, x, y).AddComponent<UISprite>();
		s.spriteName = sprite;
		return s;
	}
}
