/*
 * Lets the player pick a visible enemy as the target of the acting character's action. Each frame
 * checkChoice ticks input and runs chooseForSniper, which preselects the first living, unhidden
 * enemy while no target exists, keeps the overlay icon over the current target, and lets a held
 * press or a tap on an enemy or its cell change the target. Confirm claims only the acting
 * character's cell before handing off to the parent tactic's AI; cancel only hides the icon.
 */
using UnityEngine;

public class ChooseSurprise : Choice
{
	public PlayerCharacter character;
	public Camera gameCam;

	public OverlayElement overlayIcon;
	private UISprite overlayIconGraphic;

	public Character targetCharacter;

	/// <summary>
	/// Reselecting the carried-over target puts the icon back over it at once.
	/// </summary>
	public ChooseSurprise(ChooseSurprise oldChoice)
	{
		character = oldChoice.character;
		gameCam = GameManager.m.gameCamera.camera;

		overlayIcon = GameManager.m.targetIcon;
		overlayIconGraphic = overlayIcon.GetComponent<UISprite>();

		targetCharacter = oldChoice.targetCharacter;

		if (targetCharacter != null)
		{
			selectTarget(targetCharacter);
		}
	}

	/// <summary>
	/// No target at first; chooseForSniper picks a default on its first pass.
	/// </summary>
	public ChooseSurprise(PlayerCharacter _character)
	{
		character = _character;
		gameCam = GameManager.m.gameCamera.camera;

		overlayIcon = GameManager.m.targetIcon;
		overlayIconGraphic = overlayIcon.GetComponent<UISprite>();

		targetCharacter = null;
	}

	public override bool legalToConfirm()
	{
		return (targetCharacter != null);
	}

	public override void checkChoice()
	{
		base.checkChoice();
		GarnotixInput.Tick();
		chooseForSniper();
	}

	public void chooseForSniper()
	{
		GarnotixInput.Tick();
		// Returns when the game camera is disabled and no UI object is hovered.
		if (!gameCam.enabled && !UICamera.hoveredObject)
		{
			return;
		}

		if (choiceMade)
			return;

		if (GameManager.m.gameCamera.isCameraMoving())
			return;

		if (Input.touchCount > 1)
		{
			return;
		}

		// While nothing is chosen, a default is sought every pass, so an enemy that appears later
		// gets picked. Once chosen, the icon follows the target's transform each frame: a target
		// at (4, 0, 7) puts it at (4, 1, 7).
		if (targetCharacter == null)
		{
			findDefaultGuyToSnipe();
		}
		else
		{
			if (overlayIcon != null)
			{
				overlayIcon.worldPosition = new Vector3(targetCharacter.transform.position.x, 1f, targetCharacter.transform.position.z);
				overlayIconGraphic.enabled = true;
			}
		}

		if (!GarnotixInput.wasHoveredObject &&
			!GarnotixInput.FingerMovedOnFirstDown())
		{
			if (GarnotixInput.GetMouseButtonUp())
			{
				GameManager.m.gameCamera.movementClaimed = false;
			}
			else if (GarnotixInput.GetMouseButton())
			{
				RaycastHit Hit;
				// Rays test enemy and passable grid layers up to 1000 units.
				if (Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out Hit, 1000, LayerMasks.enemyOrPassableGrid))
				{
					EnemyCharacter enemyCharacter = (EnemyCharacter)Hit.collider.GetComponent<EnemyCharacter>();
					if (enemyCharacter != null)
					{
						GameManager.m.gameCamera.movementClaimed = true;
						selectTarget(enemyCharacter);
						return;
					}

					Vector3 targetLocal = Hit.point;
					GridCell targetCell = DrawnPath.Vec3ToGridCell(targetLocal);
					// A cell selects its first occupant only if that occupant is an enemy and not
					// hidden.
					if (targetCell != null && targetCell.occupants.Count > 0 && targetCell.occupants[0].isEnemy() && !targetCell.occupants[0].isHidden)
					{
						GameManager.m.gameCamera.movementClaimed = true;
						selectTarget(targetCell.occupants[0]);
						NGUI_TacOverlay.tacOverlay.slideInChoices();
					}
				}
			}
		}

		// Release clears the camera claim first; a tap that hits an enemy claims it again.
		if (GarnotixInput.GetMouseButtonUp())
		{
			GameManager.m.gameCamera.movementClaimed = false;
			RaycastHit Hit;
			if (!GarnotixInput.FingerMovedSinceFirstDown() && 
				!UICamera.hoveredObject)
			{
				if (Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out Hit, 1000, LayerMasks.enemyOrPassableGrid))
				{
					EnemyCharacter enemyCharacter = (EnemyCharacter)Hit.collider.GetComponent<EnemyCharacter>();
					if (enemyCharacter != null)
					{
						GameManager.m.gameCamera.movementClaimed = true;
						selectTarget(enemyCharacter);
						return;
					}

					Vector3 targetLocal = Hit.point;
					GridCell targetCell = DrawnPath.Vec3ToGridCell(targetLocal);
					if (targetCell != null && targetCell.occupants.Count > 0 && targetCell.occupants[0].isEnemy() && !targetCell.occupants[0].isHidden)
					{
						GameManager.m.gameCamera.movementClaimed = true;
						selectTarget(targetCell.occupants[0]);
						NGUI_TacOverlay.tacOverlay.slideInChoices();
					}
				}
			}
		}
	}

	/// <summary>
	/// Requires at least one occupant; the icon follows the character's transform, not the cell
	/// centre.
	/// </summary>
	public void selectTarget(GridCell cell)
	{
		targetCharacter = cell.occupants[0];

		if (overlayIcon != null)
		{
			overlayIcon.worldPosition = new Vector3(targetCharacter.transform.position.x, 1f, targetCharacter.transform.position.z);
			overlayIconGraphic.enabled = true;
		}
	}

	public void selectTarget(Character guy)
	{
		targetCharacter = guy;

		if (overlayIcon != null)
		{
			overlayIcon.worldPosition = new Vector3(targetCharacter.transform.position.x, 1f, targetCharacter.transform.position.z);
			overlayIconGraphic.enabled = true;
		}
	}

	/// <summary>
	/// Picks the first enemy in enemyCharacters order that is neither dead nor hidden; with none,
	/// the target stays null.
	/// </summary>
	public void findDefaultGuyToSnipe()
	{
		foreach (EnemyCharacter guy in GameManager.m.enemyCharacters)
		{
			if (!guy.isDead() && !guy.isHidden)
			{
				selectTarget(guy);
				break;
			}
		}
	}

	public override void choiceCanceled()
	{
		if (overlayIconGraphic != null)
		{
			overlayIconGraphic.enabled = false;
		}

		base.choiceCanceled();
	}

	/// <summary>
	/// Only the acting character's cell is claimed, and only when a target is set.
	/// </summary>
	public override void choiceConfirmed(bool confirmAudio = true)
	{
		if (confirmAudio)
		{
			AudioController.Play(character.voiceType + "Confirm", .7f, .1f);
		}
		if (overlayIconGraphic != null)
		{
			overlayIconGraphic.enabled = false;
		}

		if (legalToConfirm())
		{
			character.MyGridCell.claim();

			GameManager.m.makeCurrSoldierPathsLegal();
			parentTactic.assignAI();
		}
	}
}
