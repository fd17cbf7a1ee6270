// The legacy main menu: MainMenu_Controller and its submenus (tap to start, the map of missions, the squad, a soldier,
// team creation, the deploy countdown, the weapon and its upgrades), with the NGUI widgets, buttons and data they read.
using UnityEngine;

/// <summary>
/// Every widget is built from code on layer 5, except the soldier prefab on layer 9, and each
/// submenu is built inactive for MainMenu_Controller to show.
/// </summary>
public static class Scene_MainMenuMinotro
{
	const int uiLayer = 5;
	const int menLayer = 9;

	public static void Setup()
	{
		// This runs before any widget or submenu is made, so the catalogue is in place before the
		// menus built below read anything.
		Catalogue.Equipment(Catalogue.Build());

		GameObject root = new GameObject("UI Root");
		root.layer = uiLayer;
		root.AddComponent<UIRoot>();
		GameObject camGo = Child("UICamera", root.transform, 0, 0);
		Camera uiCam = camGo.AddComponent<Camera>();
		uiCam.orthographic = true;
		uiCam.orthographicSize = 1f;
		// A near plane of -10 and a far plane of 10 around the camera at the root's origin draw
		// the UI content that Child leaves at local z 0.
		uiCam.nearClipPlane = -10f;
		uiCam.farClipPlane = 10f;
		uiCam.cullingMask = 1 << uiLayer;
		// Depth 1 draws the UI after cameras left at the default depth 0, such as ManCamera.
		uiCam.depth = 1f;
		camGo.AddComponent<UICamera>();

		GameObject menuGo = new GameObject("MainMenu");
		MainMenu_Controller menu = menuGo.AddComponent<MainMenu_Controller>();
		menu.topPanel = Child("TopClamp", root.transform, -103, 290).transform;
		menu.bottomPanel = Child("BottomClamp", root.transform, -103, 79).transform;

		// the sidebar every submenu slides into place: the two ways round the menu, team creation and the money
		GameObject sidebar = Child("Sidebar", root.transform, -420, 0);
		menu.sceneSidebar = sidebar;
		Button("Mission_Button", sidebar.transform, 0, 250, menuGo, "MISSIONS");
		Button("Squad_Button", sidebar.transform, 0, 180, menuGo, "SQUAD");
		Button("TeamCreate_Button", sidebar.transform, 0, 110, menuGo, "NEW TEAM");
		menu.silVal = Label("Silver", sidebar.transform, 0, -250, "");
		menu.goldVal = Label("Gold", sidebar.transform, 0, -290, "");
		// CurrencyHelp sits on an object of its own, outside the UI root, and only gets the Money
		// label.
		new GameObject("Currency").AddComponent<CurrencyHelp>().tempMoneyLabel = Label("Money", sidebar.transform, 0, -330, "");

		// the debug quick menu, shown when the menu is started without the splash
		GameObject quick = Child("QuickMenu", root.transform, 420, 300);
		MainMenu_Submenu quickSub = quick.AddComponent<MainMenu_Submenu>();
		// The quick menu has no panel, fading text or content child of its own, so its arrays are
		// empty and its buttons hang on it directly.
		quickSub.textToFade = new Material[0];
		quickSub.panels = new UIPanel[0];
		quickSub.hardActivate = new GameObject[0];
		menu.quickMenu = quick;
		// The caption is not null, so Button added a UILabel, and GetComponent returns it; "\n"
		// splits the caption over two lines.
		menu.debugStatsVal = Button("DebugStatsButton", quick.transform, 0, 0, menuGo, "50\nSTATS").GetComponent<UILabel>();
		menu.debugMansVal = Button("DebugMansButton", quick.transform, 0, -70, menuGo, "JTF2\nFACT.").GetComponent<UILabel>();

		// the 3-D view of the men, framed between two corners of the UI
		GameObject manCamGo = new GameObject("ManCamera");
		Camera manCam = manCamGo.AddComponent<Camera>();
		// Only layer 9 is drawn here, the layer that SquadGroup gives the soldier prefab, so the
		// UI and the men are kept to separate cameras.
		manCam.cullingMask = 1 << menLayer;
		manCamGo.transform.position = new Vector3(-0.4f, -0.3f, 1001.158f);
		MainMenu_3DCamera cam3d = manCamGo.AddComponent<MainMenu_3DCamera>();
		cam3d.uiCamera = uiCam;
		cam3d.manCamera = manCam;
		cam3d.manCameraLowerLeft = Child("ManCameraLowerLeft", root.transform, -300, -300).transform;
		GameObject rightEdge = Child("ManCameraRightEdge", root.transform, Screen.width / 2f, 0);	// the menus set the upper corner's x from the right edge
		// The corner is offset (-329.8541, 250.3256) from that right edge, so it moves with the
		// screen's width.
		cam3d.manCameraUpperRight = Child("ManCameraUpperRight", rightEdge.transform, -329.8541f, 250.3256f).transform;
		cam3d.manSlots = new Transform[4];
		for (int i = 0; i < 4; i++) {
			cam3d.manSlots[i] = new GameObject("ManSlot" + (i + 1)).transform;
			// The slots stand at x -1.5, -0.5, 0.5 and 1.5, one unit apart, and 1004 - 1001.158 =
			// 2.842 units in front of ManCamera.
			cam3d.manSlots[i].position = new Vector3(-1.5f + i, -1.3f, 1004f);
		}
		menu.squadCam = manCam;

		// The index of each submenu is the same in subScripts and subMenus, so the order of these
		// ten calls is the order the controller sees.
		MainMenu_Submenu[] subs = new MainMenu_Submenu[10];
		subs[0] = TapToStart(root.transform, menu);
		subs[1] = MapGroup(root.transform, menu);
		subs[2] = SquadGroup(root.transform, menu);
		subs[3] = MemberStats(root.transform, menu);
		// Faction is a bare submenu: a panel and an empty content child, with no fields of its own
		// filled in.
		subs[4] = Submenu<MainMenu_Submenu>("Faction", root.transform);
		subs[5] = TeamCreate(root.transform, menu);
		subs[6] = LoadStart(root.transform, menu);
		subs[7] = ItemEquip(root.transform);
		subs[8] = WeaponMain(root.transform, menu);
		subs[9] = UpgradeEquip(root.transform, menu);
		menu.subScripts = subs;
		menu.subMenus = new GameObject[10];
		for (int i = 0; i < 10; i++) {
			subs[i].sidebarPosition = sidebar.transform.localPosition;
			// subMenus holds the GameObject of the same submenu that subScripts holds at that
			// index.
			menu.subMenus[i] = subs[i].gameObject;
		}
	}

	static MainMenu_Submenu TapToStart(Transform root, MainMenu_Controller menu)
	{
		MainMenu_TapToStart tap = Submenu<MainMenu_TapToStart>("TapToStart", root);
		tap.mainScript = menu;
		// hardActivate[0] is the content child that Submenu made, so everything built on c comes
		// and goes with it.
		Transform c = tap.hardActivate[0].transform;
		GameObject logo = Child("Logo", c, 0, 150);
		UISprite logoSprite = logo.AddComponent<UISprite>();
		logoSprite.spriteName = "logo";
		// MenuController is on its own object and only gets the fade that is added to the logo.
		new GameObject("MenuController").AddComponent<MenuController>().logoFade = logo.AddComponent<NGUI_SpriteFade>();
		Text("Title", c, 0, 60, "BREACH & CLEAR");
		Text("TapToStart", c, 0, -100, "TAP MISSIONS TO START");
		return tap;
	}

	static MainMenu_Submenu MapGroup(Transform root, MainMenu_Controller menu)
	{
		MainMenu_MapGroup map = Submenu<MainMenu_MapGroup>("MapGroup", root);
		map.mainScript = menu;
		Transform c = map.hardActivate[0].transform;
		map.missionNumberText = Text("MissionNumber", c, 0, 330, "");
		map.missionNameText = Text("MissionName", c, 0, 290, "");
		map.roomNameText = Text("RoomName", c, 0, -200, "");
		map.rewardSilver = Text("RewardSilver", c, 200, -250, "");
		map.rewardXP = Text("RewardXP", c, 200, -290, "");
		// Both reward tables have five entries.
		map.silverRewards = new int[] { 100, 150, 250, 400, 600 };
		map.xpRewards = new int[] { 50, 75, 125, 200, 300 };
		map.missions = new MainMenu_MapGroup.missionData[] {
			Mission("Office Block", Map("Map_Office", c, 0, "map_office"),
				Room("Lobby", "SCN_OFF_BLD_01", MainMenu_MapGroup.roomData.difficulty.easy),
				Room("Server Room", "SCN_OFF_BLD_01", MainMenu_MapGroup.roomData.difficulty.hard)),
			Mission("Warehouse", Map("Map_Warehouse", c, 900, "map_warehouse"),
				Room("Loading Dock", "", MainMenu_MapGroup.roomData.difficulty.veryEasy))
		};
		// The second map stands 900 to the right and starts hidden, so only the first mission's
		// map shows.
		map.missions[1].myMap.SetActive(false);
		Button("Button_SwitchLeft", c, -250, 0, map.gameObject, "<");
		Button("Button_SwitchRight", c, 250, 0, map.gameObject, ">");
		Button("Button_Room1", c, -100, -140, map.gameObject, "ROOM 1");
		Button("Button_Room2", c, 100, -140, map.gameObject, "ROOM 2");
		// These five buttons report to the map group, not to the controller.
		Button("Button_Deploy", c, 0, -330, map.gameObject, "DEPLOY");
		return map;
	}

	static MainMenu_MapGroup.missionData Mission(string name, GameObject map, params MainMenu_MapGroup.roomData[] rooms)
	{
		MainMenu_MapGroup.missionData m = new MainMenu_MapGroup.missionData();
		m.missionName = name;
		m.myMap = map;
		m.rooms = rooms;
		return m;
	}

	static GameObject Map(string name, Transform parent, float x, string sprite)
	{
		GameObject map = Child(name, parent, x, 60);
		// Child sets z to 0; here it is replaced by 450, which sets each map 450 along z from the
		// rest of the content.
		map.transform.localPosition = new Vector3(x, 60, 450);
		map.AddComponent<UISprite>().spriteName = sprite;
		return map;
	}

	static MainMenu_MapGroup.roomData Room(string name, string level, MainMenu_MapGroup.roomData.difficulty difficulty)
	{
		MainMenu_MapGroup.roomData r = new MainMenu_MapGroup.roomData();
		r.roomName = name;
		r.levelToLoad = level;
		r.baseDifficulty = difficulty;
		return r;
	}

	static MainMenu_Submenu SquadGroup(Transform root, MainMenu_Controller menu)
	{
		MainMenu_SquadGroup squad = Submenu<MainMenu_SquadGroup>("SquadGroup", root);
		squad.mainScript = menu;
		Transform c = squad.hardActivate[0].transform;
		squad.squadName = Text("SquadName", c, 0, 330, "");
		for (int i = 0; i < 4; i++) {
			// The four columns fall at x -240, -80, 80 and 240, each name above its VIEW button.
			squad.soldierNames[i] = Text("SoldierName" + (i + 1), c, -240 + 160 * i, -250, "");
			Button("Button" + (i + 1), c, -240 + 160 * i, -320, squad.gameObject, "VIEW");
		}

		// the soldier the squad screen stands four times in the men's slots
		GameObject soldier = Engine.NewAsset("Soldier");
		// Being on layer 9, the soldier is drawn only by ManCamera.
		soldier.layer = menLayer;
		GameObject handle = new GameObject("GunHandle");
		handle.transform.parent = soldier.transform;
		PlayerCharacter man = soldier.AddComponent<PlayerCharacter>();
		man.gunHandle = handle.transform;
		soldier.AddComponent<CharacterController>();
		// The squad screen gets the PlayerCharacter component, not the GameObject, as its prefab.
		squad.soldierPrefab = man;
		return squad;
	}

	// a soldier of the squad: his names, to change, and the way to his weapon
	static MainMenu_Submenu MemberStats(Transform root, MainMenu_Controller menu)
	{
		MainMenu_Submenu stats = Submenu<MainMenu_Submenu>("MemberStats", root);
		// WEAPON reports to the controller's object, not to this submenu.
		Button("Weapon_Button", stats.hardActivate[0].transform, 250, -300, menu.gameObject, "WEAPON");
		GameObject panel = Child("NamePanel", stats.transform, 100, 100);
		ChangeSoldierName names = panel.AddComponent<ChangeSoldierName>();
		// An empty caption is not null, so each name button still gets the UILabel that
		// ChangeSoldierName writes the name into.
		names.firstNameLabel = Button("FirstNameButton", panel.transform, 0, 60, panel, "").GetComponent<UILabel>();
		names.lastNameLabel = Button("LastNameButton", panel.transform, 0, 0, panel, "").GetComponent<UILabel>();
		names.warningMessage = Label("NameWarning", panel.transform, 0, -50, "");
		// OK, like the two name buttons, reports to the panel that carries ChangeSoldierName.
		Button("ConfirmNameChange", panel.transform, 0, -110, panel, "OK");
		stats.hardActivate = new GameObject[] { stats.hardActivate[0], panel };
		menu.nameChanger = names;
		return stats;
	}

	static MainMenu_Submenu TeamCreate(Transform root, MainMenu_Controller menu)
	{
		MainMenu_TeamCreate team = Submenu<MainMenu_TeamCreate>("TeamCreate", root);
		team.mainScript = menu;
		Transform c = team.hardActivate[0].transform;
		team.teamName = Text("TeamName", c, 0, 330, "");
		for (int i = 0; i < 4; i++) {
			team.squadName[i] = Text("SquadMember" + (i + 1), c, -240 + 160 * i, 220, "");
			Button("TeamMember" + (i + 1), c, -240 + 160 * i, 160, team.gameObject, "SELECT");
		}
		team.firstNameLabel = Text("FirstName", c, -150, 60, "");
		team.lastNameLabel = Text("LastName", c, 150, 60, "");
		team.specializationDescription = Text("SpecDescription", c, 0, -200, "");
		GameObject specs = Child("Specializations", c, 0, -60);
		// These two calls must come before the loop, which reads team.specNames for the box
		// captions.
		LocStrings.Init();
		team.initLocalizationStuff();	// each box is captioned with the class it gives
		for (int i = 0; i < 6; i++) {
			// Six boxes in a row at x -250, -150, -50, 50, 150 and 250.
			GameObject box = Child("Spec" + (i + 1), specs.transform, -250 + 100 * i, 0);
			box.AddComponent<BoxCollider>().size = new Vector3(90, 50, 1);
			box.AddComponent<UILabel>().text = team.specNames[i];
			team.specBoxes[i] = box.AddComponent<UICheckbox>();
			team.specBoxes[i].startsChecked = false;
			// Sharing specs as their radio root makes the six boxes one group in NGUI, where
			// checking one unchecks the rest.
			team.specBoxes[i].radioButtonRoot = specs.transform;
			NGUI_GenericCheckbox report = box.AddComponent<NGUI_GenericCheckbox>();
			report.teamCreate = team;
			// Each box reports its own index, 0 to 5, to the team screen.
			report.numberToReport = i;
		}
		Button("TeamMember_Confirm", c, 0, -320, team.gameObject, "CONFIRM");
		return team;
	}

	static MainMenu_Submenu LoadStart(Transform root, MainMenu_Controller menu)
	{
		MainMenu_LoadStart load = Submenu<MainMenu_LoadStart>("LoadStart", root);
		load.mainScript = menu;
		// This is the UIPanelAlpha that Submenu put on the same object.
		load.pAlph = load.GetComponent<UIPanelAlpha>();
		Text("Deploying", load.hardActivate[0].transform, 0, 0, "DEPLOYING");
		return load;
	}

	// the item slots of a soldier: an inventory entry, and the second slot only some soldiers have
	static MainMenu_Submenu ItemEquip(Transform root)
	{
		MainMenu_Submenu items = Submenu<MainMenu_Submenu>("ItemEquip", root);
		Transform c = items.hardActivate[0].transform;
		GameObject entry = Child("InventoryItem1", c, 0, 100);
		MenuInventoryItem item = entry.AddComponent<MenuInventoryItem>();
		item.background = entry.AddComponent<UISprite>();
		item.nameLabel = Label("ItemName", entry.transform, 0, 0, "");
		item.ownedLabel = Label("ItemOwned", entry.transform, 200, 0, "");
		item.itemIcon = Child("ItemIcon", entry.transform, -200, 0).AddComponent<UITexture>();
		// The second slot is a bare object carrying only MainMenu_DisableItemButton.
		Child("ItemSlot2", c, 0, -100).AddComponent<MainMenu_DisableItemButton>();
		return items;
	}

	static MainMenu_Submenu WeaponMain(Transform root, MainMenu_Controller menu)
	{
		MainMenu_WeaponMain weapon = Submenu<MainMenu_WeaponMain>("WeaponMain", root);
		weapon.mainScript = menu;
		Transform c = weapon.hardActivate[0].transform;
		weapon.rifleName = Text("RifleName", c, 0, 330, "");
		MainMenu_GunStatsBox box = Child("GunStats", c, 0, 200).AddComponent<MainMenu_GunStatsBox>();
		box.accuracyBar = Child("AccuracyBar", box.transform, 0, 60).transform;
		box.rofBar = Child("RofBar", box.transform, 0, 20).transform;
		box.weightBar = Child("WeightBar", box.transform, 0, -20).transform;
		box.damageBar = Child("DamageBar", box.transform, 0, -60).transform;
		weapon.gunBox = box;
		string[] parts = { "Optics", "Triggers", "Grips", "Magazines", "RailsBarrels", "SideRails", "UpperRails", "Stocks", "Suppressors" };
		for (int i = 0; i < parts.Length; i++)
			Button("Button_" + parts[i], c, -240 + 240 * (i % 3), 40 - 70 * (i / 3), weapon.gameObject, parts[i].ToUpper());
		Button("Button_Cancel", c, 0, -320, weapon.gameObject, "BACK");
		return weapon;
	}

	static MainMenu_Submenu UpgradeEquip(Transform root, MainMenu_Controller menu)
	{
		MainMenu_UpgradeEquip upgrade = Submenu<MainMenu_UpgradeEquip>("UpgradeEquip", root);
		upgrade.mainScript = menu;
		Transform c = upgrade.hardActivate[0].transform;
		upgrade.header = Text("Header", c, 0, 330, "");
		GameObject list = Child("ItemList", c, 0, 0);
		upgrade.dragPanel = list.AddComponent<UIDraggablePanel>();

		// the list's first entry, which the others are copied from
		GameObject item = Button("Item_Button1", list.transform, 0, 240, upgrade.gameObject, null);
		MainMenu_MarketplaceButton entry = item.AddComponent<MainMenu_MarketplaceButton>();
		entry.background = Child("Background", item.transform, 0, 0).AddComponent<UISlicedSprite>();
		entry.background.spriteName = "item_background";
		entry.gold = Child("Gold", item.transform, 150, 0).AddComponent<UISprite>();
		entry.gold.spriteName = "icon_gold";
		// The gold and silver icons share one spot at (150, 0).
		entry.silver = Child("Silver", item.transform, 150, 0).AddComponent<UISprite>();
		entry.silver.spriteName = "icon_silver";
		entry.itemName = Text("ItemName", item.transform, -100, 0, "");
		entry.itemPrice = Text("ItemPrice", item.transform, 200, 0, "");
		entry.numOwned = Text("NumOwned", item.transform, 300, 0, "");
		upgrade.button = item;

		Button("Button_Equip", c, -120, -320, upgrade.gameObject, "EQUIP");
		Button("Button_Cancel", c, 120, -320, upgrade.gameObject, "BACK");
		return upgrade;
	}

	// a submenu: inactive until the controller shows it; its panel fades, its content comes and goes with it
	static T Submenu<T>(string name, Transform root) where T : MainMenu_Submenu
	{
		GameObject go = Child(name, root, 0, 0);
		T sub = go.AddComponent<T>();
		sub.textToFade = new Material[0];
		sub.panels = new UIPanel[] { go.AddComponent<UIPanel>() };
		go.AddComponent<UIPanelAlpha>();
		sub.hardActivate = new GameObject[] { Child(name + "Content", go.transform, 0, 0) };
		// Deactivating comes last, after every component is added; Unity holds back Awake on
		// inactive objects, and everything built later under this one is inactive with it.
		go.SetActive(false);
		return sub;
	}

	/// <summary>
	/// Every UI object is made here: layer 5, local z 0, and a scale reset to one after parenting,
	/// since Unity keeps the world scale when an object is parented.
	/// </summary>
	public static GameObject Child(string name, Transform parent, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.layer = uiLayer;
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = Vector3.one;
		return go;
	}

	/// <summary>
	/// Text makes a TextMesh, not an NGUI label; Label makes the NGUI kind.
	/// </summary>
	public static TextMesh Text(string name, Transform parent, float x, float y, string text)
	{
		TextMesh t = Child(name, parent, x, y).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	public static UILabel Label(string name, Transform parent, float x, float y, string text)
	{
		UILabel l = Child(name, parent, x, y).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	// an NGUI button: a click sends ButtonPressed(its name) to the target
	public static GameObject Button(string name, Transform parent, float x, float y, GameObject target, string caption)
	{
		GameObject go = Child(name, parent, x, y);
		// The 140 by 50 collider is what the pointer hits; without it no click reaches the button.
		go.AddComponent<BoxCollider>().size = new Vector3(140, 50, 1);
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		// UIButtonMessage calls ButtonPressed on the button itself, and NGUI_GenericButton passes
		// it on to sendMessageTo.
		message.target = go;
		message.functionName = "ButtonPressed";
		NGUI_GenericButton button = go.AddComponent<NGUI_GenericButton>();
		button.sendMessageTo = target;
		if (caption != null) {
			button.label = go.AddComponent<UILabel>();
			button.label.text = caption;
		}
		return go;
	}
}
