// The desktop menu scene (LoadScreen.menuLevel on Windows/OSX/Linux): PCMenuManager with its pages, PCMenuListManager
// with its side menu tree, the popup window and the soldiers' models, over the MetroData catalogue. No art: labels,
// blank sprites and box colliders where the pages' buttons sit, laid out in the 1440x1080 virtual pixels of the UI root.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Setup fills the static menuAtlas, font and uiCamera before any helper that reads them runs.
/// Sprite, Text, ScrollBar and MissionCard all read those fields, so they must only be called from
/// within Setup after those assignments.
/// </summary>
public static class Scene_PCMenu
{
	/// <summary>
	/// This is the layer Node puts every menu object on, and the only layer the UI camera's culling
	/// mask lets through.
	/// </summary>
	const int uiLayer = 5;
	/// <summary>
	/// The UI root is scaled by this amount and the UI camera has orthographic size 1, so its view
	/// is 2 world units high. For example, a y of 500 virtual pixels becomes 500 * 2 / 1080 ≈ 0.93
	/// world units, just inside the top edge.
	/// </summary>
	const float px = 2f / 1080f;	// one virtual pixel in world units
	public const string creditsText = "BREACH & CLEAR\nMIGHTY RABBIT STUDIOS\nDEVOLVER DIGITAL";	// the mobile menus' credits too

	/// <summary>
	/// These three statics are shared by the building helpers and are assigned in Setup; each Setup
	/// call overwrites them.
	/// </summary>
	static UIAtlas menuAtlas;
	static UIFont font;
	static GameObject uiCamera;

	/// <summary>
	/// The order of steps matters: the catalogue is built first, then the root and camera, then the
	/// atlas and font, which every Text and Sprite call needs. Pages come next, with stats and
	/// loadout before the squad page that links to them. Last, all pages but the splash are
	/// switched off.
	/// </summary>
	public static void Setup()
	{
		Catalogue.Equipment(Catalogue.Build());

		GameObject uiRoot = Node(null, "UI Root (2D)", 0f, 0f);
		UIRoot rootScaler = uiRoot.AddComponent<UIRoot>();
		// With automatic off, NGUI keeps the root at a fixed 1080-pixel height instead of
		// following the screen.
		rootScaler.automatic = false;
		rootScaler.manualHeight = 1080;
		uiRoot.transform.localScale = Vector3.one * px;
		uiCamera = Node(uiRoot.transform, "Camera", 0f, 0f);
		// The camera sits at world z -10 and clips from 0.1 to 20, so it sees world z from -9.9 to
		// 10. The popup's local z of -3000 is about -5.56 in the world, which puts it in front of
		// the pages and still in range.
		uiCamera.transform.position = new Vector3(0f, 0f, -10f);
		Camera cam = uiCamera.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1f;
		cam.nearClipPlane = 0.1f;
		cam.farClipPlane = 20f;
		// Depth 1 with a depth-only clear draws the UI after any lower-depth camera without wiping
		// its picture, so the soldier models seen by the model camera stay underneath.
		cam.depth = 1f;
		cam.clearFlags = CameraClearFlags.Depth;
		cam.cullingMask = 1 << uiLayer;
		uiCamera.AddComponent<UICamera>();
		Transform ui = uiRoot.transform;

		// the camera the soldiers' models are seen through
		GameObject modelCamera = new GameObject("ModelCamera");
		// Layer 10 is the one SoldierPrefab and AssetChild put the models on. The MainCamera tag
		// makes this the camera Camera.main returns.
		modelCamera.AddComponent<Camera>().cullingMask = 1 << 10;
		modelCamera.tag = "MainCamera";
		modelCamera.AddComponent<PCGunCamera>();

		// Each name here becomes a 48x48 sprite entry with no texture, so the spriteName lookups
		// made by Sprite and the pages find an entry.
		menuAtlas = Atlas("MenuAtlas", new string[] {"Blank", "UI_ICON_checkbox_checked", "UI_ICON_checkbox_unchecked",
			"BC_Icon_firstShot", "BC_Icons_arrowNext", "BC_Icons_catch", "BC_Icons_doorWedge", "BC_Icons_drawFire",
			"BC_Icons_flashbang", "BC_Icons_ghost", "BC_Icons_grenade", "BC_Icons_hold", "BC_Icons_large_med",
			"BC_Icons_moralBoost", "BC_Icons_regeneration", "BC_Icons_sniper", "BC_Icons_sprint", "BC_Icons_stabilize",
			"BC_Icons_surprise", "BC_Icons_throw", "UI_ICON_cover_full", "UI_ICON_cover_half", "UI_ICON_marksman",
			"UI_ICON_suppressingFire", "UI_Icon_suppressingFire", "MugShot_00", "MugShot_01", "MugShot_02", "MugShot_03"});
		// This single UIFont is given to every label and to all three font sizes of the list
		// manager.
		font = Engine.NewAsset("Helvetica").AddComponent<UIFont>();

		// the manager and its pages
		GameObject managerObject = Node(ui, "PCMenuManager", 0f, 0f);
		PCMenuManager manager = managerObject.AddComponent<PCMenuManager>();
		// The item atlases are built with no sprite entries at all.
		manager.gunAtlas = Atlas("GunAtlas", new string[0]);
		manager.attachmentsAtlas = Atlas("AttachmentsAtlas", new string[0]);
		manager.consumablesAtlas = Atlas("ConsumablesAtlas", new string[0]);
		manager.gearAtlas = Atlas("GearAtlas", new string[0]);
		manager.faceHeadGearAtlas = Atlas("FaceHeadGearAtlas", new string[0]);
		manager.patchesAtlas = Atlas("PatchesAtlas", new string[0]);
		// The logo label's object is stored here and also handed to the list manager as its
		// gunBroObject.
		manager.garnotixLogo = Text(managerObject.transform, "GarnotixLogo", "GARNOTIX", 200f, 0f).gameObject;
		manager.thisMenuIsBlackLeft = Sprite(managerObject.transform, "BlackLeft", "Blank", -540f, 0f);
		manager.thisMenuIsBlackRight = Node(managerObject.transform, "BlackRight", 180f, 0f).AddComponent<UITexture>();
		// The two fun lines are blank sprites 500 virtual pixels above and below the page centre.
		manager.funLines = new UISprite[] {Sprite(managerObject.transform, "FunLineTop", "Blank", 180f, 500f),
			Sprite(managerObject.transform, "FunLineBottom", "Blank", 180f, -500f)};

		// The popup window and tooltip are not kept in locals; they hang under the UI root on
		// their own.
		PopupWindow(ui);
		Tooltip(ui);
		// With a null parent, Node skips the scale and rotation reset, so the mesh holder sits at
		// the world origin outside the UI root.
		PCMenuSoldierMeshes meshes = Node(null, "PCMenuSoldierMeshes", 0f, 0f).AddComponent<PCMenuSoldierMeshes>();

		GameObject listObject = Node(Node(ui, "SideMenu", -1040f, 420f).transform, "PCMenuListManager", 348f, 0f);
		// Node placed the list manager at z 0. This line keeps its x and y but pulls it to z -1600
		// in front of the pages (about -2.96 world units).
		listObject.transform.localPosition = new Vector3(348f, 0f, -1600f);
		PCMenuListManager list = listObject.AddComponent<PCMenuListManager>();

		Transform pages = Node(ui, "Pages", 0f, 0f).transform;
		SquadCreationPage creation = CreationPage(pages);
		// The replacement page gets the list manager because its listMan field needs it; no other
		// page is given one.
		SquadReplacementPage replacement = ReplacementPage(pages, list);
		PCSquadPage squad = Page<PCSquadPage>(pages, "SquadMenu");
		PCSoldierStatsPage stats = StatsPage(pages);
		// The three market pages differ by their flags: buy is (true, false), sell is (true, true)
		// and loadout is (false, false). Only the loadout page, with isMarketplace false, gets the
		// soldier, gun-name and colour widgets.
		PCMarketplacePage market = MarketPage(pages, "MarketplaceMenu", true, false);
		PCMarketplacePage sell = MarketPage(pages, "SellbackMenu", true, true);
		PCMarketplacePage loadout = MarketPage(pages, "LoadoutMenu", false, false);
		// The squad page is filled only now, because its per-soldier buttons point at the stats
		// and loadout pages built just above.
		SquadPage(squad, stats, loadout);
		PCMissionPage mission = MissionPage(pages);
		PCTutorialPage tutorial = TutorialPage(pages);
		PCMenu settings = SettingsPage(pages);
		PCSplash splash = Page<PCSplash>(pages, "SplashMenu");
		// The splash page is the only page kept active at the end of Setup; its UITexture is added
		// with no texture.
		splash.gameObject.AddComponent<UITexture>();
		Text(splash.transform, "Title", "BREACH & CLEAR", 180f, 200f);
		splash.gameObject.SetActive(true);
		PCCreditsMenu credits = Page<PCCreditsMenu>(pages, "CreditsMenu");
		credits.creditsText = Text(credits.transform, "Credits", creditsText, 180f, 0f).transform;
		SoldierMemorialPage memorial = MemorialPage(pages);
		// Press-to-start is a child of the splash page, not of Pages, so it moves and hides with
		// the splash. It is still listed among the manager's menus.
		PCPressToStart pressToStart = Page<PCPressToStart>(splash.transform, "PressToStartMenu");
		Text(pressToStart.transform, "PressAnyKey", "PRESS ANY KEY", 180f, -200f);
		TutorialVideosPage videos = Page<TutorialVideosPage>(pages, "TutorialVideosMenu");
		videos.viewingParent = Node(videos.transform, "Videos", 0f, 0f).transform;
		videos.scrollBar = ScrollBar(videos.transform, "VideosScroll", 650f, 0f);
		Text(videos.viewingParent, "Video1", "VIDEO: PLANNING PATHS", 180f, 300f);

		// The page objects' names, such as "MissionMenu" and "SellbackMenu", are the same strings
		// the side menu's associatedMenu fields use below.
		manager.pcMenus = new PCMenu[] {creation, replacement, squad, stats, market, sell, loadout, mission, tutorial,
			settings, splash, credits, memorial, pressToStart, videos};

		// the side menu: MISSIONS, MARKETPLACE, SQUADS, TRAINING and OPTIONS, and under them the nodes that open the pages
		list.HeaderLabel = MenuLabel(listObject.transform);
		// The list manager holds the loadout and stats pages directly, apart from the manager's
		// array.
		list.loadoutScreen = loadout;
		list.statsScreen = stats;
		list.helvetica128 = font;
		list.helvetica64 = font;
		list.helvetica32 = font;
		list.gunBroObject = manager.garnotixLogo;
		// Missions is a three-level branch: a header, the TERRORIST HUNT subtitle, then a single
		// leaf whose missionDataString is Catalogue.missionList.
		PCMenuListManager.MenuNode missions = Header("MISSIONS", string.Empty,
			Subtitle("TERRORIST HUNT", Leaf("AFGHANISTAN", "MissionMenu", Catalogue.missionList)));
		PCMenuListManager.MenuNode marketplace = Header("MARKETPLACE", string.Empty,
			Leaf("BUY", "MarketplaceMenu", string.Empty), Leaf("SELL", "SellbackMenu", string.Empty));
		// SQUADS gets no children and no page; isSquads is the only thing that sets it apart.
		PCMenuListManager.MenuNode squads = Header("SQUADS", string.Empty);
		squads.isSquads = true;
		// TRAINING is the one header that names a page itself (TutorialMenu), as well as having
		// leaves.
		PCMenuListManager.MenuNode training = Header("TRAINING", "TutorialMenu",
			Leaf("TUTORIAL", "TutorialMenu", string.Empty), Leaf("VIDEOS", "TutorialVideosMenu", string.Empty));
		PCMenuListManager.MenuNode options = Header("OPTIONS", string.Empty,
			Leaf("SETTINGS", "SettingsMenu", string.Empty), Leaf("MEMORIAL", "MemorialMenu", string.Empty),
			Leaf("CREDITS", "CreditsMenu", string.Empty), Leaf("QUIT", "quit", string.Empty));
		// The root overrides some MenuNode defaults: no x offset for its children, 70 virtual
		// pixels (≈ 0.13 world units) to the first child, and full scale. Its
		// distanceBetweenChildren of 50, like the default 45, is given raw rather than multiplied
		// by px.
		PCMenuListManager.MenuNode root = MenuNode("BREACH & CLEAR", string.Empty, missions, marketplace, squads, training, options);
		root.childXOffset = 0f;
		root.distanceToFirstChild = 70f * px;
		root.distanceBetweenChildren = 50f;
		root.childLocalScale = 1f;
		list.menuElements = new PCMenuListManager.MenuNode[] {root};

		// All eight faction prefab fields point at one and the same soldier prefab.
		meshes.prefabSeal = meshes.prefabSf = meshes.prefabRangers = meshes.prefabJtf2 = meshes.prefabSAS =
			meshes.prefabKSK = meshes.prefabSpetsnaz = meshes.prefabFrozenSynapse = SoldierPrefab();

		foreach (PCMenu page in manager.pcMenus) {
			// This leaves only the splash page and press-to-start on. The next line then turns
			// press-to-start off too, so the splash is the only page still active.
			if (page != splash && page != pressToStart)
				page.gameObject.SetActive(false);
		}
		pressToStart.gameObject.SetActive(false);
	}

	// the tooltip over what the pointer rests on (a PCTooltipObject with a text): its header, text and icon
	static void Tooltip(Transform ui)
	{
		// Every visible part goes under the folder, and the folder is hidden at the end. The
		// PCTooltip object itself stays active.
		PCTooltip tooltip = Node(ui, "Tooltip", 0f, 0f).AddComponent<PCTooltip>();
		Transform folder = Node(tooltip.transform, "TooltipFolder", 0f, 0f).transform;
		tooltip.tooltipFolder = folder.gameObject;
		tooltip.toolTipBG = Sprite(folder, "TooltipBG", "Blank", 0f, 0f);
		tooltip.tooltipIcon = Sprite(folder, "TooltipIcon", "Blank", -120f, 20f);
		tooltip.tooltipHeader = Text(folder, "TooltipHeader", string.Empty, 0f, 40f);
		tooltip.tooltipBody = Text(folder, "TooltipBody", string.Empty, 0f, 0f);
		folder.gameObject.SetActive(false);
	}

	// what the tooltip is shown for while the pointer rests on it (its strings empty, as Unity serializes them); a
	// sprite's hitbox is of one unit, as NGUI sizes a sprite by its scale
	static PCTooltipObject TooltipObject(GameObject go, float width, float height)
	{
		// The hitbox is added before the tooltip component, so the collider is already present
		// when PCTooltipObject is attached.
		Hitbox(go, width, height);
		PCTooltipObject tip = go.AddComponent<PCTooltipObject>();
		Catalogue.Serialized(tip);
		return tip;
	}

	// ---- the side menu ----

	static PCBackgroundyLabel MenuLabel(Transform parent)
	{
		// The object is named "BREACH & CLEAR" but its text starts empty. It gets a 280x36 hitbox
		// and UIButtonKeys so it can take pointer and key focus.
		UILabel text = Text(parent, "BREACH & CLEAR", string.Empty, 0f, 0f);
		GameObject go = text.gameObject;
		go.transform.localPosition = Vector3.zero;
		Hitbox(go, 280f, 36f);
		go.AddComponent<UIButtonKeys>();
		PCBackgroundyLabel label = go.AddComponent<PCBackgroundyLabel>();
		label.myLabel = text;
		label.backgroundButton = Sprite(go.transform, "Background", "Blank", 0f, 0f);
		// The background sprite is created disabled; the star icon sits 150 to the right, with its
		// count label 20 further along as its child.
		label.backgroundButton.enabled = false;
		label.starIcon = Sprite(go.transform, "Star", "Blank", 150f, 0f);
		label.starCountLabel = Text(label.starIcon.transform, "StarCount", string.Empty, 20f, 0f);
		return label;
	}

	static PCMenuListManager.MenuNode MenuNode(string text, string menu, params PCMenuListManager.MenuNode[] children)
	{
		// Spacing defaults are set here: the x offset, first-child distance and displacement
		// values are multiplied by px, while distanceBetweenChildren (45) and
		// backgroundBarOverride (7) are left raw. For example, childXOffset is 30 * 2 / 1080 ≈
		// 0.056 world units.
		PCMenuListManager.MenuNode node = new PCMenuListManager.MenuNode();
		node.displayedText = text;
		node.associatedMenu = menu;
		// missionDataString starts as an empty string, never null; Leaf may replace it.
		node.missionDataString = string.Empty;
		node.children = children;
		node.childXOffset = 30f * px;
		node.distanceToFirstChild = 45f * px;
		node.childLocalScale = 0.8f;
		node.distanceBetweenChildren = 45f;
		node.displaceDistBase = 10f * px;
		node.displaceForEachChild = 36f * px;
		node.backgroundBarOverride = 7f;
		return node;
	}

	static PCMenuListManager.MenuNode Header(string text, string menu, params PCMenuListManager.MenuNode[] children)
	{
		PCMenuListManager.MenuNode node = MenuNode(text, menu, children);
		// Header only adds isHeader to the defaults.
		node.isHeader = true;
		return node;
	}

	static PCMenuListManager.MenuNode Subtitle(string text, params PCMenuListManager.MenuNode[] children)
	{
		PCMenuListManager.MenuNode node = MenuNode(text, string.Empty, children);
		// A subtitle keeps its children at scale 1 instead of the default 0.8.
		node.isSubtitle = true;
		node.childLocalScale = 1f;
		return node;
	}

	static PCMenuListManager.MenuNode Leaf(string text, string menu, string missionData)
	{
		// Called with no children, the params array is empty, so a leaf's children field is a
		// zero-length array, not null.
		PCMenuListManager.MenuNode node = MenuNode(text, menu);
		node.missionDataString = missionData;
		return node;
	}

	// ---- the popup window ----

	static PCPopupWindow PopupWindow(Transform ui)
	{
		GameObject go = Node(ui, "PopupWindow", 180f, 0f);
		// The local z of -3000 (about -5.56 world units) puts the popup in front of the pages and
		// the side menu at -1600.
		go.transform.localPosition = new Vector3(180f, 0f, -3000f);
		PCPopupWindow popup = go.AddComponent<PCPopupWindow>();
		Transform t = go.transform;

		// The popup has four parts: a silver display, a message with OK and Cancel, a purchase
		// panel and a sell panel. All four start hidden below.
		popup.silverHolder = Node(t, "PopupSilver", 0f, 200f);
		popup.silverText = Text(popup.silverHolder.transform, "PopupSilverText", string.Empty, 0f, 0f);

		popup.nonPurchaseStuff = Node(t, "PopupMessage", 0f, 0f);
		Transform m = popup.nonPurchaseStuff.transform;
		popup.headerText = Text(m, "PopupHeader", string.Empty, 0f, 120f);
		popup.bodyText = Text(m, "PopupBody", string.Empty, 0f, 60f);
		// With a target given, the button's UIButtonMessage sends ClickOK to the popup object
		// itself.
		popup.okButton = Button(m, "OK", -120f, -100f, go, "ClickOK");
		// Button returns the label's own object, so the OK button's text is read back from that
		// same object.
		popup.okText = popup.okButton.GetComponent<UILabel>();
		popup.cancelButton = Button(m, "Cancel", 120f, -100f, go, "ClickCancel");
		popup.cancelText = popup.cancelButton.GetComponent<UILabel>();

		popup.purchaseStuff = Node(t, "PopupPurchase", 0f, 0f);
		Transform p = popup.purchaseStuff.transform;
		popup.purchaseBodyText = Text(p, "PurchaseBody", string.Empty, 0f, 120f);
		popup.purchaseQtyText = Text(p, "Quantity", "1", 0f, 40f);
		popup.purchaseSilverText = Text(p, "PurchaseSilver", string.Empty, 0f, 0f);
		// The arrow backgrounds are UISprites added onto the same objects as the Fewer and More
		// button labels, with no sprite name set.
		popup.leftArrowBackground = Button(p, "Fewer", -120f, 40f, go, "QuantityDown").AddComponent<UISprite>();
		popup.rightArrowBackground = Button(p, "More", 120f, 40f, go, "QuantityUp").AddComponent<UISprite>();
		popup.purchaseButtonText = Button(p, "Purchase", -120f, -100f, go, "Purchase").GetComponent<UILabel>();
		// The CancelPurchase button is not stored; it only sends CancelPurchase to the popup.
		Button(p, "CancelPurchase", 120f, -100f, go, "CancelPurchase");

		popup.sellStuff = Node(t, "PopupSellGun", 0f, 0f);
		Transform s = popup.sellStuff.transform;
		popup.sellBodyText = Text(s, "SellBody", string.Empty, 0f, 120f);
		popup.sellSilverText = Text(s, "SellSilver", string.Empty, 0f, 60f);
		popup.gunSilverText = Text(s, "SellGunSilver", string.Empty, 0f, 200f);
		popup.sellAttachmentsText = Text(s, "SellAttachmentsText", "SELL ATTACHMENTS TOO", -60f, 0f);
		// The toggle gets no target through Button. Instead it gets a UIButtonMessage naming
		// ButtonPressed and an NGUI_GenericButton whose sendMessageTo is the popup, the same
		// wiring the settings buttons use.
		GameObject toggle = Button(s, "AttachmentsToggle", 150f, 0f, null, null);
		toggle.AddComponent<UIButtonMessage>().functionName = "ButtonPressed";
		toggle.AddComponent<NGUI_GenericButton>().sendMessageTo = go;
		// The tick is a child of the toggle, 120 to its left, and starts on the unchecked sprite.
		popup.sellAttachmentsToggle = Sprite(toggle.transform, "AttachmentsTick", "UI_ICON_checkbox_unchecked", -120f, 0f);
		Button(s, "SellGun", -120f, -100f, go, "SellGun");
		// Cancelling a sale sends CancelPurchase, the same function as cancelling a purchase.
		Button(s, "CancelSell", 120f, -100f, go, "CancelPurchase");

		// All four parts are switched off, so the popup shows nothing until its own code turns a
		// part on.
		popup.silverHolder.SetActive(false);
		popup.nonPurchaseStuff.SetActive(false);
		popup.purchaseStuff.SetActive(false);
		popup.sellStuff.SetActive(false);
		return popup;
	}

	// ---- the squad pages ----

	static SquadCreationPage CreationPage(Transform pages)
	{
		SquadCreationPage page = Page<SquadCreationPage>(pages, "SquadCreationMenu");
		Transform t = page.transform;
		// The cancel button uses CompleteSquadButton with cancel set to true, rather than its own
		// button type.
		page.cancelButton = Button(t, "CancelCreation", 600f, -480f, null, null);
		page.cancelButton.AddComponent<CompleteSquadButton>().creationPage = page;
		page.cancelButton.GetComponent<CompleteSquadButton>().cancel = true;

		// Each of the four squads is made in both groups with squadType i + 1 (1 to 4), at y 300,
		// 240, 180 and 120. Only the FrozenSynapse group gets a fifth row, PETROV'S SHARD, with
		// squadType 8 at y 60.
		string[] squadNames = {"SEALS", "SPECIAL FORCES", "ARMY RANGERS", "JTF2"};
		page.squadOptionGroup = Node(t, "SquadChoices", 0f, 0f);
		page.squadOptionGroupFrozenSynapse = Node(t, "SquadChoicesFrozenSynapse", 0f, 0f);
		for (int i = 0; i < squadNames.Length; i++) {
			SquadChoice(page, page.squadOptionGroup.transform, squadNames[i], i + 1, i);
			SquadChoice(page, page.squadOptionGroupFrozenSynapse.transform, squadNames[i], i + 1, i);
		}
		SquadChoice(page, page.squadOptionGroupFrozenSynapse.transform, "PETROV'S SHARD", 8, squadNames.Length);

		// The assignment inside the parentheses stores the group on the page and then takes its
		// transform.
		Transform portraits = (page.portraitOptionGroup = Node(t, "PortraitChoices", 0f, 0f)).transform;
		// The four portraits sit at x -200, 0, 200 and 400.
		for (int i = 0; i < 4; i++)
			Button(portraits, "Portrait" + (i + 1), -200f + 200f * i, 300f, null, null).AddComponent<PortraitChoiceButton>().creationPage = page;
		// Indices come from GetComponentsInChildren order, which follows the creation order here,
		// so Portrait1 gets index 0.
		SetPortraitIndices(portraits);

		// With replacement null, ClassChoices and NameChoices fill only the creation page's
		// fields.
		ClassChoices(t, page, null);
		NameChoices(t, page, null);

		Transform overview = (page.overviewGroup = Node(t, "Overview", 0f, 0f)).transform;
		page.silhouetteHolders = Silhouettes(overview, page, null);
		page.squadNameButton = Button(overview, "SquadName", 180f, 400f, null, null).AddComponent<PCNameSquadButton>();
		page.squadNameButton.creationPage = page;
		page.squadNameButton.nameLabel = page.squadNameButton.GetComponent<UILabel>();
		// The squad name allows up to 30 characters, against 20 for each part of a soldier's name.
		NameInput(page.squadNameButton.gameObject, 30);
		page.completeButton = Button(overview, "CompleteSquad", 400f, -480f, null, null);
		page.completeButton.AddComponent<CompleteSquadButton>().creationPage = page;
		return page;
	}

	static void SquadChoice(SquadCreationPage page, Transform group, string name, int squadType, int row)
	{
		// Row is the slot index, so row 4 lands at y = 300 - 60 * 4 = 60.
		SquadChoiceButton button = Button(group, name, 180f, 300f - 60f * row, null, null).AddComponent<SquadChoiceButton>();
		button.creationPage = page;
		button.squadType = squadType;
	}

	static void SetPortraitIndices(Transform portraits)
	{
		PortraitChoiceButton[] buttons = portraits.GetComponentsInChildren<PortraitChoiceButton>();
		for (int i = 0; i < buttons.Length; i++)
			buttons[i].portraitIndex = i;
	}

	/// <summary>
	/// A class's position here is its classIndex. The perk and skill arrays in ClassChoices use the
	/// same order.
	/// </summary>
	static string[] classNames = {"FT LEADER", "WEAPONS SGT", "BREACHER", "MEDIC", "DIR ACTION", "INTELLIGENCE"};

	// the class choice of the creation and replacement pages
	static void ClassChoices(Transform t, SquadCreationPage creation, SquadReplacementPage replacement)
	{
		// Each caller gets its own group, so the creation and replacement pages never share class
		// buttons.
		GameObject group = Node(t, "ClassChoices", 0f, 0f);
		UISprite[] toggles = new UISprite[classNames.Length];
		for (int i = 0; i < classNames.Length; i++) {
			// The class buttons are stacked 60 apart from y 300 down to y 0 at x -200, each with a
			// "Chosen" sprite 120 to its left.
			GameObject b = Button(group.transform, classNames[i], -200f, 300f - 60f * i, null, null);
			ClassChoiceButton choice = b.AddComponent<ClassChoiceButton>();
			choice.creationPage = creation;
			choice.replacementPage = replacement;
			choice.classIndex = i;
			toggles[i] = Sprite(b.transform, "Chosen", "Blank", -120f, 0f);
		}
		GameObject box = Node(group.transform, "ClassBox", 250f, 0f);
		GameObject confirm = Button(group.transform, "ConfirmClass", 250f, -300f, null, null);
		// The confirm button is also a ClassChoiceButton, with confirm set and classIndex left at
		// its default.
		ClassChoiceButton confirmChoice = confirm.AddComponent<ClassChoiceButton>();
		confirmChoice.creationPage = creation;
		confirmChoice.replacementPage = replacement;
		confirmChoice.confirm = true;
		// The three arrays have six entries each, matched by index to classNames; for example,
		// index 2 (BREACHER) gets Explosives expert, Throw & Go and Catch.
		string[] perks = {"Cohesion boost to teammates nearby", "Suppression expert", "Explosives expert", "Medpacks heal more", "Intimidates enemies", "Spots enemies around him"};
		string[] skills1 = {"Draw Fire", "Suppressing Fire", "Throw & Go", "Stabilize", "Sprint", "Door Wedge"};
		string[] skills2 = {"Morale Boost", "Surprise", "Catch", "Regeneration", "First Shot", "Ghost"};
		UILabel className = Text(box.transform, "ClassName", string.Empty, 0f, 150f);
		UILabel perk = Text(box.transform, "ClassPerk", string.Empty, 0f, 90f);
		UILabel skill1 = Text(box.transform, "ClassSkill1", string.Empty, 0f, 30f);
		UILabel skill2 = Text(box.transform, "ClassSkill2", string.Empty, 0f, -30f);
		UISprite icon1 = Sprite(box.transform, "SkillIcon1", "Blank", -150f, 30f);
		UISprite icon2 = Sprite(box.transform, "SkillIcon2", "Blank", -150f, -30f);
		// One of the two pages must be given. With creation null, the else branch uses
		// replacement, so passing both as null would fail there.
		if (creation != null) {
			creation.classOptionGroup = group;
			creation.classToggles = toggles;
			creation.boxClassName = className; creation.boxClassPerk = perk; creation.boxClassSkill1 = skill1; creation.boxClassSkill2 = skill2;
			creation.skillIcon1 = icon1; creation.skillIcon2 = icon2;
			creation.classPerks = perks; creation.classSkills1 = skills1; creation.classSkills2 = skills2;
			creation.confirmClassButton = confirm;
		} else {
			replacement.classOptionGroup = group;
			replacement.classToggles = toggles;
			replacement.boxClassName = className; replacement.boxClassPerk = perk; replacement.boxClassSkill1 = skill1; replacement.boxClassSkill2 = skill2;
			replacement.skillIcon1 = icon1; replacement.skillIcon2 = icon2;
			replacement.classPerks = perks; replacement.classSkills1 = skills1; replacement.classSkills2 = skills2;
			replacement.confirmClassButton = confirm;
			// Only the replacement page is given the class box as bigBox.
			replacement.bigBox = box;
		}
	}

	// the soldier's name fields of the creation and replacement pages: click one, type, Return
	static void NameChoices(Transform t, SquadCreationPage creation, SquadReplacementPage replacement)
	{
		GameObject group = Node(t, "NameChoices", 0f, 0f);
		PCFirstNameSoldierButton first = Button(group.transform, "FirstName", 0f, 200f, null, null).AddComponent<PCFirstNameSoldierButton>();
		first.creationPage = creation;
		first.replacementPage = replacement;
		first.nameLabel = first.GetComponent<UILabel>();
		// Each name part allows up to 20 characters; the save button links to both pages the same
		// way.
		NameInput(first.gameObject, 20);
		PCLastNameSoldierButton last = Button(group.transform, "LastName", 360f, 200f, null, null).AddComponent<PCLastNameSoldierButton>();
		last.creationPage = creation;
		last.replacementPage = replacement;
		last.nameLabel = last.GetComponent<UILabel>();
		NameInput(last.gameObject, 20);
		SaveCurrSoldierButton save = Button(group.transform, "SaveSoldier", 180f, 0f, null, null).AddComponent<SaveCurrSoldierButton>();
		save.creationPage = creation;
		save.replacementPage = replacement;
		if (creation != null) {
			creation.nameOptionGroup = group;
			creation.firstNameButton = first;
			creation.lastNameButton = last;
		} else {
			replacement.nameOptionGroup = group;
			replacement.firstNameButton = first;
			replacement.lastNameButton = last;
		}
	}

	static void NameInput(GameObject button, int maxChars)
	{
		// The input edits the button's own label and reports FinishKeyboardInput to the button
		// itself, so each name button handles its own finished text.
		UIInput input = button.AddComponent<UIInput>();
		input.label = button.GetComponent<UILabel>();
		input.eventReceiver = button;
		input.functionName = "FinishKeyboardInput";
		input.maxChars = maxChars;
	}

	static SilhouetteHolder[] Silhouettes(Transform overview, SquadCreationPage creation, SquadReplacementPage replacement)
	{
		SilhouetteHolder[] holders = new SilhouetteHolder[4];
		for (int i = 0; i < 4; i++) {
			// The four edit buttons sit at x -200, 50, 300 and 550. Button would label
			// "EditSoldier1" as "EDIT SOLDIER 1", so the next line replaces that with "EDIT".
			GameObject b = Button(overview, "EditSoldier" + (i + 1), -200f + 250f * i, -250f, null, null);
			b.GetComponent<UILabel>().text = "EDIT";
			SoldierEditButton edit = b.AddComponent<SoldierEditButton>();
			edit.creationPage = creation;
			edit.replacementPage = replacement;
			// soldierNum is 0-based here, while the squad page's PCCycleSquadMember.soldier is
			// 1-based.
			edit.soldierNum = i;
			// Each SilhouetteHolder sits on its edit button, with the silhouette texture, warning
			// sprite and label as children above it.
			holders[i] = b.AddComponent<SilhouetteHolder>();
			holders[i].silhouetteGuy = Node(b.transform, "Silhouette", 0f, 150f).AddComponent<UITexture>();
			holders[i].warningIcon = Sprite(b.transform, "Incomplete", "Blank", 0f, 100f);
			holders[i].label = Text(b.transform, "Soldier" + (i + 1), string.Empty, 0f, 50f);
		}
		return holders;
	}

	static SquadReplacementPage ReplacementPage(Transform pages, PCMenuListManager list)
	{
		// The replacement page reuses the portrait, class, name and silhouette builders, but has
		// no squad choices and no squad-name field.
		SquadReplacementPage page = Page<SquadReplacementPage>(pages, "SquadReplacementMenu");
		Transform t = page.transform;
		page.listMan = list;
		Text(t, "ReplacementTitle", "SOLDIERS WERE LOST. RECRUIT THEIR REPLACEMENTS.", 180f, 450f);
		Transform portraits = (page.portraitOptionGroup = Node(t, "PortraitChoices", 0f, 0f)).transform;
		for (int i = 0; i < 4; i++)
			Button(portraits, "Portrait" + (i + 1), -200f + 200f * i, 300f, null, null).AddComponent<PortraitChoiceButton>().replacementPage = page;
		SetPortraitIndices(portraits);
		ClassChoices(t, null, page);
		NameChoices(t, null, page);
		Transform overview = (page.overviewGroup = Node(t, "Overview", 0f, 0f)).transform;
		page.silhouetteHolders = Silhouettes(overview, null, page);
		page.completeButton = Button(overview, "SaveReplacements", 400f, -480f, null, null);
		// CompleteSquadButton links here to the replacement page instead of a creation page.
		page.completeButton.AddComponent<CompleteSquadButton>().replacementPage = page;
		return page;
	}

	static void SquadPage(PCSquadPage page, PCSoldierStatsPage stats, PCMarketplacePage loadout)
	{
		Transform t = page.transform;
		page.squadNameLabel = Text(t, "SquadNameLabel", string.Empty, 180f, 450f);
		page.soldierLabels = new UILabel[4];
		page.soldierLabels2 = new UILabel[4];
		for (int i = 0; i < 4; i++) {
			// The soldiers' columns sit at x -250, 20, 290 and 560.
			float x = -250f + 270f * i;
			page.soldierLabels[i] = Text(t, "Soldier" + (i + 1) + "Name", string.Empty, x, -250f);
			page.soldierLabels2[i] = Text(t, "Soldier" + (i + 1) + "Info", string.Empty, x, -300f);
			PCCycleSquadMember toStats = Button(t, "Stats" + (i + 1), x, -370f, null, null).AddComponent<PCCycleSquadMember>();
			toStats.page = stats;
			// The same PCCycleSquadMember type opens either the stats page or the loadout page,
			// depending only on the page it is given.
			toStats.soldier = i + 1;
			PCCycleSquadMember toLoadout = Button(t, "Loadout" + (i + 1), x, -430f, null, null).AddComponent<PCCycleSquadMember>();
			toLoadout.page = loadout;
			toLoadout.soldier = i + 1;
		}
		page.activeSquadButton = Button(t, "MakeActive", 100f, -490f, null, null);
		page.activeSquadButton.AddComponent<MakeActiveSquadButton>().squadPage = page;
		page.deleteSquadButton = Button(t, "DeleteSquad", 400f, -490f, null, null);
		page.deleteSquadButton.AddComponent<DeleteSquadButton>().squadPage = page;
	}

	static PCSoldierStatsPage StatsPage(Transform pages)
	{
		PCSoldierStatsPage page = Page<PCSoldierStatsPage>(pages, "SoldierStatsMenu");
		GameObject go = page.gameObject;
		Transform t = page.transform;
		page.theManZone = Node(t, "TheManZone", -200f, -100f).transform;
		page.manLabel = Text(t, "ManName", string.Empty, 180f, 470f);
		page.manLabel2 = Text(t, "ManClass", string.Empty, 180f, 420f);
		page.skillPointsRemaining = Text(t, "SkillPoints", string.Empty, 300f, 360f);
		page.lifetimeKills = Text(t, "Kills", string.Empty, -250f, -400f);
		page.lifetimeAssists = Text(t, "Assists", string.Empty, -100f, -400f);
		page.lifetimeDmgTaken = Text(t, "DamageTaken", string.Empty, 50f, -400f);
		page.lifetimeSpecialActions = Text(t, "SpecialActions", string.Empty, 200f, -400f);

		// The two arrays are index-aligned, and the six text and bar fields are assigned from
		// index 0 to 5 in this same order below.
		string[] stat = {"Accuracy", "Evasion", "Health", "Reaction", "Special", "Speed"};
		AttributeEnum[] attribute = {AttributeEnum.accuracy, AttributeEnum.evasion, AttributeEnum.health, AttributeEnum.reaction, AttributeEnum.special, AttributeEnum.speed};
		UILabel[] texts = new UILabel[6];
		UISprite[] bars = new UISprite[6];
		UISprite[] bars2 = new UISprite[6];
		for (int i = 0; i < 6; i++) {
			// The rows run from y 280 down to y -70, 70 apart.
			float y = 280f - 70f * i;
			texts[i] = Text(t, stat[i] + "Text", string.Empty, 300f, y);
			bars[i] = Sprite(t, stat[i] + "Bar", "Blank", 480f, y);
			bars2[i] = Sprite(t, stat[i] + "NewBar", "Blank", 480f, y);
			for (int plus = 0; plus < 2; plus++) {
				// Minus sits at x 100 and plus at x 660 in each row, with names such as
				// "AccuracyMinus" and "AccuracyPlus".
				PCStatsMinPlusButton b = Button(t, stat[i] + (plus == 1 ? "Plus" : "Minus"), plus == 1 ? 660f : 100f, y, null, null).AddComponent<PCStatsMinPlusButton>();
				b.statType = attribute[i];
				b.isPlus = plus == 1;
				b.statsPage = page;
			}
		}
		page.accuracyText = texts[0]; page.evasionText = texts[1]; page.healthText = texts[2];
		page.reactionTimeText = texts[3]; page.specialText = texts[4]; page.speedText = texts[5];
		page.accuracyBar = bars[0]; page.evasionBar = bars[1]; page.healthBar = bars[2];
		page.reactionTimeBar = bars[3]; page.specialBar = bars[4]; page.speedBar = bars[5];
		page.accuracyBar2 = bars2[0]; page.evasionBar2 = bars2[1]; page.healthBar2 = bars2[2];
		page.reactionTimeBar2 = bars2[3]; page.specialBar2 = bars2[4]; page.speedBar2 = bars2[5];
		// Only the Special row's text gets a tooltip, with a 200x40 hitbox.
		page.specTooltipObj = TooltipObject(texts[4].gameObject, 200f, 40f);

		page.perkIcons = new UISprite[4];
		page.perkTooltips = new PCTooltipObject[4];
		page.perkLvls = new UILabel[4];
		for (int i = 0; i < 4; i++) {
			// The perk icons sit at x -300, -210, -120 and -30. Their level labels read LVL 5, 10,
			// 15 and 20.
			page.perkIcons[i] = Sprite(t, "Perk" + (i + 1), "Blank", -300f + 90f * i, -300f);
			page.perkTooltips[i] = TooltipObject(page.perkIcons[i].gameObject, 1f, 1f);
			page.perkLvls[i] = Text(page.perkIcons[i].transform, "PerkLevel" + (i + 1), "LVL " + (5 + 5 * i), 0f, -40f);
		}
		page.tacticIcons = new UISprite[2];
		page.tacticTooltips = new PCTooltipObject[2];
		page.tacticLvls = new UILabel[2];
		for (int i = 0; i < 2; i++) {
			page.tacticIcons[i] = Sprite(t, "Tactic" + (i + 1), "Blank", 100f + 90f * i, -300f);
			page.tacticTooltips[i] = TooltipObject(page.tacticIcons[i].gameObject, 1f, 1f);
			// The two tactic icons follow at x 100 and 190, with the levels LVL 1 and LVL 30.
			page.tacticLvls[i] = Text(page.tacticIcons[i].transform, "TacticLevel" + (i + 1), i == 0 ? "LVL 1" : "LVL 30", 0f, -40f);
		}

		// Apply and Back send applyButton and backButton to the stats page object. Apply also gets
		// a scale effect and a UISprite background.
		GameObject apply = Button(t, "Apply", 500f, -480f, go, "applyButton");
		apply.AddComponent<UIButtonScale>();
		page.applyButtonBackground = apply.AddComponent<UISprite>();
		Button(t, "Back", 200f, -480f, go, "backButton");
		// Both arrows cycle within this stats page. Only prevMan sets forward to false; nextMan
		// keeps its default.
		page.prevMan = Button(t, "PrevMan", -330f, 470f, null, null).AddComponent<PCCycleSquadMember>();
		page.prevMan.page = page;
		page.prevMan.forward = false;
		page.nextMan = Button(t, "NextMan", -100f, 470f, null, null).AddComponent<PCCycleSquadMember>();
		page.nextMan.page = page;
		return page;
	}

	// ---- the marketplace and loadout pages ----

	static PCMarketplacePage MarketPage(Transform pages, string name, bool isMarketplace, bool isSellback)
	{
		PCMarketplacePage page = Page<PCMarketplacePage>(pages, name);
		page.isMarketplace = isMarketplace;
		page.isSellback = isSellback;
		Transform t = page.transform;

		page.tabButtons = Node(t, "TabButtons", 0f, 0f);
		// The three tab buttons sit in a row at y 470, at x -250, -20 and 210.
		Button(page.tabButtons.transform, "WeaponsTab", -250f, 470f, null, null).AddComponent<PCMarketplaceWeaponsTabButton>().marketPage = page;
		Button(page.tabButtons.transform, "GearTab", -20f, 470f, null, null).AddComponent<PCMarketplaceGearTabButton>().marketPage = page;
		Button(page.tabButtons.transform, "ConsumablesTab", 210f, 470f, null, null).AddComponent<PCMarketplaceConsumablesTabButton>().marketPage = page;

		// The sub-tab buttons are made without a parent here; Tab reparents them and lays them
		// out.
		page.weaponsTab = Tab<PCMarketplaceWeaponTab>(t, "WeaponsButtons", page, new PCMarketplaceButton[] {
			SubTab<PCMarketplaceGunsButton>("Guns"), SubTab<PCMarketplaceSuppressorsButton>("Suppressors"),
			SubTab<PCMarketplaceTriggersButton>("Triggers"), SubTab<PCMarketplaceGripsButton>("Grips"),
			SubTab<PCMarketplaceIRDevicesButton>("IRDevices"), SubTab<PCMarketplaceLightsButton>("Lights"),
			SubTab<PCMarketplaceGasSystemsButton>("GasSystems")});
		page.gearTab = Tab<PCMarketplaceGearTab>(t, "GearButtons", page, new PCMarketplaceButton[] {
			SubTab<PCMarketplaceClothesButton>("Clothes"), SubTab<PCMarketplaceVestsButton>("Vests"),
			SubTab<PCMarketplaceHeadgearButton>("Headgear"), SubTab<PCMarketplaceFacegearButton>("Facegear")});
		// On the buy and sell pages the single consumable button is named "Consumables". On the
		// loadout page it is ConsumableSlot1 and gets a second slot, and only the first has
		// invSlotOne set.
		PCMarketplaceConsumableButton slot1 = SubTab<PCMarketplaceConsumableButton>(isMarketplace ? "Consumables" : "ConsumableSlot1");
		slot1.invSlotOne = true;
		page.consumablesTab = Tab<PCMarketplaceConsumablesTab>(t, "ConsumablesButtons", page, isMarketplace
			? new PCMarketplaceButton[] {slot1} : new PCMarketplaceButton[] {slot1, SubTab<PCMarketplaceConsumableButton>("ConsumableSlot2")});

		page.cardsPanel = Node(t, "Cards", 0f, 0f);
		// BackToTabs takes the same spot (-250, 470) as the weapons tab button.
		Button(page.cardsPanel.transform, "BackToTabs", -250f, 470f, null, null).AddComponent<PCMarketplaceBackButton>().marketPage = page;
		page.cardGrid = Node(page.cardsPanel.transform, "CardGrid", -250f, 380f).transform;
		// Spacing and cards per row are stored for the page's own card layout from CardGrid; no
		// cards are created here.
		page.cardSpacing = new Vector2(210f, -110f);
		page.cardsPerRow = 3;
		// Each market page gets its own card prefab, bound to that page.
		page.cardPrefab = CardPrefab(page);

		page.silverLabel = Text(t, "Silver", string.Empty, 550f, 500f);
		page.itemNameLabel = Text(t, "ItemName", string.Empty, 550f, 400f);
		page.itemDescLabel = Text(t, "ItemDescription", string.Empty, 550f, 350f);
		page.itemPriceLabel = Text(t, "ItemPrice", string.Empty, 550f, 300f);
		page.statDisplays = new PCMenuStatDisplay[5];
		for (int i = 0; i < 5; i++) {
			// The five stat rows run from y 240 down to y 80, 40 apart. Each carries a 300x30
			// tooltip hitbox and three bars at the same spot.
			GameObject d = Node(t, "Stat" + (i + 1), 550f, 240f - 40f * i);
			TooltipObject(d, 300f, 30f);
			PCMenuStatDisplay display = d.AddComponent<PCMenuStatDisplay>();
			display.nameLabel = Text(d.transform, "Stat" + (i + 1) + "Name", string.Empty, -80f, 0f);
			display.valueLabel = Text(d.transform, "Stat" + (i + 1) + "Value", string.Empty, 80f, 0f);
			display.standardBar = Node(d.transform, "Bar", 0f, -15f).transform;
			display.greenBar = Node(d.transform, "GreenBar", 0f, -15f).transform;
			display.redBar = Node(d.transform, "RedBar", 0f, -15f).transform;
			page.statDisplays[i] = display;
		}

		if (!isMarketplace) {
			page.soldierLabel = Text(t, "SoldierName", string.Empty, 550f, 20f);
			page.theManZone = Node(t, "TheManZone", 550f, -300f).transform;
			page.gunNameButton = Button(t, "GunName", 550f, -40f, null, null).AddComponent<PCNameGunButton>();
			page.gunNameButton.loadoutMenu = page;
			page.gunNameButton.nameLabel = page.gunNameButton.GetComponent<UILabel>();
			// A gun's name allows up to 22 characters.
			NameInput(page.gunNameButton.gameObject, 22);
			string[] pieces = {"ColorGun", "ColorUniform", "ColorVest", "ColorHelmet"};
			// The pieces and types arrays are index-aligned, so ColorVest edits BodyArmor. The
			// four buttons sit at x -250, -20, 210 and 440.
			EquipmentPiece.EquipmentType[] types = {EquipmentPiece.EquipmentType.Gun, EquipmentPiece.EquipmentType.Uniform, EquipmentPiece.EquipmentType.BodyArmor, EquipmentPiece.EquipmentType.Helmet};
			for (int i = 0; i < pieces.Length; i++) {
				PCColorPickerButton b = Button(t, pieces[i], -250f + 230f * i, -400f, null, null).AddComponent<PCColorPickerButton>();
				b.marketPage = page;
				b.equipmentType = types[i];
			}
			page.colorPicker = ColorPicker(t);
		}
		return page;
	}

	static T SubTab<T>(string name) where T : PCMarketplaceButton
	{
		// With a null parent, Node skips the scale and rotation reset. Tab sets both the parent
		// and the scale afterwards.
		GameObject go = Button(null, name, 0f, 0f, null, null);
		return go.AddComponent<T>();
	}

	static T Tab<T>(Transform t, string name, PCMarketplacePage page, PCMarketplaceButton[] buttons) where T : PCMarketplaceTab
	{
		GameObject go = Node(t, name, 0f, 0f);
		T tab = go.AddComponent<T>();
		tab.marketplacePage = page;
		tab.buttonHolder = go;
		tab.subTabs = buttons;
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].marketPage = page;
			buttons[i].transform.parent = go.transform;
			// There are three buttons per row, 230 apart, with rows 70 apart. For example, i = 4
			// gives x = -250 + 230 * 1 = -20 and y = 380 - 70 * 1 = 310, and the seven weapon
			// sub-tabs fill three rows.
			buttons[i].transform.localPosition = new Vector3(-250f + 230f * (i % 3), 380f - 70f * (i / 3), 0f);
			// Setting transform.parent keeps the world scale of 1. Under the root's px scale that
			// would become a local scale of 1080 / 2 = 540, so it is reset to one.
			buttons[i].transform.localScale = Vector3.one;
		}
		return tab;
	}

	// the card a marketplace page copies for each item it lists
	static PCMarketplaceItemCard CardPrefab(PCMarketplacePage page)
	{
		GameObject go = Engine.NewAsset("Card");
		// The card does not come from Node, so its layer is set by hand; the children made through
		// Sprite and Text get theirs from Node.
		go.layer = uiLayer;
		go.AddComponent<UIButtonScale>();
		PCMarketplaceItemCard card = go.AddComponent<PCMarketplaceItemCard>();
		card.marketPage = page;
		card.sprite = Sprite(go.transform, "Icon", "Blank", 0f, 10f);
		card.label = Text(go.transform, "Item", string.Empty, 0f, -30f);
		card.lockedLabel = Text(go.transform, "Locked", string.Empty, 0f, 0f);
		card.lockedStarsCountLabel = Text(go.transform, "StarsNeeded", string.Empty, 40f, 0f);
		card.lockedStar = Sprite(go.transform, "LockedStar", "Blank", 60f, 0f);
		card.wrench = Sprite(go.transform, "Wrench", "Blank", 80f, 30f);
		// The whole card carries the tooltip, with a 190x90 hitbox.
		card.toolTip = TooltipObject(go, 190f, 90f);
		card.myHighlight = Node(go.transform, "Highlight", 0f, 0f);
		return card;
	}

	static PCColorPicker ColorPicker(Transform t)
	{
		GameObject go = Node(t, "ColorPicker", 0f, 0f);
		PCColorPicker picker = go.AddComponent<PCColorPicker>();
		// The three sliders sit at x 450, at y -220, -270 and -320.
		picker.hSlider = Slider(go.transform, "Hue", -220f);
		picker.sSlider = Slider(go.transform, "Saturation", -270f);
		picker.bSlider = Slider(go.transform, "Brightness", -320f);
		picker.pvLabel = Text(go.transform, "ColorValue", string.Empty, 400f, -420f);
		// There are ten preset colours, set out below as two rows of five swatches.
		Color[] colors = {new Color(0.31f, 0.4f, 0.29f), new Color(0.75f, 0.71f, 0.52f), new Color(0.72f, 0.31f, 0.31f),
			new Color(0.52f, 0.67f, 0.75f), new Color(0.2f, 0.2f, 0.2f), new Color(0.45f, 0.35f, 0.2f), new Color(0.1f, 0.15f, 0.3f),
			new Color(0.6f, 0.6f, 0.6f), new Color(0.3f, 0.3f, 0.15f), Color.white};
		picker.defaultColors = colors;
		picker.swatchList = new List<GameObject>();
		for (int i = 0; i < colors.Length; i++) {
			// Swatches use an 80x40 hitbox instead of the default 200x50. For example, i = 7 lands
			// at x = -250 + 100 * 2 = -50 and y = -200 - 60 * 1 = -260.
			GameObject s = Button(go.transform, "Swatch" + (i + 1), -250f + 100f * (i % 5), -200f - 60f * (i / 5), null, null, 80f, 40f);
			PCColorPickerSwatch swatch = s.AddComponent<PCColorPickerSwatch>();
			swatch.colorPicker = picker;
			swatch.borderSprite = Sprite(s.transform, "Border", "Blank", 0f, 0f);
			swatch.colorBlockSprite = Sprite(s.transform, "Color", "Blank", 0f, 0f);
			picker.swatchList.Add(s);
			// The first swatch is the picker's default.
			if (i == 0)
				picker.defaultSwatch = swatch;
		}
		// These three buttons send their functions to the picker's own object.
		Button(go.transform, "UseSwatch", -250f, -330f, go, "useSelectedSwatchColor");
		Button(go.transform, "SaveSwatch", -30f, -330f, go, "overwriteSelectedSwatch");
		Button(go.transform, "DefaultColor", 190f, -330f, go, "useDefaultColor");
		picker.selectionIcon = Sprite(go.transform, "ColorSelection", "Blank", 0f, 0f);
		return picker;
	}

	// a horizontal slider of the colour picker, its handle moving along its bar on the right panel
	static PCScrollBar Slider(Transform picker, string name, float y)
	{
		// The bar holder carries the x and y position; the scroll bar sits at that holder's origin
		// and moves along x.
		PCScrollBar bar = ScrollBar(Node(picker, name + "Bar", 450f, y).transform, name, 0f, 0f);
		bar.usesXAxis = true;
		return bar;
	}

	// ---- the mission and tutorial pages ----

	static string[] difficulties = {"EASY", "MEDIUM", "HARD", "ELITE"};

	static UIPopupList Popup(Transform t, string name, float x, float y, string[] items, GameObject receiver)
	{
		GameObject go = Button(t, name, x, y, null, null);
		UIPopupList popup = go.AddComponent<UIPopupList>();
		// The items are copied into a new list, so later changes to the passed array do not reach
		// the popup.
		popup.items = new List<string>(items);
		popup.textLabel = go.GetComponent<UILabel>();
		// The UAV popup is given a null receiver; only the difficulty popup reports to the mission
		// page.
		popup.eventReceiver = receiver;
		return popup;
	}

	static PCMissionPage MissionPage(Transform pages)
	{
		PCMissionPage page = Page<PCMissionPage>(pages, "MissionMenu");
		Transform t = page.transform;
		page.missionImage = Node(t, "MissionImage", 400f, 250f).AddComponent<UITexture>();
		page.missionLabel = Text(t, "MissionName", string.Empty, 400f, 100f);
		page.briefingLabel = Text(t, "Briefing", string.Empty, 400f, 40f);
		page.difficultyPopup = Popup(t, "Difficulty", 300f, -150f, difficulties, page.gameObject);
		page.uavPopup = Popup(t, "UAV", 550f, -150f, new string[] {"UAV OFF", "UAV ON"}, null);
		page.missionCards = new PCMenuMissionCard[3];
		// The three mission cards run down the left side at y 350, 170 and -10.
		for (int i = 0; i < page.missionCards.Length; i++)
			page.missionCards[i] = MissionCard(t, "Mission" + (i + 1), -200f, 350f - 180f * i, page);
		// StartMission sends startMission to the mission page; the tutorial's start button below
		// sends the same function to its own page.
		Button(t, "StartMission", 450f, -450f, page.gameObject, "startMission");
		return page;
	}

	static PCMenuMissionCard MissionCard(Transform t, string name, float x, float y, PCMissionPage page)
	{
		GameObject go = Node(t, name, x, y);
		// Each card is its own 300x150 hitbox with a scale effect.
		Hitbox(go, 300f, 150f);
		go.AddComponent<UIButtonScale>();
		PCMenuMissionCard card = go.AddComponent<PCMenuMissionCard>();
		card.missionImage = Node(go.transform, "Image", 0f, 20f).AddComponent<UITexture>();
		// The card's background is a UISprite on the card object itself, given the menu atlas but
		// no sprite name.
		card.background = go.AddComponent<UISprite>();
		card.background.atlas = menuAtlas;
		card.missionNameTxt = Text(go.transform, name + "Name", string.Empty, 0f, -40f);
		card.missionPage = page;
		card.lockedGroup = Node(go.transform, "Locked", 0f, 0f);
		Text(card.lockedGroup.transform, "LockedText", "LOCKED", 0f, 0f);
		card.starsRequiredLabel = Text(card.lockedGroup.transform, "StarsRequired", string.Empty, 0f, -30f);
		return card;
	}

	static PCTutorialPage TutorialPage(Transform pages)
	{
		PCTutorialPage page = Page<PCTutorialPage>(pages, "TutorialMenu");
		Transform t = page.transform;
		// The tutorial page fills its texts in advance and has no mission cards or popups.
		page.isTutorial = true;
		page.missionImage = Node(t, "MissionImage", 400f, 250f).AddComponent<UITexture>();
		page.missionLabel = Text(t, "MissionName", "TRAINING: THE KILL HOUSE", 400f, 100f);
		page.briefingLabel = Text(t, "Briefing", "Learn to plan your squad's paths, breach a door and clear a room.", 400f, 40f);
		Button(t, "StartTutorial", 450f, -450f, page.gameObject, "startMission");
		return page;
	}

	// ---- settings, credits, memorial ----

	static PCMenu SettingsPage(Transform pages)
	{
		PCMenu page = Page<PCMenu>(pages, "SettingsMenu");
		Transform t = page.transform;
		GameObject settingsObject = Node(t, "PcSettings", 0f, 0f);
		// The settings component is on a child of the page, and every settings button reports to
		// that child rather than to the page.
		MetroPcSettings settings = settingsObject.AddComponent<MetroPcSettings>();
		settings.resolutionText = Mesh3DText(settingsObject.transform, "Resolution", 180f, 400f);
		settings.antiAliasingText = Mesh3DText(settingsObject.transform, "AntiAliasing", 180f, 330f);
		settings.fullscreenToggle = Sprite(settingsObject.transform, "FullscreenTick", "UI_ICON_checkbox_unchecked", 180f, 260f);
		settings.vsyncToggle = Sprite(settingsObject.transform, "VsyncTick", "UI_ICON_checkbox_unchecked", 180f, 190f);
		settings.shadowsToggle = Sprite(settingsObject.transform, "ShadowTick", "UI_ICON_checkbox_unchecked", 180f, 120f);
		settings.postProcessingToggle = Sprite(settingsObject.transform, "PoProTick", "UI_ICON_checkbox_unchecked", 180f, 50f);
		// ids, xs and ys are index-aligned; for example, AntiAliasingMinus is at (-50, 330). Each
		// button gets ButtonPressed through UIButtonMessage and NGUI_GenericButton.
		string[] ids = {"ResolutionMinus", "ResolutionPlus", "AntiAliasingMinus", "AntiAliasingPlus", "FullscreenToggle", "VsyncToggle", "ShadowToggle", "PoProToggle", "ApplyButton"};
		float[] xs = {-50f, 410f, -50f, 410f, 410f, 410f, 410f, 410f, 410f};
		float[] ys = {400f, 400f, 330f, 330f, 260f, 190f, 120f, 50f, -20f};
		for (int i = 0; i < ids.Length; i++) {
			GameObject b = Button(t, ids[i], xs[i], ys[i], null, null);
			b.AddComponent<UIButtonMessage>().functionName = "ButtonPressed";
			b.AddComponent<NGUI_GenericButton>().sendMessageTo = settingsObject;
		}
		GameObject permadeath = Button(t, "Permadeath", 410f, -100f, null, null);
		MetroSettingsToggle toggle = permadeath.AddComponent<MetroSettingsToggle>();
		toggle.playerPref = "Permadeath";
		toggle.pcMenu = true;
		// The permadeath tick sprite is placed on the page at x 180, not under the button at x
		// 410.
		toggle.tickyGfx = Sprite(t, "PermadeathTick", "UI_ICON_checkbox_unchecked", 180f, -100f);
		// Save and ReturnToTitle are wired only by their own components.
		Button(t, "Save", -50f, -300f, null, null).AddComponent<PCSaveButton>();
		Button(t, "ReturnToTitle", 410f, -300f, null, null).AddComponent<PCReturnToTitleButton>();
		return page;
	}

	static SoldierMemorialPage MemorialPage(Transform pages)
	{
		SoldierMemorialPage page = Page<SoldierMemorialPage>(pages, "MemorialMenu");
		Transform t = page.transform;
		page.viewingParent = Node(t, "Fallen", 0f, 0f).transform;
		page.scrollBackground = Node(t, "ScrollBackground", 650f, 0f);
		page.viewingScrolly = ScrollBar(t, "MemorialScroll", 650f, 0f);
		page.noneDeadLabel = Text(t, "NoneDead", "NO SOLDIER HAS FALLEN.", 180f, 0f);

		// the card of one fallen soldier, which the page loads from Resources/SoldierMemorial
		SoldierMemorialHolder holder = (SoldierMemorialHolder)Resources.Load("SoldierMemorial", typeof(SoldierMemorialHolder));
		// The loaded holder is the same asset each time, so an unset nameLabel marks it as not yet
		// patched. Without this check, every Setup would add another set of labels to it.
		if (holder.nameLabel == null) {
			Transform h = holder.transform;
			holder.gameObject.layer = uiLayer;
			holder.portrait = Sprite(h, "Portrait", "Blank", 0f, 0f);
			holder.nameLabel = Text(h, "FallenName", string.Empty, 300f, 50f);
			holder.classLabel = Text(h, "FallenClass", string.Empty, 300f, 20f);
			holder.levelLabel = Text(h, "FallenLevel", string.Empty, 300f, -10f);
			holder.squadLabel = Text(h, "FallenSquad", string.Empty, 300f, -40f);
			holder.killAmountLabel = Text(h, "FallenKills", string.Empty, 550f, 50f);
			holder.assistAmountLabel = Text(h, "FallenAssists", string.Empty, 550f, 20f);
			holder.damageTakenAmountLabel = Text(h, "FallenDamageTaken", string.Empty, 550f, -10f);
			holder.specialActionsAmountLabel = Text(h, "FallenSpecialActions", string.Empty, 550f, -40f);
			holder.divider = Node(h, "Divider", 300f, -90f);
		}
		return page;
	}

	// ---- the soldiers' models ----

	// the man the squad pages copy four times: a PlayerCharacter with the bones and holders its gear and gun go on
	static PlayerCharacter SoldierPrefab()
	{
		GameObject go = Engine.NewAsset("Prefab_MenuSoldier");
		// The root and every AssetChild go on layer 10, the only layer the model camera renders.
		go.layer = 10;
		Transform head = AssetChild(go.transform, "Head");
		Transform gunHandle = AssetChild(go.transform, "GunHandle");
		// Target is a child of LeftArmIK. The IKLimb goes on LeftArmIK (the target's parent) and
		// aims at that child.
		Transform ikTarget = AssetChild(AssetChild(go.transform, "LeftArmIK"), "Target");
		Transform arms = AssetChild(go.transform, "Arms");
		Transform face = AssetChild(head, "Face");
		Transform patch = AssetChild(go.transform, "Patch");
		Transform patch2 = AssetChild(go.transform, "Patch2");
		Transform headCenter = AssetChild(head, "HeadCenter");
		go.AddComponent<Animator>();
		PlayerCharacter man = go.AddComponent<PlayerCharacter>();
		Catalogue.Serialized(man);
		man.myAlignment = Character.alignment.player;
		man.myInfo = new CharacterInfo(string.Empty, string.Empty);
		man.gunHandle = gunHandle;
		man.headCenter = headCenter;
		man.ikLimb = ikTarget.parent.gameObject.AddComponent<IKLimb>();
		man.ikLimb.target = ikTarget;
		// The arm and face renderers are added with no mesh or material; the two Diffuse arm
		// materials are separate instances.
		man.armRenderer = arms.gameObject.AddComponent<SkinnedMeshRenderer>();
		man.faceRenderer = face.gameObject.AddComponent<MeshRenderer>();
		man.whiteGuyMaterialArms = new Material(Shader.Find("Diffuse"));
		man.blackGuyMaterialArms = new Material(Shader.Find("Diffuse"));
		man.patchParent = patch;
		man.patchParent2 = patch2;
		// The default gear is given by prefab name strings only.
		man.defaultUniform = "Prefab_Uniform_Multicam";
		man.defaultVest = "Prefab_Vest_Plate";
		man.defaultHelmet = "Prefab_Helmet_Ops";
		return man;
	}

	/// <summary>
	/// Unlike Node, this sets no position, scale or rotation, and uses layer 10 instead of the UI
	/// layer.
	/// </summary>
	static Transform AssetChild(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.layer = 10;
		return go.transform;
	}

	// ---- building blocks ----

	static T Page<T>(Transform pages, string name) where T : PCMenu
	{
		// Every page starts at its parent's origin with a plain transform.
		return Node(pages, name, 0f, 0f).AddComponent<T>();
	}

	static GameObject Node(Transform parent, string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.layer = uiLayer;
		if (parent != null) {
			go.transform.parent = parent;
			// Setting transform.parent keeps world scale and rotation. Under the px-scaled root, a
			// world scale of 1 would become 540, so both are reset to identity.
			go.transform.localScale = Vector3.one;
			go.transform.localRotation = Quaternion.identity;
		}
		// z is always 0. The popup and the list manager overwrite their localPosition to come
		// forward.
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static UILabel Text(Transform parent, string name, string text, float x, float y)
	{
		// Every label uses the shared font, so Text must run only after Setup has set it.
		UILabel label = Node(parent, name, x, y).AddComponent<UILabel>();
		label.font = font;
		label.text = text;
		return label;
	}

	static UISprite Sprite(Transform parent, string name, string spriteName, float x, float y)
	{
		UISprite sprite = Node(parent, name, x, y).AddComponent<UISprite>();
		// Every sprite uses the menu atlas, whose entries are the names listed in Setup, such as
		// Blank and the checkbox names.
		sprite.atlas = menuAtlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	static TextMesh Mesh3DText(Transform parent, string name, float x, float y)
	{
		return Node(parent, name, x, y).AddComponent<TextMesh>();
	}

	static void Hitbox(GameObject go, float width, float height)
	{
		// The collider's size is in the object's local units. Under the root with a local scale of
		// one, those are virtual pixels, and the depth is always 1.
		go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1f);
	}

	// a labelled button; with a target, a click sends it the function
	static GameObject Button(Transform parent, string name, float x, float y, GameObject target, string function)
	{
		return Button(parent, name, x, y, target, function, 200f, 50f);
	}

	static GameObject Button(Transform parent, string name, float x, float y, GameObject target, string function, float width, float height)
	{
		// The label text is the object name with a space after each lowercase letter that is
		// followed by a capital or digit, then upper-cased. For example, "CancelPurchase" becomes
		// "CANCEL PURCHASE", "Portrait1" becomes "PORTRAIT 1", and "UAV" stays "UAV".
		UILabel label = Text(parent, name, System.Text.RegularExpressions.Regex.Replace(name, "([a-z])([A-Z0-9])", "$1 $2").ToUpper(), x, y);
		Hitbox(label.gameObject, width, height);
		// Without a target, no UIButtonMessage is added, and the caller attaches whatever
		// behaviour the button needs.
		if (target != null) {
			UIButtonMessage message = label.gameObject.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = function;
		}
		return label.gameObject;
	}

	static PCScrollBar ScrollBar(Transform parent, string name, float x, float y)
	{
		GameObject go = Node(parent, name, x, y);
		Hitbox(go, 30f, 30f);
		PCScrollBar bar = go.AddComponent<PCScrollBar>();
		// This reads the static uiCamera, so a scroll bar can only be built after Setup has
		// created the camera.
		bar.uiCam = uiCamera.GetComponent<Camera>();
		return bar;
	}

	static UIAtlas Atlas(string name, string[] sprites)
	{
		UIAtlas atlas = Engine.NewAsset(name).AddComponent<UIAtlas>();
		foreach (string s in sprites) {
			// Each entry gets the same 48x48 outer and inner rectangle at the origin; no texture
			// or material is given to the atlas here.
			UIAtlas.Sprite sprite = new UIAtlas.Sprite();
			sprite.name = s;
			sprite.outer = new Rect(0f, 0f, 48f, 48f);
			sprite.inner = new Rect(0f, 0f, 48f, 48f);
			atlas.spriteList.Add(sprite);
		}
		return atlas;
	}
}
