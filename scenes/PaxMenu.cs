// The trade-show menu (PaxMenu): tap to start, a map of two places whose buttons name their level and place
// (LvlButton,<level>,<place>), the mission popup with the unit choice and the flavour text, and the start, whose "Fade"
// loads the level through LoadingLand.
using UnityEngine;

public static class Scene_PaxMenu
{
	public static void Setup()
	{
		GameObject screen = StartScreen.Begin("PaxMenu");
		PaxMenu pax = screen.AddComponent<PaxMenu>();
		pax.nylon = StartScreen.Child(screen, "Nylon", 0, 0);
		pax.nylonRetina = StartScreen.Child(screen, "NylonRetina", 0, 0);
		pax.nylonRetina.SetActive(false);
		pax.tapToStartGroup = StartScreen.Child(screen, "TapToStartGroup", 0, 0);
		StartScreen.Label(pax.tapToStartGroup, "TapToStart", 0, -200, "TAP TO START");

		// the map, shown after the tap: the two places and their levels
		GameObject map = StartScreen.Child(screen, "Map", 0, 0);
		pax.kabulMap = Panel(map, "KabulMap");
		pax.kabulMap2 = Panel(map, "KabulMap2");
		pax.turkeyMap = Panel(map, "TurkeyMap");
		pax.turkeyMap2 = Panel(map, "TurkeyMap2");
		StartScreen.Button(pax.kabulMap.gameObject, "LvlButton,SCN_OFF_BLD_01,KABUL", 200, 50, screen, "KABUL");
		StartScreen.Button(pax.turkeyMap.gameObject, "LvlButton,SCN_OFF_RM06,SIVAS", -200, 100, screen, "SIVAS");
		StartScreen.Button(map, "BackToMap", -400, 300, screen, "BACK");

		// the mission popup: the place, the unit, the flavour text and the start
		pax.mainPopup = Panel(map, "MainPopup");
		GameObject popup = pax.mainPopup.gameObject;
		pax.location = StartScreen.Text(popup, "Location", 0, 250, string.Empty);
		pax.selectedUnit = StartScreen.Text(popup, "SelectedUnit", 0, 200, string.Empty);
		pax.navySealsBG = StartScreen.Sprite(StartScreen.Button(popup, "USAButton", -150, 100, screen, "USA"), "Background", 0, 0, "Blank");
		pax.jtf2BG = StartScreen.Sprite(StartScreen.Button(popup, "CanadaButton", 150, 100, screen, "CANADA"), "Background", 0, 0, "Blank");
		pax.flagUS = StartScreen.Sprite(popup, "FlagUS", -150, 150, "flag_usa");
		pax.flagCanada = StartScreen.Sprite(popup, "FlagCanada", 150, 150, "flag_canada");
		pax.operationFlavor = StartScreen.Text(popup, "OperationFlavor", 0, -50, string.Empty);
		pax.singleArrow = StartScreen.Sprite(StartScreen.Button(popup, "ArrowRight", 300, -50, screen, ">"), "Arrow", 0, 0, "arrow");
		StartScreen.Button(popup, "StartMission", 0, -250, screen, "START MISSION");
		popup.SetActive(false);
		map.SetActive(false);
	}

	static UIPanel Panel(GameObject parent, string name)
	{
		return StartScreen.Child(parent, name, 0, 0).AddComponent<UIPanel>();
	}
}
