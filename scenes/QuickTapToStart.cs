// A trade-show start screen (QuickTapToStart): tap to start, choose a division, and SCN_OFF_RM06 loads through LoadingLand.
using UnityEngine;

public static class Scene_QuickTapToStart
{
	public static void Setup()
	{
		GameObject screen = StartScreen.Begin("QuickTapToStart");
		QuickTapToStart quick = screen.AddComponent<QuickTapToStart>();
		quick.squadsPanel = StartScreen.Divisions(screen, out quick.tapToStart, out quick.garnotixLogo);
	}
}
