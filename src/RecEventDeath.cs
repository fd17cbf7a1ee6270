/*
 * Replays a death by starting the victim's defeat visual with the recorded death action. A frozen
 * synapse victim that has a circle also gets a blood puddle effect at that circle.
 */
using UnityEngine;

public class RecEventDeath : RecEvent
{
	public RecEventDeath(Character _victim, Character.DeathAction dAction)
	{
		startFrame = GameManager.m.currentRecordingFrame;
		victim = _victim;
		deathAction = dAction;
	}

	public override void execute()
	{
		victim.StartCoroutine(victim.defeatVisual(deathAction));
		if (victim.isFrozenSynapse && victim.frozenSynapseCircle != null)
		{
			GameObject gameObject = GameManager.m.particlePlayer.playParticleEffect("frozenSynapseBloodPuddle", victim.frozenSynapseCircle.transform.position);
			// The puddle's particles pause after one second, and the object is handed to the
			// recording to be destroyed on replay.
			gameObject.AddComponent<PauseParticlesAfterTime>().timer = 1f;
			GameManager.m.gameRecording.addObjectToDestroyOnReplay(gameObject);
		}
	}

	private Character victim;

	private Character.DeathAction deathAction;
}
