/*
 * A timed replay event. start shows a drink mesh in the character's hand and sets overrideMode to
 * 11. tick counts down 3.65 seconds, then hides the mesh and sets hasEnded.
 */
using UnityEngine;

public class RecEventChugDrink : RecTimerEvent
{
	public RecEventChugDrink(PlayerCharacter c, EquipmentPiece eP)
	{
		startFrame = GameManager.m.currentRecordingFrame;
		character = c;
		drinkMesh = eP;
	}

	public override void start()
	{
		// Resetting the countdown here lets the same event be started again after it has ended.
		hasEnded = false;
		timeInAnimation = 3.65f;
		drinkMesh.gameObject.SetActive(true);
		character.mecanimAnimator.SetInteger("overrideMode", 11);
		drinkMesh.transform.parent = character.ikLimb.hand;
		drinkMesh.transform.localScale = Vector3.one * 0.1f;
		drinkMesh.transform.localPosition = new Vector3(-0.1110191f, 0.05303156f, -0.006255634f);
		drinkMesh.transform.localEulerAngles = new Vector3(-7.998474f, 100.154f, -82.09833f);
	}

	public override void tick()
	{
		timeInAnimation -= Time.deltaTime;
		if (timeInAnimation <= 0f)
		{
			// Clears overrideMode only if it is still 11, so any mode set in the meantime is kept.
			if (character.mecanimAnimator.GetInteger("overrideMode") == 11)
			{
				character.mecanimAnimator.SetInteger("overrideMode", 0);
			}
			drinkMesh.gameObject.SetActive(false);
			hasEnded = true;
		}
	}

	private PlayerCharacter character;

	private EquipmentPiece drinkMesh;

	private float timeInAnimation = 3.65f;
}
