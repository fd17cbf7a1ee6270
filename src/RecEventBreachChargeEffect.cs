/*
 * On execute, plays a breach charge particle effect and explosion sound at the stored transform.
 */
using UnityEngine;

public class RecEventBreachChargeEffect : RecEvent
{
	public RecEventBreachChargeEffect(Transform point)
	{
		breachChargePoint = point;
		startFrame = GameManager.m.currentRecordingFrame;
	}

	public override void execute()
	{
		// The check happens at execute time, so the event does nothing unless doingInstantReplay
		// is set.
		if (GameManager.m.doingInstantReplay)
		{
			GameManager.m.particlePlayer.playParticleEffect("breachCharge", breachChargePoint, 0f);
			AudioController.Play("FragExplosion", breachChargePoint.position);
		}
	}

	private Transform breachChargePoint;
}
