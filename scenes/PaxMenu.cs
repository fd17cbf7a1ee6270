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
		pax.nylon = Scene_MainMenuMinotro.Child("Nylon", screen.transform, 0, 0);
		pax.nylonRetina = Scene_MainMenuMinotro.Child("NylonRetina", screen.transform, 0, 0);
		pax.nylonRetina.SetActive(false);
		pax.tapToStartGroup = Scene_MainMenuMinotro.Child("TapToStartGroup", screen.transform, 0, 0);
		Scene_MainMenuMinotro.Label("TapToStart", pax.tapToStartGroup.transform, 0, -200, "TAP TO START");

		// the map, shown after the tap: the two places and their levels
		GameObject map = Scene_MainMenuMinotro.Child("Map", screen.transform, 0, 0);
		pax.kabulMap = Panel(map, "KabulMap");
		pax.kabulMap2 = Panel(map, "KabulMap2");
		pax.turkeyMap = Panel(map, "TurkeyMap");
		pax.turkeyMap2 = Panel(map, "TurkeyMap2");
		Scene_MainMenuMinotro.Button("LvlButton,SCN_OFF_BLD_01,KABUL", pax.kabulMap.transform, 200, 50, screen, "KABUL");
		Scene_MainMenuMinotro.Button("LvlButton,SCN_OFF_RM06,SIVAS", pax.turkeyMap.transform, -200, 100, screen, "SIVAS");
		Scene_MainMenuMinotro.Button("BackToMap", map.transform, -400, 300, screen, "BACK");

		// the mission popup: the place, the unit, the flavour text and the start
		pax.mainPopup = Panel(map, "MainPopup");
		GameObject popup = pax.mainPopup.gameObject;
		pax.location = Scene_MainMenuMinotro.Text("Location", popup.transform, 0, 250, string.Empty);
		pax.selectedUnit = Scene_MainMenuMinotro.Text("SelectedUnit", popup.transform, 0, 200, string.Empty);
		pax.navySealsBG = StartScreen.Sprite(Scene_MainMenuMinotro.Button("USAButton", popup.transform, -150, 100, screen, "USA"), "Background", 0, 0, "Blank");
		pax.jtf2BG = StartScreen.Sprite(Scene_MainMenuMinotro.Button("CanadaButton", popup.transform, 150, 100, screen, "CANADA"), "Background", 0, 0, "Blank");
		pax.flagUS = StartScreen.Sprite(popup, "FlagUS", -150, 150, "flag_usa");
		pax.flagCanada = StartScreen.Sprite(popup, "FlagCanada", 150, 150, "flag_canada");
		pax.operationFlavor = Scene_MainMenuMinotro.Text("OperationFlavor", popup.transform, 0, -50, string.Empty);
		pax.singleArrow = StartScreen.Sprite(Scene_MainMenuMinotro.Button("ArrowRight", popup.transform, 300, -50, screen, ">"), "Arrow", 0, 0, "arrow");
		Scene_MainMenuMinotro.Button("StartMission", popup.transform, 0, -250, screen, "START MISSION");
		popup.SetActive(false);
		map.SetActive(false);
	}

	static UIPanel Panel(GameObject parent, string name)
	{
		return Scene_MainMenuMinotro.Child(name, parent.transform, 0, 0).AddComponent<UIPanel>();
	}
}
