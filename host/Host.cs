// The start's part of Unity: runs frames and turns typed commands into what a player does (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Host
{
	public const string firstScene = "Splash";
	// the frames that go by after each command, as a player's pace
	public static float settle = 0.25f;

	public static void Boot(string scene)
	{
		System.Reflection.Assembly.Load("Assembly-CSharp"); // the scenes live there; the engine finds them among loaded assemblies
		Engine.Reset();
		Engine.LoadScene(scene);
		Engine.Run(settle);
	}

	// Runs one command line; false once the game should end.
	public static bool Execute(string line, TextWriter output)
	{
		// Splits only once: the command word, then the rest with its inner spaces kept, so "click
		// Play Button" looks up "Play Button". A blank line leaves words[0] empty.
		string[] words = line.Trim().Split(new char[] {' '}, 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		try {
			switch (words[0]) {
			case "": return true;
			case "click": Click(Find(arg)); break;
			case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
			case "type": Type(arg); break;
			case "scroll": Scroll(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "cell": PointerPath(Numbers(arg, 2)); break;
			case "drag": PointerPath(Numbers(arg, 4)); break;
			case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "show": Show(output); break;
			case "quit": return false;
			default: output.WriteLine("unknown command: " + words[0]); break;
			}
		}
		catch (Exception e) {
			output.WriteLine(words[0] + ": " + e.Message);
		}
		// False also when the command itself made the game ask to quit, even after an error.
		return !Application.quitRequested;
	}

	// The active object of that name, one that takes the pointer (has an enabled collider) first, on the screen first.
	// NAME#N: the N-th of the on-screen objects of that name that take the pointer, read as a page (top row first).
	public static GameObject Find(string name)
	{
		// The suffix counts only after a non-empty name and when it parses as a whole number.
		// "Slot#2" is the second Slot, while "#2" and "Slot#x" are looked up as they stand.
		int hash = name.LastIndexOf('#');
		int nth;
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth))
			return FindNth(name.Substring(0, hash), nth);
		// Preference order: the first on-screen object that takes the pointer, else the first
		// off-screen one that does, else the first of that name at all.
		GameObject found = null, offScreen = null;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform))) {
			if (t.name != name)
				continue;
			if (t.collider != null && t.collider.enabled) {
				Vector3 p = ScreenPoint(t.gameObject);
				if (p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height)
					return t.gameObject;
				if (offScreen == null)
					offScreen = t.gameObject;
			}
			if (found == null)
				found = t.gameObject;
		}
		if (offScreen != null)
			return offScreen;
		if (found == null)
			throw new Exception("no active object named " + name);
		return found;
	}

	static GameObject FindNth(string name, int nth)
	{
		List<GameObject> onScreen = new List<GameObject>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform))) {
			if (t.name != name || t.collider == null || !t.collider.enabled)
				continue;
			Vector3 p = ScreenPoint(t.gameObject);
			if (p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height)
				onScreen.Add(t.gameObject);
		}
		onScreen.Sort(delegate(GameObject a, GameObject b) {
			Vector3 pa = ScreenPoint(a), pb = ScreenPoint(b);
			// Screen y grows upward, so comparing b before a puts the top row first. Rounding y
			// puts 300.4 and 299.6 on the same row 300, and x then orders them left to right.
			int row = Mathf.RoundToInt(pb.y).CompareTo(Mathf.RoundToInt(pa.y));
			return row != 0 ? row : pa.x.CompareTo(pb.x);
		});
		// N counts from 1.
		if (nth < 1 || nth > onScreen.Count)
			throw new Exception("no " + name + " #" + nth + " on the screen (" + onScreen.Count + " there)");
		return onScreen[nth - 1];
	}

	// Where the object stands on the screen, through the camera that draws its layer (an NGUI camera first).
	public static Vector3 ScreenPoint(GameObject go)
	{
		// A click aims at the collider's centre, which need not be at the transform's position.
		Vector3 at = go.collider != null ? go.collider.bounds.center : go.transform.position;
		Camera best = null;
		foreach (Camera cam in Camera.allCameras) {
			// Only cameras that draw the object's layer count; layer 5 needs bit 32 in the mask.
			if ((cam.cullingMask & (1 << go.layer)) == 0)
				continue;
			// A camera replaces the pick when it has a UICamera and the pick has none, or when its
			// depth is greater.
			if (best == null || (cam.GetComponent<UICamera>() != null && best.GetComponent<UICamera>() == null) || cam.depth > best.depth)
				best = cam;
		}
		// When no camera draws the layer, fall back to the main camera.
		if (best == null)
			best = Camera.main;
		return best.WorldToScreenPoint(at);
	}

	public static void Click(GameObject go)
	{
		Press(ScreenPoint(go));
		Release();
	}

	static void Press(Vector3 at)
	{
		// The pointer moves a frame before the button goes down, so the press lands where the
		// pointer already rests.
		Input.SetMousePosition(at);
		Engine.Frame();
		Input.SetMouseButton(0, true);
		Engine.Frame();
	}

	static void Release()
	{
		Input.SetMouseButton(0, false);
		Engine.Frame();
		Engine.Run(settle);
	}

	public static void Key(KeyCode code)
	{
		Input.SetKey(code, true);
		Engine.Frame();
		// Down and up one frame apart, so each is seen in a frame of its own.
		Input.SetKey(code, false);
		Engine.Frame();
		Engine.Run(settle);
	}

	public static void Type(string text)
	{
		TouchScreenKeyboard.Feed(text);
		Input.SetInputString(text);
		Engine.Frame();
		// Cleared after one frame so the text is entered once.
		Input.SetInputString("");
		Engine.Run(settle);
	}

	// the mouse wheel turned by that much (Unity's "Mouse ScrollWheel" axis) for one frame
	public static void Scroll(float amount)
	{
		Input.SetAxis("Mouse ScrollWheel", amount);
		Engine.Frame();
		Input.SetAxis("Mouse ScrollWheel", 0f);
		Engine.Run(settle);
	}

	static int[] Numbers(string arg, int count)
	{
		// Extra spaces are ignored, but the count must match exactly: "drag 1 1 4 3" gives four
		// numbers.
		string[] parts = arg.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length != count)
			throw new Exception("needs " + count + " numbers");
		int[] n = new int[count];
		for (int i = 0; i < count; i++)
			n[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
		return n;
	}

	// The pointer pressed on the first grid cell, moved cell by cell to the last, and released, through the game camera.
	static void PointerPath(int[] cells)
	{
		GridCell from = Cell(cells[0], cells[1]);
		// With two numbers, from and to are the same cell, steps is 0, and the pointer is pressed
		// and released in place.
		GridCell to = cells.Length > 2 ? Cell(cells[2], cells[3]) : from;
		Press(Camera.main.WorldToScreenPoint(from.position));
		if (cells.Length > 2)
			Engine.Run(0.2f); // held, as a finger rests before it drags (GarnotixInput waits 0.15 s)
		// One step per cell along the longer axis. From (1,1) to (4,3) takes max(3,2) = 3 steps,
		// at 1/3, 2/3 and all of the way, two frames each.
		int steps = Mathf.Max(Mathf.Abs(to.xCoordinate - from.xCoordinate), Mathf.Abs(to.zCoordinate - from.zCoordinate));
		for (int i = 1; i <= steps; i++) {
			Vector3 at = Vector3.Lerp(from.position, to.position, (float)i / steps);
			Input.SetMousePosition(Camera.main.WorldToScreenPoint(at));
			Engine.Frame();
			Engine.Frame();
		}
		Release();
	}

	static GridCell Cell(int x, int z)
	{
		// A missing GridManager fails the same way as a missing cell.
		GridCell cell = GridManager.gridManager == null ? null : GridManager.gridManager.getCell(x, z);
		if (cell == null)
			throw new Exception("no grid cell " + x + " " + z);
		return cell;
	}

	// The screen as text: the scene, then the active labels, sprites, 3-D texts and what takes a click.
	public static void Show(TextWriter output)
	{
		output.WriteLine("scene " + Application.loadedLevelName);
		foreach (UIWidget w in UnityEngine.Object.FindObjectsOfType(typeof(UIWidget))) {
			if (!w.enabled)
				continue;
			if (w is UILabel)
				output.WriteLine("  label " + w.name + ": " + ((UILabel)w).text.Replace("\n", " / "));
			else if (w is UISprite)
				output.WriteLine("  sprite " + w.name + ": " + ((UISprite)w).spriteName);
		}
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
			output.WriteLine("  text " + t.name + ": " + (t.text ?? "").Replace("\n", " / "));
		foreach (Collider c in UnityEngine.Object.FindObjectsOfType(typeof(Collider))) {
			// Grid cells have colliders too; their layers keep them off the list.
			if (c.enabled && c.gameObject.layer != MissionLevel.passableGridLayer && c.gameObject.layer != MissionLevel.impassableGridLayer)
				output.WriteLine("  button " + c.name);
		}
	}
}
