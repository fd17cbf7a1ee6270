// The other trade-show start screen (QuickTapToStart2), as QuickTapToStart: tap to start, choose a division, and
// SCN_OFF_RM06 loads through LoadingLand.
using UnityEngine;

public static class Scene_QuickTapToStart2
{
	public static void Setup()
	{
		GameObject screen = StartScreen.Begin("QuickTapToStart2");
		QuickTapToStart2 quick = screen.AddComponent<QuickTapToStart2>();
		quick.squadsPanel = StartScreen.Divisions(screen, out quick.tapToStart, out quick.garnotixLogo);
	}
}
