// The MetroUI scene (the mobile and tablet menus): the slider and the tabs of panels it moves between, the header bar,
// the message box, the colour and equipment pickers, the soldier meshes, and the MetroData catalogue (scenes/Catalogue.cs).
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the mobile menus in code. The catalogue, atlas and resources come first, then the camera,
/// overlays, empty tabs and each tab's contents, and finally the slider is given its tabs, store
/// cards and squad managers. The builders share static fields set along the way, so panelRoots must
/// exist before Obj runs, the atlas before Sprite, and the prefabs and pickers before the tabs that
/// reference them.
/// </summary>
public static class Scene_MetroUI
{
	// the menus draw on the default layer, as the colour picker's swatches and the previews the game makes there sit on it
	const int uiLayer = 0;
	/// <summary>
	/// Each panel in a tab is placed one step further along x: the nth panel, counting from 0, sits
	/// at n × 957.
	/// </summary>
	const float panelStep = 957f;
	/// <summary>
	/// About half a panel step. Obj adds it to the x of a panel's direct children, moving them from
	/// the panel's middle onto its left-edge origin.
	/// </summary>
	const float mid = 478f;

	static UIAtlas atlas;
	static MetroData catalogue;
	static Transform slider;
	/// <summary>
	/// The tabs are kept in tabNames order; TabOf searches this list by name and the slider
	/// receives it as an array.
	/// </summary>
	static List<GameObject> tabs;
	static List<MetroIapCard> iapCards;
	static MetroWorkbenchDetailsPanel workbench;
	static MetroEquipmentpicker equipmentPicker;
	static MetroItemListCustom consumablePicker;
	static MetroItemListCustom patchPicker;
	static GameObject equipTab;
	/// <summary>
	/// Every panel made by Panel, plus the detail and mission panel prefabs. Obj adds mid to x only
	/// for objects whose parent is in this list.
	/// </summary>
	static List<Transform> panelRoots;
	/// <summary>
	/// Set by Prefabs before any tab is built; the list, detail and stat builders hand these on as
	/// prefabs.
	/// </summary>
	static GameObject itemCard, nextCard, prevCard, customCard, customNext, customPrev, detailPanel, missionPanel, statRow;

	public static void Setup()
	{
		// Created before anything calls Obj, since Obj reads this list; FillResources already
		// makes buttons through Obj.
		panelRoots = new List<Transform>();
		BuildCatalogue();
		// Atlas scans the scene for catalogue items, so it has to follow BuildCatalogue.
		// FillResources makes sprites that read atlas, so it comes after.
		atlas = Atlas();
		FillResources();
		tabs = new List<GameObject>();
		iapCards = new List<MetroIapCard>();

		GameObject root = Obj("UI Root", null, 0, 0);
		// Each unit is scaled by 2/768, so the 768-unit manual height spans two world units, which
		// is exactly the height an orthographic size of 1 shows.
		root.transform.localScale = new Vector3(2f / 768f, 2f / 768f, 2f / 768f);
		UIRoot uiRoot = root.AddComponent<UIRoot>();
		uiRoot.automatic = false;
		uiRoot.manualHeight = 768;

		GameObject camObj = new GameObject("UICamera");
		camObj.transform.position = new Vector3(0, 0, -10);
		Camera cam = camObj.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1f;
		cam.nearClipPlane = 0.1f;
		// From z -10, near 0.1 and far 20 take in world z from -9.9 to 10, which covers the
		// overlays pulled toward the camera.
		cam.farClipPlane = 20f;
		cam.depth = 1;
		cam.cullingMask = 1 << uiLayer;
		camObj.AddComponent<UICamera>().eventReceiverMask = 1 << uiLayer;

		// These run before any tab, because the tab builders read the prefab fields and the
		// soldier meshes.
		SoldierMeshes();
		Prefabs();

		// the panels' origins sit at the screen's left edge, as the item lists lay their cards out from there
		slider = Obj("Slider", root.transform, -mid, 0).transform;
		MetroUISlider metroSlider = slider.gameObject.AddComponent<MetroUISlider>();
		slider.gameObject.AddComponent<AudioSource>();

		// HeaderBar targets slider.gameObject, so it has to come after the slider. Equipmentpicker
		// sets equipmentPicker, which SoldierPanel and WorkbenchTab read later.
		HeaderBar(root.transform);
		MessageBox(root.transform);
		Colorpicker(root.transform);
		Equipmentpicker(root.transform);

		// the tabs, in the order the slider stacks them when going deeper
		string[] tabNames = {
			"MainTab", Catalogue.missionList + "MissionsTab", "SquadSelectTab", "SquadCreationTab1", "SquadCreationTab2", "SquadCreationTab3",
			"SquadCreationTab4", "SquadConfirmationTab", "SquadTab", "Soldier1Tab", "Soldier2Tab", "Soldier3Tab", "Soldier4Tab",
			"Guns1Tab", "GearUniforms1Tab", "GearVests1Tab", "GearHelmets1Tab", "Guns2Tab", "GearUniforms2Tab", "GearVests2Tab", "GearHelmets2Tab",
			"Guns3Tab", "GearUniforms3Tab", "GearVests3Tab", "GearHelmets3Tab", "Guns4Tab", "GearUniforms4Tab", "GearVests4Tab", "GearHelmets4Tab",
			"PickerTab", "MarketTab", "GunDetailsTab", "AttachmentDetailsTab", "ConsumableDetailsTab", "GearDetailsTab",
			"WorkbenchTab", "WorkbenchAttachmentsTab", "EquipTab"
		};
		foreach (string tabName in tabNames)
		{
			// Each tab starts as an empty object at the slider's origin. TabOf finds them later by
			// these exact names.
			tabs.Add(Obj(tabName, slider, 0, 0));
		}
		// The equip tab is set up first because EquipListTab, WorkbenchTab and
		// WorkbenchAttachmentsTab all pass equipTab as their detail tab. Its data string is empty.
		equipTab = DetailTab(TabOf("EquipTab"), string.Empty, detailPanel);
		equipTab.AddComponent<MetroEquipTab>();
		DetailTab(TabOf("GunDetailsTab"), "Guns", detailPanel);
		DetailTab(TabOf("AttachmentDetailsTab"), "Attachments", detailPanel);
		DetailTab(TabOf("ConsumableDetailsTab"), "Consumables", detailPanel);
		DetailTab(TabOf("GearDetailsTab"), "Gear", detailPanel);
		// The missions tab ("OfficeMissionsTab") is the only detail tab built on missionPanel; the
		// other four use detailPanel.
		DetailTab(TabOf(Catalogue.missionList + "MissionsTab"), Catalogue.missionList, missionPanel);
		// PickerTab has to run before SoldierTab, which reads consumablePicker and patchPicker,
		// and before MarketTab, which looks up SellbackList under the slider.
		PickerTab(TabOf("PickerTab"));
		MainTab(TabOf("MainTab"));
		SquadSelectTab(TabOf("SquadSelectTab"));
		MetroSquadCreationManager[] managers = new MetroSquadCreationManager[4];
		for (int i = 0; i < 4; i++)
		{
			// Squad creation tabs 1 to 4 fill managers[0] to managers[3], each for the soldier
			// with the same number.
			managers[i] = SquadCreationTab(TabOf("SquadCreationTab" + (i + 1)), i + 1);
		}
		MetroSquadConfirmationManager confirmation = SquadConfirmationTab(TabOf("SquadConfirmationTab"));
		SquadTab(TabOf("SquadTab"));
		for (int i = 1; i <= 4; i++)
		{
			SoldierTab(TabOf("Soldier" + i + "Tab"), i);
		}
		// Each soldier gets four list tabs (guns, uniforms, vests, helmets), so 16 in all.
		for (int i = 1; i <= 4; i++)
		{
			EquipListTab(TabOf("Guns" + i + "Tab"), "Guns", i);
			EquipListTab(TabOf("GearUniforms" + i + "Tab"), "GearUniforms", i);
			EquipListTab(TabOf("GearVests" + i + "Tab"), "GearVests", i);
			EquipListTab(TabOf("GearHelmets" + i + "Tab"), "GearHelmets", i);
		}
		// MarketTab needs the four detail tabs already named and set up. WorkbenchTab sets
		// workbench, which WorkbenchAttachmentsTab reads, so it has to come first.
		MarketTab(TabOf("MarketTab"));
		WorkbenchTab(TabOf("WorkbenchTab"));
		WorkbenchAttachmentsTab(TabOf("WorkbenchAttachmentsTab"));

		// Every atlas the slider asks for is this same single atlas.
		metroSlider.gunAtlas = atlas;
		metroSlider.consumablesAtlas = atlas;
		metroSlider.gearAtlas = atlas;
		metroSlider.gearAtlas2 = atlas;
		metroSlider.patchesAtlas = atlas;
		metroSlider.tabObjects = tabs.ToArray();
		metroSlider.iapCards = iapCards.ToArray();
		metroSlider.squadCreationManagers = managers;
		metroSlider.squadConfirmationManager = confirmation;

		// Tabs wake when the slider first shows them, as the lists in them need the slider's tabs; the detail tabs
		// wake with the scene, as the lists jump to the panels they make then (and MetroEquipTab.Instance is read
		// before the equip tab is first shown).
		foreach (GameObject tab in tabs)
		{
			// Only the six tabs passed to DetailTab carry MetroItemListTab: the equip tab, the
			// four detail tabs and the missions tab. Every other tab is deactivated.
			if (tab.GetComponent<MetroItemListTab>() == null)
			{
				tab.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns the first tab with that exact name, or null if none matches; Panel and DetailTab use
	/// the result without a null check.
	/// </summary>
	static GameObject TabOf(string name)
	{
		foreach (GameObject tab in tabs)
		{
			if (tab.name == name)
			{
				return tab;
			}
		}
		return null;
	}

	// The MetroData catalogue that the menu scenes hold, with the compound list of all gear the marketplace shows, and
	// the store's manager.
	static void BuildCatalogue()
	{
		// Catalogue.Build returns the catalogue already active, so the Gear list below is added to
		// a live object.
		MetroData data = Catalogue.Build();
		catalogue = data;
		// the gun database the scene held: it loads the saved guns (MetroSaveDataGuns.GunSave) as the scene wakes
		data.GetSave("GunDatabase");
		// A fifth list named "Gear" gathers the four gear lists, and "Gear" is the data string the
		// market's gear panel and the gear details tab use.
		GameObject gear = new GameObject("Gear");
		gear.transform.parent = data.transform;
		MetroListData gearList = gear.AddComponent<MetroListData>();
		gearList.compoundDataList = new List<MetroListData>();
		string[] parts = { "GearUniforms", "GearVests", "GearHelmets", "GearFacegear" };
		foreach (string part in parts)
		{
			// The parts are added in uniform, vest, helmet, facegear order, each looked up by its
			// category name in the catalogue.
			gearList.compoundDataList.Add(data.GetMetroListData(part));
		}
		gearList.associatedInventory = string.Empty;
		// IapCards later finds this manager with FindObjectOfType, so it has to exist before
		// MainTab runs.
		new GameObject("IapManager").AddComponent<IapManager>();
	}

	#region building blocks
	// x and y of a panel's content are from the panel's middle; its origin is at its left edge
	static GameObject Obj(string name, Transform parent, float x, float y)
	{
		// Only direct children of a panel are shifted. For example, x -350 under MainPanel becomes
		// local x 128 (-350 + 478), while a child of a button on that panel keeps the x it is
		// given.
		if (parent != null && panelRoots.Contains(parent))
		{
			x += mid;
		}
		GameObject go = new GameObject(name);
		go.layer = uiLayer;
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		// The object is placed at the adjusted x with z 0 and unit scale; callers that need depth
		// set z afterwards.
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = Vector3.one;
		return go;
	}

	static GameObject Button(string name, Transform parent, float x, float y)
	{
		GameObject go = Obj(name, parent, x, y);
		BoxCollider box = go.AddComponent<BoxCollider>();
		// A default hit area of 200 by 80; callers resize it where a button is smaller or larger.
		box.size = new Vector3(200, 80, 1);
		return go;
	}

	static GameObject Jump(string name, Transform parent, float x, float y, string panelName)
	{
		GameObject go = Button(name, parent, x, y);
		MetroJumpToEvent jump = go.AddComponent<MetroJumpToEvent>();
		jump.panelName = panelName;
		// The lock and link strings start empty rather than null.
		jump.iapLock = string.Empty;
		jump.iapLink = string.Empty;
		return go;
	}

	static GameObject Message(string name, Transform parent, float x, float y, GameObject target, string functionName)
	{
		GameObject go = Button(name, parent, x, y);
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = functionName;
		return go;
	}

	// a button that sends ButtonPressed(its name) to the target, as NGUI_GenericButton does
	static GameObject Generic(string name, Transform parent, float x, float y, GameObject target)
	{
		// The message is made with a null target and then pointed at the button's own object, so
		// ButtonPressed runs there first.
		GameObject go = Message(name, parent, x, y, null, "ButtonPressed");
		go.GetComponent<UIButtonMessage>().target = go;
		go.AddComponent<NGUI_GenericButton>().sendMessageTo = target;
		return go;
	}

	static UILabel Label(string name, Transform parent, float x, float y, string text)
	{
		UILabel label = Obj(name, parent, x, y).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static TextMesh Text(string name, Transform parent, float x, float y, string text)
	{
		TextMesh mesh = Obj(name, parent, x, y).AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static UISprite Sprite(string name, Transform parent, float x, float y, string spriteName)
	{
		UISprite sprite = Obj(name, parent, x, y).AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	static UITexture Texture(string name, Transform parent, float x, float y)
	{
		UITexture texture = Obj(name, parent, x, y).AddComponent<UITexture>();
		// Each texture gets a new material of its own on the "Unlit/Transparent Colored" shader.
		texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		return texture;
	}

	static MetroStatBlocks StatBlocks(string name, Transform parent, float x, float y)
	{
		MetroStatBlocks blocks = Obj(name, parent, x, y).AddComponent<MetroStatBlocks>();
		// One back block, one bar block and an icon 40 units to the left, all on the shared atlas.
		blocks.backBlocks = new UISprite[] { Sprite("Back", blocks.transform, 0, 0, "White") };
		blocks.blocks = new UISprite[] { Sprite("Bar", blocks.transform, 0, 0, "White") };
		blocks.icon = Sprite("Icon", blocks.transform, -40, 0, "Blank");
		return blocks;
	}

	static GameObject Panel(string name, GameObject tab, string breadcrumbs)
	{
		// The x is childCount × 957 counted before the panel is added: the first panel in a tab
		// sits at 0, the second at 957 and the third at 1914. The tab is not a panel root, so mid
		// is not added to this x.
		GameObject panel = Obj(name, tab.transform, tab.transform.childCount * panelStep, 0);
		panel.AddComponent<MetroPanelData>().breadcrumbs = breadcrumbs;
		// Registered only after Obj has placed the panel, so the panel's own x is not shifted
		// while every later child of it is.
		panelRoots.Add(panel.transform);
		return panel;
	}

	static GameObject Asset(string name)
	{
		GameObject asset = Engine.NewAsset(name);
		// Assets go on the UI layer like the rest, so instances made from them are drawn and
		// receive events.
		asset.layer = uiLayer;
		return asset;
	}
	#endregion

	#region atlas, resources, soldiers
	// One atlas for every icon: the sprites the game names, and the icons of the catalogue's items.
	static UIAtlas Atlas()
	{
		// The atlas holds only sprite names; no rects are set on any of them.
		UIAtlas a = new GameObject("MetroAtlas").AddComponent<UIAtlas>();
		string[] names = {
			"Blank", "BlankAttachment", "White", "Black", "IconStar", "UI_ICON_checkbox_checked", "UI_ICON_checkbox_unchecked",
			"USFlagSlim", "CanadianFlagSlim", "UKFlagSlim", "GermanFlagSlim", "RussianFlagSlim", "FrozenSynapseFlagSlim",
			"BC_Sprites_flag_usa", "BC_Sprites_flag_canada", "BC_Sprites_flag_uk",
			"CharityPatch1", "CharityPatch2", "BreacherPatch", "DirectActionPatch", "FireteamLeaderPatch", "IntelligencePatch",
			"MedicPatch", "WeaponsSergeantPatch", "AccuracyPatch", "CriticalPatch", "DamagePatch", "EvasionPatch", "HealthPatch", "SpeedPatch",
			"BC_Icon_firstShot", "BC_Icons_arrowNext", "BC_Icons_catch", "BC_Icons_doorWedge", "BC_Icons_drawFire", "BC_Icons_flashbang",
			"BC_Icons_ghost", "BC_Icons_grenade", "BC_Icons_hold", "BC_Icons_large_med", "BC_Icons_moralBoost", "BC_Icons_regeneration",
			"BC_Icons_sniper", "BC_Icons_sprint", "BC_Icons_stabilize", "BC_Icons_surprise", "BC_Icons_throw", "UI_ICON_cover_full",
			"UI_ICON_cover_half", "UI_ICON_marksman", "UI_ICON_suppressingFire", "UI_Icon_suppressingFire"
		};

		foreach (string n in names)
		{
			AddSprite(a, n);
		}
		// Only items already in the scene are seen, which is why this runs after BuildCatalogue.
		foreach (MetroListDataItem item in Object.FindObjectsOfType(typeof(MetroListDataItem)))
		{
			if (!string.IsNullOrEmpty(item.icon))
			{
				AddSprite(a, item.icon);
				// Each icon is also added with "_black" and "_flashy" removed, so an icon
				// "X_black" adds both "X_black" and "X".
				AddSprite(a, item.icon.Replace("_black", string.Empty).Replace("_flashy", string.Empty));
			}
		}
		return a;
	}

	static void AddSprite(UIAtlas a, string name)
	{
		// A name that is already present is skipped, so an icon that appears both with and without
		// a suffix is added only once.
		if (a.GetSprite(name) == null)
		{
			UIAtlas.Sprite sprite = new UIAtlas.Sprite();
			sprite.name = name;
			a.spriteList.Add(sprite);
		}
	}

	// The prefabs the catalogue's items load from Resources: guns with their stats, gear with its kind, colour options.
	static void FillResources()
	{
		foreach (MetroListDataItem item in Object.FindObjectsOfType(typeof(MetroListDataItem)))
		{
			MetroListDataWeapon weapon = item as MetroListDataWeapon;
			if (weapon != null)
			{
				// A weapon with no preview path gets "MetroUI/Equipment/Guns/MK_" plus its
				// object's name.
				if (string.IsNullOrEmpty(weapon.previewResourceString))
				{
					weapon.previewResourceString = "MetroUI/Equipment/Guns/MK_" + weapon.gameObject.name;
				}
				// The same stats are copied onto three prefabs: the preview, the plain
				// "Equipment/Guns" path and the "MK_" path.
				GunPrefab(weapon.previewResourceString, weapon);
				GunPrefab("Equipment/Guns/" + weapon.gameObject.name, weapon);
				GunPrefab("Equipment/Guns/MK_" + weapon.gameObject.name, weapon);
			}
			MetroListDataGear gear = item as MetroListDataGear;
			// Gear named "None" loads nothing.
			if (gear != null && gear.name != "None")
			{
				if (gear.gearType == MetroListDataGear.GearType.Helmet || gear.gearType == MetroListDataGear.GearType.Facegear)
				{
					// Helmets and facegear are only loaded here; nothing is copied onto them.
					Resources.Load("Equipment/Gear/" + gear.gameObject.name, typeof(Helmet));
				}
				else
				{
					((TorsoWear)Resources.Load("Equipment/Gear/" + gear.gameObject.name, typeof(TorsoWear))).health = (int)gear.health;
				}
			}
		}

		// The ColorOptions prefab gets its colour component only if it lacks one, so running Setup
		// again leaves the existing swatches alone.
		GameObject options = (GameObject)Resources.Load("ColorOptions", typeof(GameObject));
		if (options.GetComponent<MetroDetailPanelColors>() == null)
		{
			MetroDetailPanelColors colors = options.AddComponent<MetroDetailPanelColors>();
			colors.swatches = new MetroGearColorOption[3];
			for (int i = 0; i < 3; i++)
			{
				// Three swatches at x 300, 380 and 460, y -250. The prefab is not a panel root, so
				// these positions are used as given.
				GameObject swatch = Button("ColorOption" + i, options.transform, 300 + i * 80, -250);
				swatch.GetComponent<BoxCollider>().size = new Vector3(70, 70, 1);
				colors.swatches[i] = swatch.AddComponent<MetroGearColorOption>();
				colors.swatches[i].myDetailPanelColors = colors;
				// colorID runs from 0 to 2 in the same order as the swatches array.
				colors.swatches[i].colorID = i;
				colors.swatches[i].colorOptionSprite = Sprite("Color", swatch.transform, 0, 0, "White");
				colors.swatches[i].outline = Sprite("Outline", swatch.transform, 0, 0, "White").gameObject;
			}
		}
	}

	static void GunPrefab(string path, MetroListDataWeapon weapon)
	{
		// A null or empty path is skipped, which matters when a weapon has no preview path.
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		Gun gun = (Gun)Resources.Load(path, typeof(Gun));
		gun.accuracy = weapon.accuracy;
		gun.noise = weapon.noise;
		gun.power = weapon.damage;
		gun.timeBetweenShots = weapon.fireDelay;
		gun.range = weapon.range;
		gun.myType = weapon.myType;
		gun.blankMuzzle = string.Empty;
		gun.blankSights = string.Empty;
		gun.defaultSwatchIcon = string.Empty;
		// A renderer is added only when the gun has none, so one that already exists is kept.
		if (gun.renderer == null)
		{
			// the gun's body, which takes the colour the workbench gives it
			gun.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		}
	}

	// The soldiers shown in the menus: one prefab a faction, with the parts Character's gear loading reaches.
	static void SoldierMeshes()
	{
		MetroSoldierMeshes meshes = new GameObject("SoldierMeshes").AddComponent<MetroSoldierMeshes>();
		PlayerCharacter soldier = SoldierPrefab();
		// All eight faction fields point to the same prefab.
		meshes.prefabSeal = soldier;
		meshes.prefabRangers = soldier;
		meshes.prefabSf = soldier;
		meshes.prefabJtf2 = soldier;
		meshes.prefabSAS = soldier;
		meshes.prefabKSK = soldier;
		meshes.prefabSpetsnaz = soldier;
		meshes.prefabFrozenSynapse = soldier;
	}

	static PlayerCharacter SoldierPrefab()
	{
		GameObject root = Engine.NewAsset("MenuSoldier");
		GameObject model = new GameObject("Model");
		model.transform.parent = root.transform;
		model.AddComponent<Animator>();
		PlayerCharacter pc = root.AddComponent<PlayerCharacter>();
		pc.myInfo = new CharacterInfo(string.Empty, string.Empty);
		// Child, not Obj: these parts stay on the default layer at the root's origin and are not
		// shifted.
		pc.gunHandle = Child(root, "GunHandle");
		pc.headCenter = Child(root, "HeadCenter");
		pc.patchParent = Child(root, "PatchParent");
		pc.patchParent2 = Child(root, "PatchParent2");
		pc.armRenderer = Child(root, "Arms").gameObject.AddComponent<SkinnedMeshRenderer>();
		pc.armRenderer.materials = new Material[] { new Material(Shader.Find("Diffuse")) };
		pc.whiteGuyMaterialArms = new Material(Shader.Find("Diffuse"));
		pc.blackGuyMaterialArms = new Material(Shader.Find("Diffuse"));
		pc.ikLimb = root.AddComponent<IKLimb>();
		pc.ikLimb.target = Child(root, "LeftHandTarget");
		// Empty arrays rather than null for the accessory and body renderer lists.
		pc.headAccessories = new GameObject[0];
		pc.bodyRenderers = new Renderer[0];
		pc.defaultUniform = string.Empty;
		pc.defaultVest = string.Empty;
		pc.defaultHelmet = string.Empty;
		return pc;
	}

	/// <summary>
	/// Unlike Obj, this sets neither a layer nor a position; the new object sits at its parent's
	/// origin.
	/// </summary>
	static Transform Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.transform;
	}
	#endregion

	#region overlays
	static void HeaderBar(Transform root)
	{
		GameObject bar = Obj("HeaderBar", root, 0, 340);
		// Obj has already placed the bar at (0, 340); this line only adds z -100, bringing it in
		// front of the panels.
		bar.transform.localPosition = new Vector3(0, 340, -100);
		MetroHeaderBar header = bar.AddComponent<MetroHeaderBar>();
		header.silverLabel = Label("Silver", bar.transform, 300, 0, "0");
		header.starsLabel = Label("Stars", bar.transform, 420, 0, "0");
		header.breadcrumbsLabel = Label("Breadcrumbs", bar.transform, -100, 0, string.Empty);
		// Home and Back send TabHome and TabBack to the slider object.
		GameObject home = Message("HomeButton", bar.transform, -440, 0, slider.gameObject, "TabHome");
		GameObject back = Message("BackButton", bar.transform, -320, 0, slider.gameObject, "TabBack");
		home.GetComponent<BoxCollider>().size = new Vector3(100, 60, 1);
		back.GetComponent<BoxCollider>().size = new Vector3(100, 60, 1);
		home.AddComponent<UISprite>().atlas = atlas;
		back.AddComponent<UISprite>().atlas = atlas;
		header.navButtons = new GameObject[] { home, back };
	}

	static void MessageBox(Transform root)
	{
		GameObject box = Obj("MessageBox", root, 0, 0);
		// At z -500 the message box sits in front of the header bar and the panels.
		box.transform.localPosition = new Vector3(0, 0, -500);
		MetroMessageBox messageBox = box.AddComponent<MetroMessageBox>();
		Blocker(box.transform);
		Text("Header", box.transform, 0, 200, string.Empty);
		Text("Label", box.transform, 0, 100, string.Empty);
		GameObject ok = Button("OKButton", box.transform, -148, -200);
		// Only the OK button's event has OK set; Cancel keeps the default and shares the same
		// message box.
		ok.AddComponent<MetroMessageBoxEvent>().OK = true;
		ok.GetComponent<MetroMessageBoxEvent>().msgBox = messageBox;
		Text("OKLabel", ok.transform, 0, 0, "OK");
		GameObject cancel = Button("CancelButton", box.transform, 148, -200);
		cancel.AddComponent<MetroMessageBoxEvent>().msgBox = messageBox;
		Text("CancelLabel", cancel.transform, 0, 0, "Cancel");
		GameObject purchase = Obj("PurchaseStuff", box.transform, 0, -60);
		Label("SilverCost", purchase.transform, 200, 0, string.Empty);
		Label("Amount", purchase.transform, 0, 0, string.Empty);
		Label("QTYLabel", purchase.transform, 0, 40, "QTY");
		// The arrows send ButtonPressed("LeftArrow") or ButtonPressed("RightArrow") to the message
		// box object, with an 80 by 80 hit area.
		Generic("LeftArrow", purchase.transform, -120, 0, box).GetComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		Generic("RightArrow", purchase.transform, 120, 0, box).GetComponent<BoxCollider>().size = new Vector3(80, 80, 1);
	}

	// a full-screen collider behind an overlay's buttons, so that clicks don't reach the panels behind it
	static void Blocker(Transform parent)
	{
		GameObject blocker = Obj("InvisibleThis", parent, 0, 0);
		// At local z 10 the blocker sits behind its overlay's buttons, so they are hit first. At
		// 1024 by 768 it covers the whole 768-high design area.
		blocker.transform.localPosition = new Vector3(0, 0, 10);
		blocker.AddComponent<BoxCollider>().size = new Vector3(1024, 768, 1);
	}

	static void Colorpicker(Transform root)
	{
		GameObject picker = Obj("Colorpicker", root, 0, 0);
		// At z -600 the colour picker is the overlay nearest the camera, ahead of the equipment
		// picker at -550 and the message box at -500.
		picker.transform.localPosition = new Vector3(0, 0, -600);
		MetroColorpicker colorpicker = picker.AddComponent<MetroColorpicker>();
		colorpicker.atlas = atlas;
		for (int i = 0; i < colorpicker.defaultColors.Length; i++)
		{
			// Each slot of defaultColors takes the item colour with the same index.
			colorpicker.defaultColors[i] = MetroListDataItem.colors[i];
		}
		Blocker(picker.transform);
		GameObject sliderBox = Obj("SliderBox", picker.transform, 0, 0);
		Sprite("Background", sliderBox.transform, 0, 0, "White").transform.localScale = new Vector3(512, 250, 1);
		ScrollBar("SliderHue", "HueBar", sliderBox.transform);
		ScrollBar("SliderSaturation", "SaturationBar", sliderBox.transform);
		ScrollBar("SliderBrightness", "BrightnessBar", sliderBox.transform);
		// The star is the handle that is dragged; its begin-drag component points back at this
		// picker.
		GameObject star = Obj("PreviewStar", sliderBox.transform, 0, 0);
		star.AddComponent<UISprite>().atlas = atlas;
		star.GetComponent<UISprite>().spriteName = "IconStar";
		star.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		star.AddComponent<MetroColorpickerBeginDrag>().pickerPanel = colorpicker;
		Label("lblHue", sliderBox.transform, 0, 0, "HUE");
		Label("lblSaturation", sliderBox.transform, 0, 0, "SATURATION");
		Label("lblBrightness", sliderBox.transform, 0, 0, "BRIGHTNESS");
		GameObject swatchBox = Obj("SwatchBox", picker.transform, 0, 0);
		Sprite("Background", swatchBox.transform, 0, 0, "White").transform.localScale = new Vector3(512, 250, 1);
		Sprite("FarBackground", swatchBox.transform, 0, 0, "Black").transform.localScale = new Vector3(400, 200, 1);
		Sprite("FarBackgroundBorder", swatchBox.transform, 0, 0, "White");
		Label("lblDrag", swatchBox.transform, 0, 0, "DRAG THE STAR TO A SWATCH");
		Obj("SwatchStart", swatchBox.transform, 0, 0);
		Button("ConfirmButton", swatchBox.transform, 0, 0).AddComponent<MetroColorpickerConfirmEvent>();
	}

	static void ScrollBar(string name, string barName, Transform parent)
	{
		GameObject bar = Obj(name, parent, 0, 0);
		UIScrollBar scrollBar = bar.AddComponent<UIScrollBar>();
		scrollBar.background = Sprite(barName, bar.transform, 0, 0, "White");
		// The background is moved to x 180 and scaled to 360, so it spans 0 to 360 from the bar's
		// origin; its collider is added after scaling.
		scrollBar.background.transform.localPosition = new Vector3(180, 0, 0);
		scrollBar.background.transform.localScale = new Vector3(360, 30, 1);
		scrollBar.background.gameObject.AddComponent<BoxCollider>();
		scrollBar.foreground = Sprite("Foreground", bar.transform, 0, 0, "White");
		// A bar size of 0 leaves the thumb with no length.
		scrollBar.barSize = 0f;
	}

	static void Equipmentpicker(Transform root)
	{
		GameObject picker = Obj("Equipmentpicker", root, 0, 0);
		// At z -550 the equipment picker sits between the message box and the colour picker.
		picker.transform.localPosition = new Vector3(0, 0, -550);
		equipmentPicker = picker.AddComponent<MetroEquipmentpicker>();
		Blocker(picker.transform);
		PickEquipment("PickUniform", picker.transform, -240, EquipmentPiece.EquipmentType.Uniform);
		PickEquipment("PickVest", picker.transform, 0, EquipmentPiece.EquipmentType.BodyArmor);
		PickEquipment("PickHelmet", picker.transform, 240, EquipmentPiece.EquipmentType.Helmet);
		// All five pickers are made at y 0; the gun and grip pickers are then moved down to y -120
		// to form a second row.
		PickEquipment("PickGun", picker.transform, -240, EquipmentPiece.EquipmentType.Gun).transform.localPosition = new Vector3(-240, -120, 0);
		PickEquipment("PickGrip", picker.transform, 0, EquipmentPiece.EquipmentType.Grip).transform.localPosition = new Vector3(0, -120, 0);
	}

	static GameObject PickEquipment(string name, Transform parent, float x, EquipmentPiece.EquipmentType type)
	{
		GameObject go = Button(name, parent, x, 0);
		MetroPickEquipmentEvent pick = go.AddComponent<MetroPickEquipmentEvent>();
		pick.aType = type;
		pick.picker = equipmentPicker;
		return go;
	}
	#endregion

	#region prefabs
	static void Prefabs()
	{
		itemCard = Asset("ItemCard");
		// An item card carries both a jump and an equip event on one 221 by 160 hit area.
		itemCard.AddComponent<BoxCollider>().size = new Vector3(221, 160, 1);
		itemCard.AddComponent<MetroJumpToEvent>().iapLock = string.Empty;
		itemCard.GetComponent<MetroJumpToEvent>().iapLink = string.Empty;
		itemCard.AddComponent<MetroEquipEvent>();
		MetroItemCard card = itemCard.AddComponent<MetroItemCard>();
		card.name = string.Empty;
		card.icon = "Blank";
		card.nameColor = Color.white;
		Text("Name", itemCard.transform, 0, 60, string.Empty);
		Label("Count", itemCard.transform, 0, -60, string.Empty);
		Sprite("Icon", itemCard.transform, 0, 0, "Blank");
		Sprite("Wrench", itemCard.transform, 80, -60, "Blank");

		nextCard = Asset("NextCard");
		nextCard.AddComponent<BoxCollider>().size = new Vector3(221, 160, 1);
		nextCard.AddComponent<MetroListJump>();
		prevCard = Asset("PrevCard");
		prevCard.AddComponent<BoxCollider>().size = new Vector3(221, 160, 1);
		// Next and previous cards share MetroListJump; only the previous card is marked up.
		prevCard.AddComponent<MetroListJump>().up = true;

		// Pick cards are 150 tall, 10 less than item cards, and add a description, a cost, a
		// darkening overlay and unavailable text.
		customCard = Asset("PickCard");
		customCard.AddComponent<BoxCollider>().size = new Vector3(221, 150, 1);
		MetroItemListCustomCard custom = customCard.AddComponent<MetroItemListCustomCard>();
		custom.textColor = Color.white;
		Text("Name", customCard.transform, 0, 55, string.Empty);
		Label("Count", customCard.transform, 80, 55, string.Empty);
		Text("Description", customCard.transform, 0, -30, string.Empty);
		Text("SilverCost", customCard.transform, 0, -55, string.Empty);
		Sprite("SilverIcon", customCard.transform, -80, -55, "Blank");
		Sprite("Icon", customCard.transform, 0, 10, "Blank");
		Sprite("Wrench", customCard.transform, 80, -55, "Blank");
		custom.darkness = Sprite("Darkness", customCard.transform, 0, 0, "Black").gameObject;
		custom.unavailableText = Text("Unavailable", customCard.transform, 0, 0, string.Empty);

		customNext = Asset("PickNextCard");
		customNext.AddComponent<BoxCollider>().size = new Vector3(221, 150, 1);
		customNext.AddComponent<MetroItemListCustomJump>();
		customPrev = Asset("PickPrevCard");
		customPrev.AddComponent<BoxCollider>().size = new Vector3(221, 150, 1);
		customPrev.AddComponent<MetroItemListCustomJump>().up = true;

		statRow = Asset("StatRow");
		Text("Name", statRow.transform, 0, 20, string.Empty);
		Text("Description", statRow.transform, 0, -20, string.Empty);
		StatBlocks("StatBlocks", statRow.transform, 100, 0);

		DetailPanelPrefab();
		MissionPanelPrefab();
	}

	// The detail panel of an item: its button sits three levels under the panel, where MetroEquipTabEvent looks.
	static void DetailPanelPrefab()
	{
		detailPanel = Asset("DetailPanel");
		// The prefab is registered as a panel root before its children are made, so they shift by
		// mid like a tab panel's children do; Title at -250 lands at 228.
		panelRoots.Add(detailPanel.transform);
		detailPanel.AddComponent<MetroDetailPanel>();
		detailPanel.AddComponent<MetroPanelData>().breadcrumbs = "DETAILS";
		Text("Title", detailPanel.transform, -250, 280, string.Empty);
		Text("Description", detailPanel.transform, -250, 200, string.Empty);
		Text("Attachments", detailPanel.transform, -250, 150, string.Empty);
		Sprite("Icon", detailPanel.transform, -250, 50, "Blank");
		Obj("Preview", detailPanel.transform, 0, 0);
		for (int i = 0; i < 5; i++)
		{
			// Five stat rows at y 250, 180, 110, 40 and -30.
			GameObject row = Obj("Stat" + i, detailPanel.transform, 150, 250 - i * 70);
			Text("Name", row.transform, 0, 15, string.Empty);
			Text("Description", row.transform, 0, -15, string.Empty);
			StatBlocks("StatBlocks", row.transform, 150, 0);
		}
		Label("Owned", detailPanel.transform, -250, -100, string.Empty);
		for (int i = 0; i < 4; i++)
		{
			// Four swatches at x -350 to -80 in steps of 90, which the mid shift moves to 128 to
			// 398.
			GameObject swatch = Button("Swatch" + i, detailPanel.transform, -350 + i * 90, -180);
			swatch.GetComponent<BoxCollider>().size = new Vector3(80, 80, 1);
			Sprite("Background", swatch.transform, 0, 0, "White");
			Sprite("Outline", swatch.transform, 0, 0, "White");
			Label("ColorCount", swatch.transform, 0, 0, string.Empty);
			MetroColorSwatch colorSwatch = swatch.AddComponent<MetroColorSwatch>();
			colorSwatch.ownedColor = Color.green;
			colorSwatch.outlinedColor = new Color(0.95f, 0.44f, 0.13f);
		}
		// Each swatch's otherSwatches receives the other three and never itself.
		List<MetroColorSwatch> swatches = MetroHelper.GetComponents<MetroColorSwatch>(detailPanel.transform);
		foreach (MetroColorSwatch swatch in swatches)
		{
			foreach (MetroColorSwatch other in swatches)
			{
				if (other != swatch)
				{
					swatch.otherSwatches.Add(other);
				}
			}
		}
		GameObject lockPanel = Obj("StarLockPanel", detailPanel.transform, 250, -280);
		Label("NumStarsText", lockPanel.transform, 0, 0, string.Empty);
		Text("LockedLabel", lockPanel.transform, 0, 40, "LOCKED");
		GameObject starLock = Obj("StarLock", detailPanel.transform, 0, 0);
		starLock.AddComponent<MetroStarLock>().lockPanel = lockPanel;
		// The button sits under StarLock/Buttons, and neither of those is a panel root, so it is
		// not shifted again. StarLock sits at 478, and the button's 250 puts it at 728 in the
		// panel, the same place the lock panel ends up (250 + 478).
		GameObject buttons = Obj("Buttons", starLock.transform, 0, 0);
		GameObject buy = Button("PurchasableButton", buttons.transform, 250, -280);
		buy.AddComponent<MetroPurchaseItemEvent>();
		Text("ButtonLabel", buy.transform, 0, 0, string.Empty);
		Label("SilverCost", buttons.transform, 250, -220, string.Empty);
	}

	static void MissionPanelPrefab()
	{
		missionPanel = Asset("MissionPanel");
		// Registered before its children for the same mid shift as the detail panel.
		panelRoots.Add(missionPanel.transform);
		missionPanel.AddComponent<MetroMissionPanel>();
		missionPanel.AddComponent<MetroPanelData>().breadcrumbs = "CAMPAIGN > MISSION";
		Text("Title", missionPanel.transform, -250, 280, string.Empty);
		Text("Location", missionPanel.transform, -250, 240, string.Empty);
		Texture("MapImage", missionPanel.transform, -250, 50);
		// the mission's brief (its description) over the panel: its button fades it up, a click on it fades it down
		GameObject briefObj = Obj("Brief", missionPanel.transform, 0, 0);
		// The brief is pulled to z -10, in front of the panel's other widgets.
		briefObj.transform.localPosition += new Vector3(0, 0, -10);
		MetroShowMissionBrief brief = briefObj.AddComponent<MetroShowMissionBrief>();
		BoxCollider briefBox = briefObj.AddComponent<BoxCollider>();
		briefBox.size = new Vector3(957, 600, 1);
		// The full-panel collider starts disabled and is handed to the brief component.
		briefBox.enabled = false;
		brief.briefCollider = briefBox;
		briefObj.AddComponent<MetroShowMissionBriefButton>().brief = brief;
		UISprite backdrop = Sprite("BriefBackground", briefObj.transform, 0, 0, "Black");
		// The backdrop starts clear; fading up goes from clear to black and fading down from black
		// to clear, each in 0.5 s.
		backdrop.color = Color.clear;
		brief.fadeUp = new TweenColor[] { Fade(backdrop, Color.clear, Color.black) };
		brief.fadeDown = new TweenColor[] { Fade(backdrop, Color.black, Color.clear) };
		Text("Description", briefObj.transform, -250, 200, string.Empty);
		brief.briefButton = Button("BriefButton", missionPanel.transform, 300, 150);
		brief.briefButton.AddComponent<MetroShowMissionBriefButton>().brief = brief;
		MetroSelectToggle[] cards = new MetroSelectToggle[5];
		for (int i = 0; i < 5; i++)
		{
			// Five difficulty cards at x -400, -210, -20, 170 and 360 (before the mid shift), 190
			// apart at y -150.
			GameObject card = Button("Difficulty" + (i + 1), missionPanel.transform, -400 + i * 190, -150);
			card.GetComponent<BoxCollider>().size = new Vector3(170, 100, 1);
			cards[i] = card.AddComponent<MetroSelectToggle>();
			cards[i].colorChange = Sprite("Background", card.transform, 0, 0, "White");
			// Only the first card starts selected, and the cards' difficulty values run from 1 to
			// 5.
			cards[i].selected = i == 0;
			MetroDifficultyCard difficulty = card.AddComponent<MetroDifficultyCard>();
			difficulty.difficulty = i + 1;
			difficulty.stars = new UISprite[4];
			for (int s = 0; s < 4; s++)
			{
				difficulty.stars[s] = Sprite("Star" + s, card.transform, -45 + s * 30, -30, "IconStar");
			}
			// the lock lies over a card the player lacks the stars for, and takes its clicks
			GameObject diffLock = Obj("DiffLock", card.transform, 0, 0);
			// At z -5 the lock sits in front of its card, and its collider has the same size as
			// the card's.
			diffLock.transform.localPosition = new Vector3(0, 0, -5);
			diffLock.AddComponent<BoxCollider>().size = new Vector3(170, 100, 1);
			Label("NumStarsText", diffLock.transform, 0, 0, string.Empty);
		}
		for (int i = 0; i < 5; i++)
		{
			List<MetroSelectToggle> group = new List<MetroSelectToggle>(cards);
			group.RemoveAt(i);
			// Each card's group is the other four cards, so the five form one group in which no
			// card lists itself.
			cards[i].toggleGroup = group.ToArray();
		}
		GameObject uav = Button("UAVToggle", missionPanel.transform, 300, 50);
		MetroSelectToggle uavToggle = uav.AddComponent<MetroSelectToggle>();
		uavToggle.isUAV = true;
		// The UAV toggle has an empty group, so it toggles on its own.
		uavToggle.toggleGroup = new MetroSelectToggle[0];
		uavToggle.colorChange = Sprite("Background", uav.transform, 0, 0, "White");
		GameObject start = Button("StartMissionButton", missionPanel.transform, 300, -280);
		MetroSceneEvent sceneEvent = start.AddComponent<MetroSceneEvent>();
		// The start button is given both the UAV toggle and all five difficulty cards.
		sceneEvent.useUAV = uavToggle;
		sceneEvent.difficulty = cards;
		sceneEvent.lblBestTime = Text("BestTime", missionPanel.transform, 300, -220, string.Empty);
		sceneEvent.bestTimeColor = Color.white;
	}

	static TweenColor Fade(UIWidget widget, Color from, Color to)
	{
		TweenColor tween = widget.gameObject.AddComponent<TweenColor>();
		tween.from = from;
		tween.to = to;
		tween.duration = 0.5f;
		// The tween starts disabled, so nothing fades until it is enabled.
		tween.enabled = false;
		return tween;
	}
	#endregion

	#region tabs
	static void MainTab(GameObject tab)
	{
		// Each tab's first panel sits at x 0; in this tab the campaign panel follows at 957, the
		// store at 1914, settings at 2871 and credits at 3828.
		GameObject main = Panel("MainPanel", tab, "HOME");
		Jump("CampaignButton", main.transform, -350, 200, "CampaignPanel");
		Jump("SquadButton", main.transform, -120, 200, "SquadPanel");
		Jump("MarketButton", main.transform, 110, 200, "MarketPanel");
		Jump("WorkbenchButton", main.transform, 340, 200, "WorkbenchPanel");
		Jump("SquadSelectButton", main.transform, -350, 80, "SquadSelectPanel");
		Jump("StoreButton", main.transform, -120, 80, "IapScreen1");
		Jump("SettingsButton", main.transform, 110, 80, "SettingsPanel");
		// Training and video are plain buttons with their own components, not jumps.
		Button("TrainingButton", main.transform, 340, 80).AddComponent<MetroTrainingButton>();
		Jump("CreditsButton", main.transform, -350, -220, "CreditsPanel");
		Button("VideoButton", main.transform, -120, -220).AddComponent<MetroPlayVideoEvent>().videoId = "PlanningPaths";
		Sprite("Background", main.transform, 0, -100, "Blank");
		Label("SquadName", main.transform, 0, -100, string.Empty).gameObject.AddComponent<MetroSquadLabel>();

		GameObject campaign = Panel("CampaignPanel", tab, "CAMPAIGN");
		MetroSelectToggle[] modes = new MetroSelectToggle[3];
		string[] modeKeys = { "terroristHunt", "bombDefusal", "extraction" };
		for (int i = 0; i < 3; i++)
		{
			GameObject mode = Button(modeKeys[i] + "Mode", campaign.transform, -350 + i * 230, 250);
			modes[i] = mode.AddComponent<MetroSelectToggle>();
			modes[i].colorChange = Sprite("Background", mode.transform, 0, 0, "White");
			modes[i].localizedString = modeKeys[i];
		}
		// Each mode toggle is flagged to be selected for its own game mode.
		modes[0].selectedIfTerroristHunt = true;
		modes[1].selectedIfBombDefusal = true;
		modes[2].selectedIfExtraction = true;
		// The three mode toggles form one group, each listing only the other two.
		for (int i = 0; i < 3; i++)
		{
			List<MetroSelectToggle> group = new List<MetroSelectToggle>(modes);
			group.RemoveAt(i);
			modes[i].toggleGroup = group.ToArray();
		}
		// The single map dot is for the "Office" missions, at the panel's centre after the mid
		// shift.
		MapDot(campaign.transform, Catalogue.missionList, 0, 0);

		GameObject store = Panel("IapScreen1", tab, "STORE");
		IapCards(store.transform);
		Button("RestorePurchasesButton", store.transform, 0, -250).AddComponent<MetroRestorePurchasesButton>();

		GameObject settings = Panel("SettingsPanel", tab, "SETTINGS");
		GameObject permadeath = Button("PermadeathToggle", settings.transform, -200, 150);
		MetroSettingsToggle toggle = permadeath.AddComponent<MetroSettingsToggle>();
		toggle.playerPref = "Permadeath";
		// The tick sprite starts unchecked; the toggle is tied to the "Permadeath" player pref.
		toggle.tickyGfx = Sprite("Tick", permadeath.transform, 0, 0, "UI_ICON_checkbox_unchecked");
		SettingsSlider("MusicSlider", settings.transform, 0, true);
		SettingsSlider("SFXSlider", settings.transform, -120, false);

		GameObject credits = Panel("CreditsPanel", tab, "CREDITS");
		Text("Credits", credits.transform, 0, 0, Scene_PCMenu.creditsText).gameObject.AddComponent<MetroCreditsScroll>();
	}

	// A dot on the campaign map: its boxes, one a game mode, lead to the panels of that place's missions.
	static void MapDot(Transform parent, string category, float x, float y)
	{
		GameObject dotObj = Button(category + "Dot", parent, x, y);
		dotObj.GetComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		dotObj.AddComponent<UISprite>().atlas = atlas;
		MetroMapDot dot = dotObj.AddComponent<MetroMapDot>();
		dot.iapGlowLock = string.Empty;
		dot.extendedLength = 100;
		dot.orangeLine = Sprite("OrangeLine", dotObj.transform, 0, 0, "White");
		dot.pulsor = Sprite("Pulsor", dotObj.transform, 0, 0, "White");
		GameObject[] boxes = new GameObject[3];
		string[] modeNames = { "TerroristHunt", "BombDefusal", "Extraction" };
		for (int i = 0; i < 3; i++)
		{
			// All three mode boxes sit at the same spot, (150, -120) under the dot.
			boxes[i] = Obj(category + modeNames[i] + "Box", dotObj.transform, 150, -120);
		}
		dot.missionBox = boxes[0];
		dot.bombMissionBox = boxes[1];
		dot.extractionMissionBox = boxes[2];

		MetroListData missions = catalogue.GetMetroListData(category);
		// CheckData runs before data is read.
		missions.CheckData();
		int panelIndex = 0;
		for (int i = 0; i < missions.data.Count; i++)
		{
			MetroListDataMission mission = missions.data[i] as MetroListDataMission;
			if (mission == null || mission.hiddenFromMarketplace)
			{
				continue;
			}
			// The mission type's int value picks the box, so the boxes array has to stay in
			// TerroristHunt, BombDefusal, Extraction order.
			GameObject box = boxes[(int)mission.missionType];
			// Each box stacks its buttons 90 apart, the first at y 0. panelIndex counts only the
			// missions shown, so with three shown missions the buttons jump to
			// "OfficeMissionsTabPanel0", "1" and "2".
			Jump(mission.gameObject.name + "Button", box.transform, 0, -box.transform.childCount * 90, category + "MissionsTabPanel" + panelIndex);
			panelIndex++;
		}
	}

	// one card a product the store sells, named after its IAP id (as the items' associatedIAPCard name them)
	static void IapCards(Transform parent)
	{
		string[] ids = ((IapManager)Object.FindObjectOfType(typeof(IapManager))).productIds;
		for (int i = 0; i < ids.Length; i++)
		{
			// Four cards to a row, 230 apart, with rows 150 apart; card 5 (i = 5) lands at x -120,
			// y 50.
			GameObject cardObj = Button(ids[i], parent, -350 + (i % 4) * 230, 200 - (i / 4) * 150);
			MetroIapCard card = cardObj.AddComponent<MetroIapCard>();
			card.iapId = ids[i];
			card.priceLabel = Label("Price", cardObj.transform, 0, -50, string.Empty);
			iapCards.Add(card);
		}
	}

	static void SettingsSlider(string name, Transform parent, float y, bool music)
	{
		GameObject go = Obj(name, parent, 0, y);
		// The collider is 400 wide and centred at x 200, so it spans 0 to 400, the same extent as
		// the left-pivoted foreground scaled to 400.
		go.AddComponent<BoxCollider>().size = new Vector3(400, 60, 1);
		go.GetComponent<BoxCollider>().center = new Vector3(200, 0, 0);
		UISlider uiSlider = go.AddComponent<UISlider>();
		UISprite bar = Sprite("Foreground", go.transform, 0, 0, "White");
		bar.pivot = UIWidget.Pivot.Left;
		uiSlider.foreground = bar.transform;
		uiSlider.foreground.localScale = new Vector3(400, 20, 1);
		go.AddComponent<MetroSliderSave>().music = music;
	}

	static void SquadSelectTab(GameObject tab)
	{
		GameObject panel = Panel("SquadSelectPanel", tab, "SELECT SQUAD");
		MetroSquadSelect select = panel.AddComponent<MetroSquadSelect>();
		List<SquadSelectGuy> guys = new List<SquadSelectGuy>();
		// One picture button is made per squad entry, in the order the category returns them, each
		// 110 units further right.
		foreach (MetroListDataItem item in catalogue.GetCategory("Squads"))
		{
			MetroListDataSquad squad = item as MetroListDataSquad;
			if (squad == null)
			{
				continue;
			}
			GameObject guyObj = Button("SquadGuy" + squad.squadIndex, panel.transform, -400 + guys.Count * 110, 280);
			// SquadSelectGuy scales itself to some 370 units: its collider is sized for that
			guyObj.GetComponent<BoxCollider>().size = new Vector3(0.27f, 0.27f, 1);
			SquadSelectGuy guy = guyObj.AddComponent<SquadSelectGuy>();
			guy.squadSelect = select;
			guy.mySquadID = squad.squadIndex;
			guy.myTexture = Texture("Picture", guyObj.transform, 0, 0);
			guys.Add(guy);
		}
		select.squadSelectGuys = guys.ToArray();
		select.squadName = Text("SquadName", panel.transform, -250, 150, string.Empty);
		select.squadDesc = Text("SquadDesc", panel.transform, -250, 100, string.Empty);
		select.activeText = Text("ActiveText", panel.transform, 250, -200, string.Empty);
		select.flagSprite = Sprite("Flag", panel.transform, -400, 150, "USFlagSlim");
		string[] stats = { "Accuracy", "Reaction", "Health", "Speed", "Evasion", "Special" };
		MetroStatBlocks[] blocks = new MetroStatBlocks[6];
		TextMesh[] values = new TextMesh[6];
		for (int i = 0; i < 6; i++)
		{
			// The six stat rows run from y 40 down to -185 in steps of 45, with name, blocks and
			// value at x -300, -150 and 50.
			Text(stats[i] + "Name", panel.transform, -300, 40 - i * 45, stats[i].ToUpper());
			blocks[i] = StatBlocks(stats[i] + "Blocks", panel.transform, -150, 40 - i * 45);
			values[i] = Text(stats[i] + "Value", panel.transform, 50, 40 - i * 45, string.Empty);
		}
		select.accuracyBlocks = blocks[0];
		select.reactionBlocks = blocks[1];
		select.healthBlocks = blocks[2];
		select.speedBlocks = blocks[3];
		select.evasionBlocks = blocks[4];
		select.specialBlocks = blocks[5];
		select.accuracyValText = values[0];
		select.reactionValText = values[1];
		select.healthValText = values[2];
		select.speedValText = values[3];
		select.evasionValText = values[4];
		select.specialValText = values[5];
		// The purchase and activate buttons share one spot.
		select.purchaseButton = Button("PurchaseSquadButton", panel.transform, 250, -280);
		select.purchaseEvent = select.purchaseButton.AddComponent<MetroPurchaseItemEvent>();
		select.purchaseEvent.squadSelect = select;
		select.activateButton = Button("ActivateSquadButton", panel.transform, 250, -280);
		select.activateButton.AddComponent<SquadActivateButton>().squadSelect = select;
		select.silverIcon = Sprite("SilverIcon", panel.transform, 150, -220, "Blank").gameObject;
		select.silverText = Label("SquadCost", panel.transform, 250, -220, string.Empty);
	}

	static MetroSquadCreationManager SquadCreationTab(GameObject tab, int soldier)
	{
		GameObject panel = Panel("PortraitPanel" + soldier, tab, "NEW SQUAD > SOLDIER " + soldier);
		MetroSquadCreationManager manager = panel.AddComponent<MetroSquadCreationManager>();

		GameObject main = Obj("ClassMain", panel.transform, 0, 0);
		manager.classMain = main;
		manager.selectSoldierText = Text("SelectSoldierText", main.transform, -250, 300, "SELECT SOLDIER");
		manager.setClassText = Text("SetClassText", main.transform, 250, 300, "SET CLASS");
		manager.firstNameText = Text("FirstName", main.transform, -350, 220, string.Empty);
		manager.lastNameText = Text("LastName", main.transform, -120, 220, string.Empty);
		manager.fullNameText = Text("FullName", main.transform, 250, 220, string.Empty);
		manager.classDisplayText = Text("ClassDisplay", main.transform, 250, 170, string.Empty);
		CreationButton("FirstNameButton", main.transform, -350, 160, manager, "startFirstNameKeyboard");
		CreationButton("LastNameButton", main.transform, -120, 160, manager, "startLastNameKeyboard");
		manager.portraits = new MetroSquadCreationPortrait[16];
		for (int i = 0; i < 16; i++)
		{
			// Sixteen portraits in two rows of eight, 70 apart; portrait 9 lands at x -370, y -10.
			GameObject portraitObj = Button("Portrait" + i, main.transform, -440 + (i % 8) * 70, 60 - (i / 8) * 70);
			portraitObj.GetComponent<BoxCollider>().size = new Vector3(64, 64, 1);
			MetroSquadCreationPortrait portrait = portraitObj.AddComponent<MetroSquadCreationPortrait>();
			portrait.portraitIndex = i;
			portrait.squadCreationManager = manager;
			portrait.background = Sprite("Background", portraitObj.transform, 0, 0, "White");
			manager.portraits[i] = portrait;
		}
		for (int i = 0; i < 6; i++)
		{
			// Six class choices in two rows of three, 210 apart across and 90 apart down.
			GameObject classObj = Button("Class" + i, main.transform, -400 + (i % 3) * 210, -120 - (i / 3) * 90);
			MetroSpecializationChoicePanel choice = classObj.AddComponent<MetroSpecializationChoicePanel>();
			choice.choiceIndex = i;
			choice.squadCreationManager = manager;
			Text("Label", classObj.transform, 0, 0, CharacterInfo.SpecNameFromInt(i));
		}
		CreationButton("NextSoldierButton", main.transform, 350, -280, manager, "nextGuy");

		GameObject detail = Obj("ClassDetail", panel.transform, 0, 0);
		manager.classDetail = detail;
		manager.classDetailName = Text("ClassDetailName", detail.transform, -250, 250, string.Empty);
		manager.perk1Name = Text("Perk1Name", detail.transform, -250, 150, string.Empty);
		manager.perk1Desc = Text("Perk1Desc", detail.transform, -250, 110, string.Empty);
		manager.perk2Name = Text("Perk2Name", detail.transform, -250, 50, string.Empty);
		manager.perk2Desc = Text("Perk2Desc", detail.transform, -250, 10, string.Empty);
		manager.attributeName = Text("AttributeName", detail.transform, -250, -50, string.Empty);
		manager.attributeDesc = Text("AttributeDesc", detail.transform, -250, -90, string.Empty);
		manager.perk1Sprite = Sprite("Perk1Icon", detail.transform, -420, 130, "Blank");
		manager.perk2Sprite = Sprite("Perk2Icon", detail.transform, -420, 30, "Blank");
		CreationButton("PrevClassButton", detail.transform, -350, -250, manager, "prevClass");
		CreationButton("NextClassButton", detail.transform, -120, -250, manager, "nextClass");
		CreationButton("SetClassButton", detail.transform, 350, -250, manager, "showClassMain");
		// The class detail view starts hidden; its SetClass button calls showClassMain.
		detail.SetActive(false);

		MetroSoldierPreview preview = Obj("CreationSoldier", panel.transform, 250, 0).AddComponent<MetroSoldierPreview>();
		preview.creationMode = true;
		preview.squaddieIndex = soldier;
		manager.previewMeshes = new MetroSoldierPreview[] { preview };
		return manager;
	}

	static void CreationButton(string name, Transform parent, float x, float y, MetroSquadCreationManager manager, string method)
	{
		// The manager method to run is passed by name as a string.
		MetroSquadCreationButton button = Button(name, parent, x, y).AddComponent<MetroSquadCreationButton>();
		button.squadCreationManager = manager;
		button.methodToCall = method;
	}

	static MetroSquadConfirmationManager SquadConfirmationTab(GameObject tab)
	{
		GameObject panel = Panel("ConfirmationPanel", tab, "NEW SQUAD > CONFIRM");
		MetroSquadConfirmationManager manager = panel.AddComponent<MetroSquadConfirmationManager>();
		manager.soldierPortraits = new UITexture[4];
		manager.soldierNames = new UILabel[4];
		manager.soldierClasses = new TextMesh[4];
		for (int i = 0; i < 4; i++)
		{
			// Four soldiers across, 230 apart, starting at x -350.
			manager.soldierPortraits[i] = Texture("Portrait" + (i + 1), panel.transform, -350 + i * 230, 150);
			manager.soldierNames[i] = Label("Name" + (i + 1), panel.transform, -350 + i * 230, 50, string.Empty);
			manager.soldierClasses[i] = Text("Class" + (i + 1), panel.transform, -350 + i * 230, 0, string.Empty);
		}
		manager.squadNameText = Label("SquadName", panel.transform, 0, -100, string.Empty);
		Button("SquadNameButton", panel.transform, 0, -160).AddComponent<MetroSquadConfirmationButton>().methodToCall = "startSquadNameKeyboard";
		Button("RestartButton", panel.transform, -250, -280).AddComponent<MetroRestartSquadButton>();
		Button("CreateSquadButton", panel.transform, 250, -280).AddComponent<MetroCreateSquadButton>();
		return manager;
	}

	static void SquadTab(GameObject tab)
	{
		GameObject panel = Panel("SquadPanel", tab, "SQUAD");
		Sprite("Background", panel.transform, 0, 300, "Blank");
		Label("SquadName", panel.transform, 0, 300, string.Empty).gameObject.AddComponent<MetroSquadLabel>();
		for (int i = 1; i <= 4; i++)
		{
			// Each member card jumps to "Soldier<i>Panel", which SoldierPanel creates in the
			// matching soldier tab.
			GameObject member = Jump("Member" + i, panel.transform, -350 + (i - 1) * 230, 50, "Soldier" + i + "Panel");
			member.GetComponent<BoxCollider>().size = new Vector3(220, 300, 1);
			member.AddComponent<MetroSquadMemberCard>().index = i;
			Label("Name", member.transform, 0, 100, string.Empty);
			Label("Level", member.transform, 0, -100, string.Empty);
			Text("Class", member.transform, 0, -60, string.Empty);
			Texture("Profile", member.transform, 0, 20);
			GameObject health = Obj("Health", member.transform, -100, -130);
			health.AddComponent<UISlider>().foreground = Sprite("Foreground", health.transform, 0, 0, "White").transform;
		}
	}

	static void SoldierTab(GameObject tab, int soldier)
	{
		// The three panels go into one soldier tab in this order, at x 0, 957 and 1914.
		SoldierPanel(tab, soldier);
		StatsPanel(tab, soldier);
		PerksPanel(tab, soldier);
	}

	// A soldier's panel: the preview with its stats, the weapon, the gear and consumable slots, patches and colours.
	static void SoldierPanel(GameObject tab, int soldier)
	{
		GameObject panel = Panel("Soldier" + soldier + "Panel", tab, "SQUAD > {soldier" + soldier + "}");
		MetroSquadMemberPanel memberPanel = panel.AddComponent<MetroSquadMemberPanel>();
		memberPanel.soldierIndex = soldier;
		memberPanel.statPrefab = statRow;

		// The preview lands at x 728 after the mid shift; its own children are not shifted, since
		// it is not a panel root.
		GameObject soldierObj = Obj("Soldier", panel.transform, 250, 0);
		MetroSoldierPreview preview = soldierObj.AddComponent<MetroSoldierPreview>();
		preview.squaddieIndex = soldier;
		Transform st = soldierObj.transform;
		Label("Name", st, -100, 300, string.Empty);
		Text("Class", st, -100, 260, string.Empty);
		Label("Level", st, 150, 300, string.Empty);
		GameObject summary = Obj("Summary", st, 0, 0);
		GameObject hiMedLo = Obj("SummaryHiMedLo", st, 0, 0);
		Label("NameHiMedLo", hiMedLo.transform, -100, 300, string.Empty);
		Text("ClassHiMedLo", hiMedLo.transform, -100, 260, string.Empty);
		Label("LevelHiMedLo", hiMedLo.transform, 150, 300, string.Empty);
		Text("EffectiveAccuracy", summary.transform, -100, 200, string.Empty);
		Text("MoveSpeed", summary.transform, -100, 170, string.Empty);
		Text("HitPoints", summary.transform, -100, 140, string.Empty);
		string[] kinds = { "Health", "Accuracy", "Speed", "Power" };
		for (int i = 0; i < 4; i++)
		{
			StatBlocks("StatBlocks" + kinds[i], summary.transform, -100, 100 - i * 40);
		}
		Text("HealthHiLo", hiMedLo.transform, -100, 100, string.Empty);
		Text("AccuracyHiLo", hiMedLo.transform, -100, 60, string.Empty);
		Text("SpeedHiLo", hiMedLo.transform, -100, 20, string.Empty);
		Text("DamageHiLo", hiMedLo.transform, -100, -20, string.Empty);
		Obj("DetailedStats", st, 0, 0);
		preview.patch1Icon = Sprite("Patch1Icon", st, -150, -200, "Blank");
		preview.patch2Icon = Sprite("Patch2Icon", st, 50, -200, "Blank");
		preview.patch1Label = Text("Patch1Label", st, -150, -200, "PATCH 1");
		preview.patch2Label = Text("Patch2Label", st, 50, -200, "PATCH 2");
		preview.patch1Desc = Text("Patch1Desc", st, -150, -240, string.Empty);
		preview.patch2Desc = Text("Patch2Desc", st, 50, -240, string.Empty);
		GameObject toggles = Obj("Toggles", st, 0, 0);
		// The detail toggle sits under Toggles/StatMode.
		Button("DetailToggle", Obj("StatMode", toggles.transform, 0, 0).transform, 200, 200).AddComponent<MetroDetailToggleButton>();

		Sprite("WeaponIcon", panel.transform, -350, 250, "Blank");
		Text("WeaponNameLabel", panel.transform, -350, 300, string.Empty);
		Obj("PrimaryWeapon", panel.transform, -450, 200);
		Sprite("Slot1Icon", panel.transform, -350, -150, "Blank");
		Sprite("Slot2Icon", panel.transform, -150, -150, "Blank");
		Text("Slot1Label", panel.transform, -350, -150, "SLOT 1");
		Text("Slot2Label", panel.transform, -150, -150, "SLOT 2");

		// The weapon button jumps to "Guns<soldier>Panel", which EquipListTab makes.
		Button("WeaponButton", panel.transform, -350, 250).AddComponent<MetroJumpIfHaveGuns>().panelName = "Guns" + soldier + "Panel";
		// Each gear button jumps to the matching list panel that EquipListTab makes, and is given
		// the inventory category and the soldier's number.
		GearButton("UniformButton", panel.transform, -350, -30, "GearUniforms" + soldier + "Panel", "GearUniforms", soldier);
		GearButton("VestButton", panel.transform, -120, -30, "GearVests" + soldier + "Panel", "GearVests", soldier);
		GearButton("HelmetButton", panel.transform, 110, -30, "GearHelmets" + soldier + "Panel", "GearHelmets", soldier);
		for (int slot = 1; slot <= 2; slot++)
		{
			// The two consumable slots sit at x -350 and -150. Their picker list comes from
			// PickerTab, which has run by now.
			MetroEventPickConsumable pick = Button("Slot" + slot + "Button", panel.transform, -350 + (slot - 1) * 200, -150).AddComponent<MetroEventPickConsumable>();
			pick.gameObject.AddComponent<MetroSetInventorySlot>().inventorySlot = slot;
			pick.list = consumablePicker;
			pick.atlas = atlas;
			pick.blankAtlas = atlas;
			pick.consumableSlot = slot;
			pick.soldierID = soldier;
		}
		for (int slot = 1; slot <= 2; slot++)
		{
			// The two patch slots sit at x 50 and 250; the second is marked isPatch2.
			MetroEventPickPatch pick = Button("Patch" + slot + "Button", panel.transform, 50 + (slot - 1) * 200, -260).AddComponent<MetroEventPickPatch>();
			pick.list = patchPicker;
			pick.atlas = atlas;
			pick.blankAtlas = atlas;
			pick.soldierID = soldier;
			pick.isPatch2 = slot == 2;
		}
		MetroStartColorpicker colors = Button("ColorButton", panel.transform, 400, -260).AddComponent<MetroStartColorpicker>();
		colors.picker = equipmentPicker;
		colors.preview = preview;
		colors.soldierID = soldier;
		// Both jumps go to panels in this soldier's own tab.
		Jump("StatsButton", panel.transform, -350, -280, "Stats" + soldier + "Panel");
		Jump("PerksButton", panel.transform, -150, -280, "Perks" + soldier + "Panel");
	}

	static void GearButton(string name, Transform parent, float x, float y, string panelName, string category, int soldier)
	{
		MetroJumpIfHaveInventory jump = Button(name, parent, x, y).AddComponent<MetroJumpIfHaveInventory>();
		jump.panelName = panelName;
		jump.inventoryCategory = category;
		jump.squaddieID = soldier;
	}

	static void StatsPanel(GameObject tab, int soldier)
	{
		GameObject panel = Panel("Stats" + soldier + "Panel", tab, "SQUAD > {soldier" + soldier + "} > STATS");
		MetroSquadStatsPanel stats = panel.AddComponent<MetroSquadStatsPanel>();
		stats.soldierIndex = soldier;
		Transform t = panel.transform;
		stats.factionText = Text("Faction", t, -300, 320, string.Empty);
		stats.usaFlag = Sprite("Flag", t, -450, 320, "Blank");
		stats.sMugFlat = Texture("Mug", t, -400, 200);
		stats.sManName = Text("ManName", t, -250, 250, string.Empty);
		stats.sClassAndLevel = Text("ClassAndLevel", t, -250, 210, string.Empty);
		stats.sCurrLevel = Text("CurrLevel", t, -300, 150, string.Empty);
		stats.sNextLevel = Text("NextLevel", t, -100, 150, string.Empty);
		stats.sLevelUp = Text("LevelUp", t, -200, 120, string.Empty);
		stats.sXpBar = Sprite("XpBar", t, -200, 150, "White");
		stats.sManSexyLine = Sprite("XpLine", t, -200, 150, "White");
		stats.sManTickMark = Sprite("XpTick", t, -200, 150, "White");
		stats.sManGreenBlock = Sprite("XpGreen", t, -200, 150, "White");
		stats.sXPIcon = Sprite("XpIcon", t, -350, 150, "Blank");
		stats.sSilverIcon = Sprite("SilverIcon", t, -350, 120, "Blank");
		stats.sSkillPointsRemaining = Text("SkillPoints", t, 300, 250, string.Empty);
		stats.roundLifetimeStats = Text("LifetimeStats", t, -300, -150, "LIFETIME");
		stats.sKills = Text("Kills", t, -300, -190, string.Empty);
		stats.sAssists = Text("Assists", t, -150, -190, string.Empty);
		stats.sDamageTaken = Text("DamageTaken", t, 0, -190, string.Empty);
		stats.sSpecialActions = Text("SpecialActions", t, 150, -190, string.Empty);
		stats.sSkillNames = new TextMesh[6];
		stats.sSkillAmounts = new TextMesh[6];
		stats.sSkillBars = new UISprite[6];
		stats.sSexyLines = new UISprite[6];
		stats.sTickMarks = new UISprite[6];
		stats.sGreenBlocks = new UISprite[6];
		for (int i = 0; i < 6; i++)
		{
			// Six rows at y 80, 40, 0, -40, -80 and -120.
			float y = 80 - i * 40;
			stats.sSkillNames[i] = Text("SkillName" + i, t, -100, y, string.Empty);
			stats.sSkillAmounts[i] = Text("SkillAmount" + i, t, 100, y, string.Empty);
			stats.sSkillBars[i] = Sprite("SkillBar" + i, t, 150, y, "White");
			stats.sSexyLines[i] = Sprite("SkillLine" + i, t, 150, y, "White");
			stats.sTickMarks[i] = Sprite("SkillTick" + i, t, 150, y, "White");
			stats.sGreenBlocks[i] = Sprite("SkillGreen" + i, t, 150, y, "White");
			// The buttons are named with the row index after a comma, like "Minus,2", and send
			// ButtonPressed to the stats panel.
			Generic("Minus," + i, t, 340, y, panel).GetComponent<BoxCollider>().size = new Vector3(36, 36, 1);
			Generic("Plus," + i, t, 400, y, panel).GetComponent<BoxCollider>().size = new Vector3(36, 36, 1);
		}
		stats.confirmButton = Generic("ConfirmButton", t, 300, -280, panel);
	}

	static void PerksPanel(GameObject tab, int soldier)
	{
		GameObject panel = Panel("Perks" + soldier + "Panel", tab, "SQUAD > {soldier" + soldier + "} > PERKS");
		MetroSquadPerksPanel perks = panel.AddComponent<MetroSquadPerksPanel>();
		perks.soldierIndex = soldier;
		Transform t = panel.transform;
		perks.factionText = Text("Faction", t, -300, 320, string.Empty);
		perks.usaFlag = Sprite("Flag", t, -450, 320, "Blank");
		perks.pMugFlat = Texture("Mug", t, -400, 200);
		perks.pManName = Text("ManName", t, -250, 250, string.Empty);
		perks.pClassAndLevel = Text("ClassAndLevel", t, -250, 210, string.Empty);
		perks.pCurrLevel = Text("CurrLevel", t, -300, 150, string.Empty);
		perks.pNextLevel = Text("NextLevel", t, -100, 150, string.Empty);
		perks.pLevelUp = Text("LevelUp", t, -200, 120, string.Empty);
		perks.pXpBar = Sprite("XpBar", t, -200, 150, "White");
		perks.pManSexyLine = Sprite("XpLine", t, -200, 150, "White");
		perks.pManTickMark = Sprite("XpTick", t, -200, 150, "White");
		perks.pManGreenBlock = Sprite("XpGreen", t, -200, 150, "White");
		perks.pSexyDots = new UISprite[5];
		for (int i = 0; i < 5; i++)
		{
			// Five dots from x -300 to 300, 150 apart.
			perks.pSexyDots[i] = Sprite("PerkDot" + i, t, -300 + i * 150, 0, "White");
		}
		perks.perkIcon = Sprite("PerkIcon", t, -300, -100, "Blank");
		perks.perkName = Text("PerkName", t, -150, -100, string.Empty);
		perks.perkDesc = Text("PerkDesc", t, -150, -140, string.Empty);
		perks.perkLevel = Text("PerkLevel", t, -300, -140, string.Empty);
		perks.pSexyLine = Sprite("PerkLine", t, 0, 0, "White");
	}

	// The list of what one soldier may equip in one slot, in a tab of its own: opened, it fills the equip tab.
	static void EquipListTab(GameObject tab, string category, int soldier)
	{
		GameObject panel = Panel(category + soldier + "Panel", tab, "SQUAD > {soldier" + soldier + "} > EQUIP");
		// Guns use the owned-weapon list; other categories use an item list filtered by inventory
		// category. Both include items already equipped.
		if (category == "Guns")
		{
			MetroOwnedWeaponList guns = panel.AddComponent<MetroOwnedWeaponList>();
			guns.cardPrefab = itemCard;
			guns.nextPrefab = nextCard;
			guns.prevPrefab = prevCard;
			guns.detailTab = equipTab;
			guns.useInventoryCategory = "Guns";
			guns.soldierID = soldier;
			guns.includeEquippedGuns = true;
		}
		else
		{
			MetroItemList list = ItemList(panel, string.Empty, equipTab);
			list.useInventoryCategory = category;
			list.soldierID = soldier;
			list.includeEquippedItems = true;
		}
	}

	static MetroItemList ItemList(GameObject panel, string dataString, GameObject detailTab)
	{
		MetroItemList list = panel.AddComponent<MetroItemList>();
		list.cardPrefab = itemCard;
		list.nextPrefab = nextCard;
		list.prevPrefab = prevCard;
		list.dataString = dataString;
		// The inventory category starts empty and callers set it where needed.
		list.useInventoryCategory = string.Empty;
		list.detailTab = detailTab;
		return list;
	}

	static MetroItemListCustom PickList(GameObject tab, string name, string breadcrumbs)
	{
		GameObject panel = Panel(name, tab, breadcrumbs);
		MetroItemListCustom list = panel.AddComponent<MetroItemListCustom>();
		list.cardPrefab = customCard;
		list.nextPrefab = customNext;
		list.prevPrefab = customPrev;
		return list;
	}

	/// <summary>
	/// Three pick lists in one tab, at x 0, 957 and 1914.
	/// </summary>
	static void PickerTab(GameObject tab)
	{
		consumablePicker = PickList(tab, "ConsumablePicker", "SQUAD > CONSUMABLES");
		patchPicker = PickList(tab, "PatchPicker", "SQUAD > PATCHES");
		PickList(tab, "SellbackList", "MARKET > SELL");
	}

	static GameObject DetailTab(GameObject tab, string dataString, GameObject panelPrefab)
	{
		MetroItemListTab listTab = tab.AddComponent<MetroItemListTab>();
		listTab.dataString = dataString;
		// Starts with an empty item list; the tab is returned so the caller can keep building on
		// it.
		listTab.rawData = new List<MetroListDataItem>();
		listTab.detailPanelPrefab = panelPrefab;
		return tab;
	}

	static void MarketTab(GameObject tab)
	{
		GameObject market = Panel("MarketPanel", tab, "MARKET");
		Jump("GunsButton", market.transform, -350, 200, "MarketWeaponsPanel");
		Jump("AttachmentsButton", market.transform, -120, 200, "MarketAttachmentsPanel");
		Jump("ConsumablesButton", market.transform, 110, 200, "MarketConsumablesPanel");
		Jump("GearButton", market.transform, 340, 200, "MarketGearPanel");
		MetroShowSellback sell = Button("SellButton", market.transform, -350, 80).AddComponent<MetroShowSellback>();
		// SellbackList is found by name under the slider, so PickerTab has to have made it; the
		// same list serves as both gunList and itemList.
		sell.gunList = MetroHelper.GetComponent<MetroItemListCustom>(slider, "SellbackList");
		sell.itemList = sell.gunList;
		sell.panelName = "SellbackList";
		sell.blankAtlas = atlas;
		// Each market list is paired with its detail tab, looked up by name.
		ItemList(Panel("MarketWeaponsPanel", tab, "MARKET > WEAPONS"), "Guns", TabOf("GunDetailsTab"));
		ItemList(Panel("MarketAttachmentsPanel", tab, "MARKET > ATTACHMENTS"), "Attachments", TabOf("AttachmentDetailsTab"));
		ItemList(Panel("MarketConsumablesPanel", tab, "MARKET > CONSUMABLES"), "Consumables", TabOf("ConsumableDetailsTab"));
		ItemList(Panel("MarketGearPanel", tab, "MARKET > GEAR"), "Gear", TabOf("GearDetailsTab"));
	}

	static void WorkbenchTab(GameObject tab)
	{
		GameObject gunsPanel = Panel("WorkbenchPanel", tab, "WORKBENCH");
		// The weapon list sits at x 0 and the details panel at 957.
		GameObject detailsPanel = Panel("WorkbenchDetailsPanel", tab, "WORKBENCH > GUN");
		workbench = detailsPanel.AddComponent<MetroWorkbenchDetailsPanel>();
		workbench.statPrefab = statRow;

		MetroOwnedWeaponList guns = gunsPanel.AddComponent<MetroOwnedWeaponList>();
		guns.cardPrefab = itemCard;
		guns.nextPrefab = nextCard;
		guns.prevPrefab = prevCard;
		guns.useInventoryCategory = "Guns";
		guns.includeEquippedGuns = true;
		guns.workbench = workbench;
		guns.detailTab = equipTab;
		// The workbench list is tied to soldier 1.
		guns.soldierID = 1;

		Transform t = detailsPanel.transform;
		Label("GunName", t, -250, 300, string.Empty).gameObject.AddComponent<BoxCollider>().size = new Vector3(400, 60, 1);
		// FindChild finds the label just made, which is given the name-gun event.
		t.FindChild("GunName").gameObject.AddComponent<MetroNameGunEvent>().workbench = workbench;
		Obj("Preview", t, 0, 0);
		GameObject view = Obj("View", t, 0, 0);
		GameObject fullscreen = Obj("Fullscreen", view.transform, 0, 0);
		MetroFullscreenView fullscreenView = fullscreen.AddComponent<MetroFullscreenView>();
		fullscreenView.onButton = Button("FullscreenOn", t, 400, 300).AddComponent<MetroFullScreenButton>();
		// The on and off buttons share one spot, and the off button starts hidden.
		fullscreenView.offButton = Button("FullscreenOff", t, 400, 300).AddComponent<MetroFullScreenButton>();
		fullscreenView.offButton.gameObject.SetActive(false);
		fullscreenView.stuffToDeactivate = new List<GameObject>();
		GameObject stats = Obj("Stats", t, 0, 0);
		Obj("StatBox", stats.transform, 150, 250);
		string[] slots = { "Grips", "Optics", "Suppressors", "IR Devices", "Lights", "Mods", "Triggers" };
		MetroListDataAttachment.AttachmentType[] types = {
			MetroListDataAttachment.AttachmentType.Grip, MetroListDataAttachment.AttachmentType.Optic, MetroListDataAttachment.AttachmentType.Suppressor,
			MetroListDataAttachment.AttachmentType.IRDevice, MetroListDataAttachment.AttachmentType.Light, MetroListDataAttachment.AttachmentType.GasSystem,
			MetroListDataAttachment.AttachmentType.Trigger
		};
		for (int i = 0; i < slots.Length; i++)
		{
			// Four slot buttons to a row, 150 apart with rows 100 apart; slot 5 (i = 5) lands at x
			// -250, y -250.
			GameObject slot = Button(slots[i], t, -400 + (i % 4) * 150, -150 - (i / 4) * 100);
			slot.GetComponent<BoxCollider>().size = new Vector3(140, 90, 1);
			Sprite("Icon", slot.transform, 0, 0, "BlankAttachment");
			MetroJumpIfAttachments jump = slot.AddComponent<MetroJumpIfAttachments>();
			// Spaces are removed from the panel name, so "IR Devices" jumps to "IRDevicesList",
			// which is the name WorkbenchAttachmentsTab gives that panel.
			jump.panelName = slots[i].Replace(" ", string.Empty) + "List";
			jump.ofType = types[i];
			jump.workbench = workbench;
		}
		MetroStartColorpicker colors = Button("GunColorButton", t, 400, -280).AddComponent<MetroStartColorpicker>();
		colors.workbench = workbench;
		colors.picker = equipmentPicker;
	}

	// One list a kind of attachment; the tab shows only the list asked for.
	static void WorkbenchAttachmentsTab(GameObject tab)
	{
		// These names and types have to stay in the same order as WorkbenchTab's arrays, so each
		// slot button finds the list made for its type.
		string[] slots = { "Grips", "Optics", "Suppressors", "IRDevices", "Lights", "Mods", "Triggers" };
		MetroListDataAttachment.AttachmentType[] types = {
			MetroListDataAttachment.AttachmentType.Grip, MetroListDataAttachment.AttachmentType.Optic, MetroListDataAttachment.AttachmentType.Suppressor,
			MetroListDataAttachment.AttachmentType.IRDevice, MetroListDataAttachment.AttachmentType.Light, MetroListDataAttachment.AttachmentType.GasSystem,
			MetroListDataAttachment.AttachmentType.Trigger
		};
		for (int i = 0; i < slots.Length; i++)
		{
			// Seven panels in one tab, at x 0 through 5742 (6 × 957).
			MetroItemList list = ItemList(Panel(slots[i] + "List", tab, "WORKBENCH > ATTACHMENTS"), string.Empty, equipTab);
			list.useInventoryCategory = "Attachments";
			list.filterByAttachmentType = true;
			list.filterType = types[i];
			// Each list is filtered to one attachment type, shows a blank entry, and is tied to
			// the workbench and to soldier 1.
			list.showBlank = true;
			list.workbench = workbench;
			list.soldierID = 1;
		}
	}
	#endregion
}
