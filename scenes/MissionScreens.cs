// Scene helper (not a scene): what every mission scene holds for the screens: the PoolManager with the prefabs the game
// spawns by name, the OverlayManager (its tickers, timers, icons and pins are pooled prefabs too), UIGridParticles and
// CutsceneShaders. scenes/MissionLevel.cs calls Build() during a mission scene's Setup.
// Pooled names: pathNodeRotation, pathNode, PathTip, TickMark (PathNodeGraphic), TimeTickText (TimeTextObject),
// tracerBullet, tracerBulletFrozenSynapse (TracerBullet), AllowedCell, AllowedGrenadeCell (CellVisual), GlowyFragG,
// GlowyFlashG, HealParticle, and the overlay elements HitTicker, GrazeTicker, CritTicker, HealTicker, GrenadeTimer,
// DoorWedgeIcon, RoomIntelIcon, UAVRevealIcon, BombNumberPin, VerticalFinger (the tutorial's pointing finger:
// PoolManager.p.SpawnPooledObject("VerticalFinger").GetComponent<OverlayElement>()).
using UnityEngine;

/// <summary>
/// Build and every helper below it are static and keep no state between calls, so nothing here
/// remembers an earlier mission scene.
/// </summary>
public static class MissionScreens
{
	/// <summary>
	/// Each call creates a new PoolManager, OverlayManager, UIGridParticles and CutsceneShaders
	/// object, so a second call in the same scene would add a second set of each. Only the
	/// LineRenderer resource patch at the end guards itself against running twice.
	/// </summary>
	public static void Build()
	{
		PoolManager pool = new GameObject("PoolManager").AddComponent<PoolManager>();
		// Only the rotation node gets a Compass child. The other three path prefabs are the same
		// mesh-and-materials shape without one.
		pool.pooledPrefabs.Add(PathNode("pathNodeRotation", true));
		pool.pooledPrefabs.Add(PathNode("pathNode", false));
		pool.pooledPrefabs.Add(PathNode("PathTip", false));
		pool.pooledPrefabs.Add(PathNode("TickMark", false));
		// The tracer, cell, glow and heal prefabs below are mission effects. From HitTicker on,
		// every prefab is an overlay element built through Overlay.
		pool.pooledPrefabs.Add(TimeText());
		pool.pooledPrefabs.Add(Tracer("tracerBullet", false));
		pool.pooledPrefabs.Add(Tracer("tracerBulletFrozenSynapse", true));
		pool.pooledPrefabs.Add(Shown<CellVisual>("AllowedCell"));
		pool.pooledPrefabs.Add(Shown<CellVisual>("AllowedGrenadeCell"));
		pool.pooledPrefabs.Add(Shown<PooledObject>("GlowyFragG"));
		pool.pooledPrefabs.Add(Shown<PooledObject>("GlowyFlashG"));
		pool.pooledPrefabs.Add(HealBurst());
		pool.pooledPrefabs.Add(Ticker("HitTicker", Color.white));
		pool.pooledPrefabs.Add(Ticker("GrazeTicker", Color.gray));
		pool.pooledPrefabs.Add(Ticker("CritTicker", Color.red));
		pool.pooledPrefabs.Add(Ticker("HealTicker", Color.green));
		// The grenade timer is a label overlay like the tickers, but it sits at height 0.6 rather
		// than 0 and gets no lifetime or rise.
		PooledObject timer = Label("GrenadeTimer", 0.6f);
		// The MeshRenderer is added without a MeshFilter or material, so it is there only as the
		// switch that the existing comment describes.
		timer.gameObject.AddComponent<MeshRenderer>();	// the throw choosers show and hide the timer by its renderer
		pool.pooledPrefabs.Add(timer);
		// The door-wedge and intel icons sit at height 0. The UAV reveal icon is raised to 2.5.
		pool.pooledPrefabs.Add(Icon("DoorWedgeIcon", "BC_Icons_wedge", 0f));
		pool.pooledPrefabs.Add(Icon("RoomIntelIcon", "BC_Icons_intel", 0f));
		pool.pooledPrefabs.Add(Icon("UAVRevealIcon", "BC_Icons_uav", 2.5f));
		pool.pooledPrefabs.Add(Pin());
		PooledObject finger = Icon("VerticalFinger", "BC_Icons_finger", 0f);
		// The finger is the only pooled overlay element whose movementSize is set. The others keep
		// the component's default.
		finger.GetComponent<OverlayElement>().movementSize = 0.5f;
		pool.pooledPrefabs.Add(finger);

		// These three objects are not stored anywhere here; they are left in the scene for their
		// own components to run.
		new GameObject("OverlayManager").AddComponent<OverlayManager>();
		GameObject grid = new GameObject("UIGridParticles");
		// With playOnAwake off, the grid's particle system emits nothing until code plays it.
		grid.AddComponent<ParticleSystem>().playOnAwake = false;
		grid.AddComponent<UIGridParticles>();
		new GameObject("CutsceneShaders").AddComponent<CutsceneShaders>();

		// the drawn path's line (CurvedPath instantiates Resources/LineRenderer and gives its mesh to the filters)
		GameObject line = (GameObject)Resources.Load("LineRenderer");
		// Resources.Load hands back the same loaded asset on later calls, and components added to
		// it stay on it. The PathNodeGraphic check therefore makes this patch run once; without
		// it, each mission would stack another filter, renderer and graphic on the line.
		if (line.GetComponent<PathNodeGraphic>() == null) {
			line.AddComponent<MeshFilter>();
			line.AddComponent<MeshRenderer>();
			Materials(line.AddComponent<PathNodeGraphic>());
		}
	}

	/// <summary>
	/// Every prefab in this file starts here: the object Engine.NewAsset gives for the name, with T
	/// added as the component the pool keeps.
	/// </summary>
	static T Prefab<T>(string name) where T : Component
	{
		return Engine.NewAsset(name).AddComponent<T>();
	}

	/// <summary>
	/// The child is parented through transform.parent, which keeps its world pose. Since it is
	/// created at the world origin, it lines up with the parent's origin only while the parent is
	/// itself at the origin.
	/// </summary>
	static GameObject Child(Component parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// a pooled prefab with a mesh
	static T Shown<T>(string name) where T : PooledObject
	{
		T po = Prefab<T>(name);
		po.gameObject.AddComponent<MeshFilter>();
		po.gameObject.AddComponent<MeshRenderer>();
		return po;
	}

	/// <summary>
	/// Each call makes two new Diffuse materials, so every path prefab, and the line resource, gets
	/// its own pair named pathActive and pathIdle.
	/// </summary>
	static void Materials(PathNodeGraphic graphic)
	{
		graphic.activeMaterial = new Material(Shader.Find("Diffuse"));
		graphic.activeMaterial.name = "pathActive";
		graphic.idleMaterial = new Material(Shader.Find("Diffuse"));
		graphic.idleMaterial.name = "pathIdle";
	}

	static PathNodeGraphic PathNode(string name, bool withCompass)
	{
		PathNodeGraphic graphic = Shown<PathNodeGraphic>(name);
		Materials(graphic);
		// The needle and previous mark get renderers but no mesh filters, and both are children of
		// the compass rather than of the node.
		if (withCompass) {
			Compass compass = Child(graphic, "Compass").AddComponent<Compass>();
			compass.needle = Child(compass, "Needle").transform;
			compass.needle.gameObject.AddComponent<MeshRenderer>();
			compass.previousMark = Child(compass, "PreviousMark").transform;
			compass.previousMark.gameObject.AddComponent<MeshRenderer>();
			graphic.rotationCompass = compass;
		}
		return graphic;
	}

	static TimeTextObject TimeText()
	{
		TimeTextObject text = Shown<TimeTextObject>("TimeTickText");
		// The TextMesh sits beside the MeshFilter and MeshRenderer that Shown added. Its two
		// Diffuse materials are left unnamed, unlike the path pair.
		text.gameObject.AddComponent<TextMesh>();
		text.activeMaterial = new Material(Shader.Find("Diffuse"));
		text.idleMaterial = new Material(Shader.Find("Diffuse"));
		return text;
	}

	static TracerBullet Tracer(string name, bool frozenSynapse)
	{
		TracerBullet tracer = Prefab<TracerBullet>(name);
		tracer.myLine = tracer.gameObject.AddComponent<LineRenderer>();
		// Two vertices are one straight segment; startPoint and lineDrawPoint are the children
		// placed for its ends.
		tracer.myLine.SetVertexCount(2);
		tracer.startPoint = Child(tracer, "StartPoint").transform;
		tracer.lineDrawPoint = Child(tracer, "LineDrawPoint").transform;
		// The two tracer prefabs differ only by this flag and their names.
		tracer.isFrozenSynapse = frozenSynapse;
		return tracer;
	}

	static HealParticle HealBurst()
	{
		HealParticle heal = Prefab<HealParticle>("HealParticle");
		// A one-shot burst: it does not loop, does not start on awake, runs for 1 second and each
		// particle lives 0.5 seconds.
		ParticleSystem particles = heal.gameObject.AddComponent<ParticleSystem>();
		particles.loop = false;
		particles.playOnAwake = false;
		particles.duration = 1f;
		particles.startLifetime = 0.5f;
		return heal;
	}

	/// <summary>
	/// Every overlay prefab is a plain PooledObject with an OverlayElement. The height given here
	/// is the only field this helper sets.
	/// </summary>
	static PooledObject Overlay(string name, float height)
	{
		PooledObject po = Prefab<PooledObject>(name);
		po.gameObject.AddComponent<OverlayElement>().height = height;
		return po;
	}

	/// <summary>
	/// The UILabel is added with no font or text; those are left for whoever spawns it.
	/// </summary>
	static PooledObject Label(string name, float height)
	{
		PooledObject po = Overlay(name, height);
		po.gameObject.AddComponent<UILabel>();
		return po;
	}

	/// <summary>
	/// The four tickers share height 0, a 1.2 lifetime and a rise of 1, and differ only in name and
	/// label colour.
	/// </summary>
	static PooledObject Ticker(string name, Color color)
	{
		PooledObject po = Label(name, 0f);
		po.GetComponent<UILabel>().color = color;
		OverlayElement ticker = po.GetComponent<OverlayElement>();
		ticker.lifeTime = 1.2f;
		ticker.rise = 1f;
		return po;
	}

	/// <summary>
	/// Only the sprite name is set here; no atlas is assigned to the UISprite.
	/// </summary>
	static PooledObject Icon(string name, string sprite, float height)
	{
		PooledObject po = Overlay(name, height);
		po.gameObject.AddComponent<UISprite>().spriteName = sprite;
		return po;
	}

	/// <summary>
	/// The pin is an overlay at height 2 with a child TextMesh named Number for the digit.
	/// </summary>
	static PooledObject Pin()
	{
		PooledObject po = Overlay("BombNumberPin", 2f);
		Child(po, "Number").AddComponent<TextMesh>();
		return po;
	}
}
