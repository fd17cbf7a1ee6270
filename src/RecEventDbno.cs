/*
 * Replays a character going down by starting its dbno visual coroutine and refreshing the soldier
 * health overlays.
 */
using UnityEngine;

public class RecEventDbno : RecEvent
{
	public RecEventDbno(Character _victim)
	{
		startFrame = GameManager.m.currentRecordingFrame;
		victim = _victim;
	}

	public override void execute()
	{
		victim.StartCoroutine(victim.dbnoVisual());
		NGUI_TacOverlay.tacOverlay.UpdateSoldierHealthOverlays();
	}

	private Character victim;
}
