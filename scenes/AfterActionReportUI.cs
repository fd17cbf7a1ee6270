// The scene AfterActionReportUI: the after-action report (AfterActionReport drives it: the team report with its XP bars,
// the stat points screen, the perks screen, the Continue, Save and quit, Replay and Exit buttons, and the share box).
using UnityEngine;

/// <summary>
/// Builds the after-action report's object tree under one UI root and hands each widget to the
/// AfterActionReport component through its public fields. The helpers below all write into the
/// static aar, so Setup has to assign it before any screen builder or Button runs.
/// </summary>
public static class Scene_AfterActionReportUI
{
	/// <summary>
	/// Every object Child makes goes on layer 5, and both the camera's culling mask and UICamera's
	/// event mask are 1 &lt;&lt; 5 = 32, so only these objects are drawn and receive clicks.
	/// </summary>
	const int uiLayer = 5;

	/// <summary>
	/// Button reads aar.gameObject as the forwarding target, so no button can be made until Setup
	/// has set this field.
	/// </summary>
	static AfterActionReport aar;

	public static void Setup()
	{
		// the missions (stars, the next mission) and the consumables' costs come from the catalogue
		if (MetroData.Instance == null) {
			// Built only when no MetroData exists yet, so a catalogue that is already loaded is
			// kept.
			Catalogue.Build();
		}
		// opened on its own, with no squad in the save: the report is of a squad made as the menus would
		SaveGame.Init();
		if (PlayerValues.currSquadInfo == null) {
			// The generated team is stored back into PlayerValues, so later reads of currSquadInfo
			// see the same squad the report shows.
			PlayerValues.currSquadInfo = TeamInfo.generateNewTeam();
		}
		GameObject root = new GameObject("UI Root");
		root.layer = uiLayer;
		root.AddComponent<UIRoot>();
		Camera cam = Child(root, "Camera").AddComponent<Camera>();
		// With an orthographic size of 1 the view is two units tall; near -10 and far 10 take in
		// widgets on both sides of the camera's z.
		cam.orthographic = true;
		cam.orthographicSize = 1f;
		cam.nearClipPlane = -10f;
		cam.farClipPlane = 10f;
		cam.cullingMask = 1 << uiLayer;
		cam.gameObject.AddComponent<UICamera>().eventReceiverMask = 1 << uiLayer;
		GameObject panel = Child(root, "Panel");
		panel.AddComponent<UIPanel>();

		// The report component lives on its own child of the panel, while the panel itself is
		// handed over as shakey.
		aar = Child(panel, "AfterActionReport").AddComponent<AfterActionReport>();
		aar.shakey = panel;
		aar.topLeftText = Text(panel, "TopLeftText");
		aar.factionText = Text(panel, "FactionText");
		aar.usaFlag = Sprite(panel, "Flag", "BC_Sprites_flag_usa");
		aar.gameModeText = Text(panel, "GameModeText");
		// The report's buttons sit on one row at y = -340, 150 units apart from x 400 down to
		// -200. Because each one sends its own name, these object names are the strings
		// ButtonPressed receives.
		aar.continueButton = Button(panel, "ContinueButton", 400, -340);
		aar.tContinueText = Text(aar.continueButton, "ContinueText");
		Button(panel, "SaveQuitButton", 250, -340);
		aar.replayButton = Button(panel, "ReplayButton", 100, -340);
		Button(panel, "ExitToDesktopButton", -50, -340);
		aar.funPopup = Child(panel, "PausePopup");
		Button(aar.funPopup, "ResumeGameButton", 0, 0);
		// The popup and its resume button are built first and then hidden.
		aar.funPopup.SetActive(false);
		// the share box: FACEBOOK opens it, its OK posts (then closes it), Cancel closes it; the report's buttons wait meanwhile
		Button(panel, "FacebookButton", -200, -340);
		// The colliders are gathered at this point, so the array holds only the buttons built so
		// far. The hidden popup's button is left out, because GetComponentsInChildren skips
		// inactive objects by default. The share box's OK and Cancel and the stat screen's Minus
		// and Plus rows are made later and are not included either.
		aar.buttonColliders = panel.GetComponentsInChildren<Collider>();
		aar.messageBox = Child(panel, "FacebookBox");
		aar.facebookMessage = Text(aar.messageBox, "FacebookMessage");
		// Unlike the report's row, these two buttons sit at x -60 and 60 inside the box and are
		// kept apart in fbButtons.
		aar.fbButtons = new GameObject[] { Button(aar.messageBox, "FacebookOKButton", -60, -60), Button(aar.messageBox, "FacebookCancelButton", 60, -60) };
		aar.messageBox.SetActive(false);

		// Each of the four builders fills its own fields on aar, and each one adds its screen as a
		// child of the same panel.
		TeamReport(Child(panel, "TeamReport"));
		StatUpgrade(Child(panel, "StatUpgrade"));
		Perks(Child(panel, "Perks"));
		Tooltip(panel);
	}

	// the tooltip over a stat the pointer rests on (the special's description)
	static void Tooltip(GameObject panel)
	{
		// PCTooltip receives a folder and the four pieces under it; the folder starts hidden.
		PCTooltip tooltip = Child(panel, "Tooltip").AddComponent<PCTooltip>();
		tooltip.tooltipFolder = Child(tooltip.gameObject, "TooltipFolder");
		tooltip.toolTipBG = Sprite(tooltip.tooltipFolder, "TooltipBG", "Blank");
		tooltip.tooltipIcon = Sprite(tooltip.tooltipFolder, "TooltipIcon", "Blank");
		tooltip.tooltipHeader = Child(tooltip.tooltipFolder, "TooltipHeader").AddComponent<UILabel>();
		tooltip.tooltipBody = Child(tooltip.tooltipFolder, "TooltipBody").AddComponent<UILabel>();
		tooltip.tooltipFolder.SetActive(false);
	}

	/// <summary>
	/// Fills the totals, the four stars and four soldier rows. Each row's widgets go into slot i of
	/// a set of parallel arrays, so index i in every array refers to the same soldier.
	/// </summary>
	static void TeamReport(GameObject screen)
	{
		aar.teamReportScreen = screen;
		aar.tSuccessFail = Text(screen, "SuccessFail");
		aar.tXpGained = Text(screen, "XpGained");
		aar.tSilvEarned = Text(screen, "SilverEarned");
		aar.sXPIcon = Sprite(screen, "XPIcon", "BC_Icons_XP_orange");
		aar.sSilverIcon = Sprite(screen, "SilverIcon", "BC_Icons_moenySilver");
		aar.tEnemiesKilled = Text(screen, "EnemiesKilled");
		aar.tTimeTaken = Text(screen, "TimeTaken");
		aar.tSoldiersWounded = Text(screen, "SoldiersWounded");
		aar.tSoldiersCritical = Text(screen, "SoldiersCritical");
		aar.tSoldiersDead = Text(screen, "SoldiersDead");
		aar.tSoldiersDeadLabel = Text(screen, "SoldiersDeadLabel");
		aar.tNoGunsUnlocked = Text(screen, "NoGunsUnlocked");
		// The stars are named Star0 to Star3, and all four use the same star sprite.
		aar.tStars = new UISprite[4];
		for (int i = 0; i < 4; i++) {
			aar.tStars[i] = Sprite(screen, "Star" + i, "BC_Icons_star");
		}
		aar.funAlphas = new UIPanelAlpha[4];
		aar.tMugFlats = new UITexture[4];
		aar.tFunBars = new AARFunBar[4];
		aar.tManNames = new TextMesh[4];
		aar.tClassAndLevels = new TextMesh[4];
		aar.tCurrLevels = new TextMesh[4];
		aar.tNextLevels = new TextMesh[4];
		aar.tLevelUps = new TextMesh[4];
		aar.tDeadTexts = new TextMesh[4];
		aar.tConsumableCost = new TextMesh[4];
		aar.tXpBars = new UISprite[4];
		aar.tTickMarks = new UISprite[4];
		aar.tGreenBlocks = new UISprite[4];
		aar.tConsumableCostIcon = new UISprite[4];
		aar.tConsumableUsed1 = new UISprite[4];
		aar.tConsumableUsed2 = new UISprite[4];
		for (int i = 0; i < 4; i++) {
			// Each row gets its own UIPanel with a UIPanelAlpha, which gives funAlphas[i] control
			// over that one row.
			GameObject row = Child(screen, "Soldier" + i);
			row.AddComponent<UIPanel>();
			aar.funAlphas[i] = row.AddComponent<UIPanelAlpha>();
			aar.tMugFlats[i] = Child(row, "Mug" + i).AddComponent<UITexture>();
			// The fun bar is drawn as a mesh, so it gets a MeshFilter and a MeshRenderer before
			// AARFunBar is added.
			GameObject bar = Child(row, "FunBar" + i);
			bar.AddComponent<MeshFilter>();
			bar.AddComponent<MeshRenderer>();
			aar.tFunBars[i] = bar.AddComponent<AARFunBar>();
			aar.tManNames[i] = Text(row, "Name" + i);
			aar.tClassAndLevels[i] = Text(row, "ClassAndLevel" + i);
			aar.tCurrLevels[i] = Text(row, "CurrLevel" + i);
			aar.tNextLevels[i] = Text(row, "NextLevel" + i);
			aar.tLevelUps[i] = Text(row, "LevelUp" + i);
			aar.tDeadTexts[i] = Text(row, "Dead" + i);
			aar.tConsumableCost[i] = Text(row, "ConsumableCost" + i);
			aar.tXpBars[i] = Sprite(row, "XpBar" + i, "BC_Sprites_bar");
			aar.tTickMarks[i] = Sprite(row, "TickMark" + i, "BC_Sprites_bar");
			aar.tGreenBlocks[i] = Sprite(row, "GreenBlock" + i, "BC_Sprites_bar");
			aar.tConsumableCostIcon[i] = Sprite(row, "ConsumableCostIcon" + i, "BC_Icons_moenySilver");
			aar.tConsumableUsed1[i] = Sprite(row, "ConsumableUsed1_" + i, "");
			aar.tConsumableUsed2[i] = Sprite(row, "ConsumableUsed2_" + i, "");
		}
	}

	/// <summary>
	/// Six stat rows, laid out the same way as TeamReport's soldiers: slot i of each array belongs
	/// to row i.
	/// </summary>
	static void StatUpgrade(GameObject screen)
	{
		aar.statUpgradeScreen = screen;
		aar.sMugFlat = Child(screen, "Mug").AddComponent<UITexture>();
		aar.sManName = Text(screen, "Name");
		aar.sClassAndLevel = Text(screen, "ClassAndLevel");
		aar.sCurrLevel = Text(screen, "CurrLevel");
		aar.sNextLevel = Text(screen, "NextLevel");
		aar.sLevelUp = Text(screen, "LevelUp");
		aar.sXpBar = Sprite(screen, "XpBar", "BC_Sprites_bar");
		aar.sManSexyLine = Sprite(screen, "SexyLine", "BC_Sprites_bar");
		aar.sManTickMark = Sprite(screen, "TickMark", "BC_Sprites_bar");
		aar.sManGreenBlock = Sprite(screen, "GreenBlock", "BC_Sprites_bar");
		aar.sSkillPointsRemaining = Text(screen, "SkillPointsRemaining");
		aar.sKills = Text(screen, "Kills");
		aar.sAssists = Text(screen, "Assists");
		aar.sDamageTaken = Text(screen, "DamageTaken");
		aar.sSpecialActions = Text(screen, "SpecialActions");
		aar.sSkillNames = new TextMesh[6];
		aar.sSkillAmounts = new TextMesh[6];
		aar.sSkillBars = new UISprite[6];
		aar.sSexyLines = new UISprite[6];
		aar.sTickMarks = new UISprite[6];
		aar.sGreenBlocks = new UISprite[6];
		aar.sTooltips = new PCTooltipObject[6];
		for (int i = 0; i < 6; i++) {
			GameObject stat = Child(screen, "Stat" + i);
			aar.sSkillNames[i] = Text(stat, "SkillName" + i);
			aar.sSkillAmounts[i] = Text(stat, "SkillAmount" + i);
			aar.sSkillBars[i] = Sprite(stat, "SkillBar" + i, "BC_Sprites_bar");
			aar.sSexyLines[i] = Sprite(stat, "SexyLine" + i, "BC_Sprites_bar");
			aar.sTickMarks[i] = Sprite(stat, "TickMark" + i, "BC_Sprites_bar");
			aar.sGreenBlocks[i] = Sprite(stat, "GreenBlock" + i, "BC_Sprites_bar");
			aar.sTooltips[i] = stat.AddComponent<PCTooltipObject>();
			Catalogue.Serialized(aar.sTooltips[i]);	// its strings empty until the report sets them, as Unity serializes them
			// The collider sits on the row object and is offset by its center rather than by the
			// object's position, which stays at the panel origin.
			BoxCollider row = stat.AddComponent<BoxCollider>();	// the row the pointer rests on for the tooltip
			// Rows are 40 units apart and 30 tall, so neighbouring hit areas never overlap: row 0
			// is centred at y 150 and row 5 at y -50.
			row.center = new Vector3(0f, 150 - 40 * i, 0f);
			row.size = new Vector3(200f, 30f, 1f);
			aar.sTooltips[i].inAarTip = true;
			// The row index follows a comma in the name, e.g. "Plus,3" for the fourth row. The
			// Minus and Plus buttons sit at x 240 and 300, level with their row's collider.
			Button(stat, "Minus," + i, 240, 150 - 40 * i);
			Button(stat, "Plus," + i, 300, 150 - 40 * i);
		}
	}

	/// <summary>
	/// Fills the perks screen: the soldier header, an XP bar, five dots, and one perk's icon, name,
	/// description and level.
	/// </summary>
	static void Perks(GameObject screen)
	{
		aar.perksViewScreen = screen;
		aar.pMugFlat = Child(screen, "Mug").AddComponent<UITexture>();
		aar.pManName = Text(screen, "Name");
		aar.pClassAndLevel = Text(screen, "ClassAndLevel");
		aar.pCurrLevel = Text(screen, "CurrLevel");
		aar.pNextLevel = Text(screen, "NextLevel");
		aar.pLevelUp = Text(screen, "LevelUp");
		aar.pXpBar = Sprite(screen, "XpBar", "BC_Sprites_bar");
		aar.pManSexyLine = Sprite(screen, "ManSexyLine", "BC_Sprites_bar");
		aar.pManTickMark = Sprite(screen, "TickMark", "BC_Sprites_bar");
		aar.pManGreenBlock = Sprite(screen, "GreenBlock", "BC_Sprites_bar");
		aar.pSexyLine = Sprite(screen, "SexyLine", "BC_Sprites_bar");
		aar.pSexyDots = new UISprite[5];
		for (int i = 0; i < 5; i++) {
			aar.pSexyDots[i] = Sprite(screen, "SexyDot" + i, "BC_Sprites_bar");
		}
		aar.perkIcon = Sprite(screen, "PerkIcon", "BC_Icons_grenade");
		// The icon's starting sprite name is one of PerkAtlas's names, so it still resolves after
		// this atlas replaces the default one.
		aar.perkIcon.atlas = PerkAtlas();
		aar.perkName = Text(screen, "PerkName");
		aar.perkDesc = Text(screen, "PerkDesc");
		aar.perkLevel = Text(screen, "PerkLevel");
	}

	// the perk icons, whose sizes the perks screen reads
	static UIAtlas PerkAtlas()
	{
		UIAtlas atlas = Engine.NewAsset("PerkAtlas").AddComponent<UIAtlas>();
		string[] names = {"BC_Icons_grenade", "BC_Icons_flashbang", "BC_Icons_hold", "UI_ICON_cover_full", "BC_Icons_catch",
			"UI_Icon_suppressingFire", "BC_Icons_arrowNext", "UI_ICON_marksman", "BC_Icon_firstShot", "BC_Icons_moralBoost",
			"BC_Icons_drawFire", "BC_Icons_sniper", "BC_Icons_ghost", "BC_Icons_large_med", "BC_Icons_stabilize",
			"BC_Icons_regeneration", "UI_ICON_suppressingFire", "UI_ICON_cover_half", "BC_Icons_surprise"};
		// Each name becomes one sprite entry; nothing else is added to the atlas.
		foreach (string name in names) {
			UIAtlas.Sprite sprite = new UIAtlas.Sprite();
			sprite.name = name;
			// Every icon is 64 by 64, with its outer and inner rects the same.
			sprite.outer = sprite.inner = new Rect(0f, 0f, 64f, 64f);
			atlas.spriteList.Add(sprite);
		}
		return atlas;
	}

	/// <summary>
	/// Parents the new object and puts it on uiLayer, leaving its position at the parent's origin.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.layer = uiLayer;
		go.transform.parent = parent.transform;
		return go;
	}

	static TextMesh Text(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<TextMesh>();
	}

	static UISprite Sprite(GameObject parent, string name, string spriteName)
	{
		UISprite sprite = Child(parent, name).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	// a button that sends its name to the report's ButtonPressed
	static GameObject Button(GameObject parent, string name, float x, float y)
	{
		GameObject go = Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0f);
		// The hit area is 50 by 30 around the button's position.
		go.AddComponent<BoxCollider>().size = new Vector3(50f, 30f, 1f);
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		// The message targets the button itself, so ButtonPressed is called on the button's own
		// object, where NGUI_GenericButton forwards it to aar's object.
		message.target = go;
		message.functionName = "ButtonPressed";
		go.AddComponent<NGUI_GenericButton>().sendMessageTo = aar.gameObject;
		return go;
	}
}
