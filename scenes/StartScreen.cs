// Scene helper (not a scene): what the trade-show start screens (PaxMenu, QuickTapToStart, QuickTapToStart2) share: the UI
// root and its NGUI camera, the screen's object with its PlayMakerFSM, whose "Fade" fades out and loads LoadingLand, the
// division choice, and their widgets and buttons.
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
		Camera cam = Child(root, "UICamera", 0, 0).AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1f;
		cam.nearClipPlane = -10f;
		cam.farClipPlane = 10f;
		cam.cullingMask = 1 << uiLayer;
		cam.gameObject.AddComponent<UICamera>();
		GameObject screen = Child(root, name, 0, 0);
		PlayMakerFSM fsm = screen.AddComponent<PlayMakerFSM>();
		fsm.transitions = new PlayMakerFSM.Transition[] {new PlayMakerFSM.Transition("Fade", "FadeOut", 1f, string.Empty, "LoadingLand")};
		return screen;
	}

	// the quick start screens: the logo, the line that asks for a tap, then for a division, and the division buttons (hidden)
	public static GameObject Divisions(GameObject screen, out UILabel tapToStart, out GameObject logo)
	{
		logo = Child(screen, "GarnotixLogo", 0, 100);
		logo.AddComponent<UISprite>().spriteName = "garnotix";
		tapToStart = Label(screen, "TapToStart", 0, -200, "TAP TO START");
		GameObject squads = Child(screen, "SquadsPanel", 0, 0);
		Button(squads, "sealsButton", -150, 0, screen, "NAVY SEALS");
		Button(squads, "jtf2Button", 150, 0, screen, "JTF2");
		squads.SetActive(false);
		return squads;
	}

	public static GameObject Child(GameObject parent, string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.layer = uiLayer;
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static TextMesh Text(GameObject parent, string name, float x, float y, string text)
	{
		TextMesh t = Child(parent, name, x, y).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	public static UILabel Label(GameObject parent, string name, float x, float y, string text)
	{
		UILabel l = Child(parent, name, x, y).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	public static UISprite Sprite(GameObject parent, string name, float x, float y, string sprite)
	{
		UISprite s = Child(parent, name, x, y).AddComponent<UISprite>();
		s.spriteName = sprite;
		return s;
	}

	// an NGUI button: a click sends ButtonPressed(its name) to the target
	public static GameObject Button(GameObject parent, string name, float x, float y, GameObject target, string caption)
	{
		GameObject go = Child(parent, name, x, y);
		go.AddComponent<BoxCollider>().size = new Vector3(140, 50, 1);
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = go;
		message.functionName = "ButtonPressed";
		NGUI_GenericButton button = go.AddComponent<NGUI_GenericButton>();
		button.sendMessageTo = target;
		button.label = go.AddComponent<UILabel>();
		button.label.text = caption;
		return go;
	}
}
