/*
 * Runs suppressing fire from a leaning cell onto a list of cells. beginRound counts a special
 * action for players, records a voice line and primes the shot timer. nextFrameTick first turns
 * the character toward angleRotatingTo, and once it is aligned applies suppression a single time.
 * After that it emits fake tracer events and, for characters above level 4, fires real shots each
 * timeBetweenShots. endAction is reached from endTurn and onDeath, and removes the suppression
 * while the action is still active.
 */
using UnityEngine;
using System.Collections.Generic;

public class SuppressingFireAI : CharacterAI {
	
	public Character character;
	public GridCell cellLeaningInto;
	
	public float timeBetweenShots;

	public float angleRotatingTo;
	
	private List<GridCell> suppressedCells;
	
	public float lastTracerTime;

	public bool isRotating = true;
	
	public SuppressingFireAI(Character _dude, float _angleRotatingTo, List<GridCell> _suppressedCells, float _timeBetweenShots, GridCell _cellLeaningInto) 
	{
		character = _dude;
		
		cellLeaningInto = _cellLeaningInto;
		
		// With no leaning cell, the character's own cell becomes the source for suppression and
		// cover checks.
		if(cellLeaningInto == null)
		{
			cellLeaningInto = character.MyGridCell;
		}

		Debug.Log(character.name+" is rotating to "+_angleRotatingTo);

		angleRotatingTo = _angleRotatingTo;
		suppressedCells = _suppressedCells;
		
		timeBetweenShots = _timeBetweenShots;
		
		ableToShoot = false;
	}


	public override void beginRound ()
	{

		character.isDefusing = false;

		PlayerCharacter pc = character as PlayerCharacter;
		if(pc!= null)
		{
			pc.specialActionsPerformed++;
		}

		base.beginRound ();
		
		ableToShoot = false;
		
		timer = timeBetweenShots;

		GameManager.m.gameRecording.AddEvent(new RecEventPlayVoice(character.voiceType + "Suppressing", 1.0f, Random.Range(0.2f, 1.0f)));
	}

	public void applySuppression()
	{

		Debug.Log(character.name+" is suppressing");

		List<GridCell> adjCells = character.adjacentCells();

		// Only the first closed adjacent door within view of the target angle is opened; the break
		// stops the search there.
		for(int i = 0; i < adjCells.Count; i++)
		{
			if(adjCells[i].isDoorClosed())
			{
				float cellAng = character.MyGridCell.angleToFaceCell(adjCells[i]);

				if(!character.isAngleOutOfView(cellAng, angleRotatingTo))
				{
					adjCells[i].openDoor(LineHelper.isSecondaryDoorDirection(cellAng), 5f, character);
					break;
				}
			}
		
		}
		
		foreach(GridCell g in suppressedCells)
		{
			g.applySuppression(cellLeaningInto);
			
			// Only the first occupant of each cell is checked, and it is cast to EnemyCharacter
			// when isEnemy is true.
			if(g.occupants.Count > 0 && g.occupants[0].isEnemy())
			{
				EnemyCharacter e = g.occupants[0] as EnemyCharacter;
				e.shotAt(character);
			}
		}
		
		character.isShooting = true;
	}
	
	
	
	public override void nextFrameTick ()
	{
		base.nextFrameTick ();

		timer -= GameRecording.recordingDeltaTime;

		Transform heard = character.transform;
		
		// This test uses the raw difference: view 359.8 against target 0 enters the lerp branch,
		// and the wrapped check below then fires at once with 0.2.
		if(isRotating && Mathf.Abs(character.directionOfView - angleRotatingTo) >= 0.5f)
		{
			character.desiredDirectionOfView = angleRotatingTo;
			character.directionOfView = Mathf.LerpAngle(character.directionOfView, angleRotatingTo, GameRecording.recordingDeltaTime*5f);
			
			float dif =Mathf.Abs(character.directionOfView - angleRotatingTo);
			
			if(dif > 180)
				dif = 360 - dif;
			
			if(dif < 0.5f)
			{
				applySuppression();
				isRotating = false;
			}else
				return;
			
		}else if(isRotating){
			applySuppression();
			isRotating = false;
		}else{
		
			spawnFakeTracers();
				
			if(character.myInfo.level > 4)
			{
				if(timer <= 0)
				{
					timer = timeBetweenShots;
					
					foreach(GridCell g in suppressedCells)
					{
						if(g.occupants.Count > 0)
						{
							float dif = GridCell.LinearDistanceBetweenCells(cellLeaningInto, g);
							
							bool canShootBecauseCover = true;
							
							// Half cover blocks shots only from two or more cells away; closer
							// targets ignore it.
							if(dif >= 2)
							{
								if(g.hasHalfCoverFromCell(cellLeaningInto))
								{
									canShootBecauseCover = false;
								}
							}
							
							
							if(canShootBecauseCover && character.myInfo.level >= 5 && g.occupants[0].isEnemy() && !g.occupants[0].checkHasFudgedHalfCover(cellLeaningInto))
								character.myGun.fireAtTarget(g.occupants[0]);
						}
					}
				}
			}
		}
		
	}
	
	public override void endTurn ()
	{
		base.endTurn ();

		endAction();
	}
	
	public override void endAction()
	{
		
		// Suppression is unapplied only while the action is active, so the same removal does not
		// run again once it has ended.
		if(takingAction)
		{	
			foreach(GridCell g in suppressedCells)
				g.unapplySuppression(cellLeaningInto);
		}

		character.isShooting = false;
		base.endAction ();



	}

	private void spawnFakeTracers()
	{
		// Tracers are throttled to one per 0.2 virtual seconds: last at 1.0 skips at 1.15 and
		// emits at 1.2.
		if(GameManager.m.gameRecording.VirtualTotalTime - lastTracerTime >= 0.2f)
		{
			lastTracerTime = GameManager.m.gameRecording.VirtualTotalTime;
			GameManager.m.gameRecording.AddEvent( new RecEventFakeTracer(character));
		}

	}
	
	public override void onDeath ()
	{
		base.onDeath ();
		
		endAction();
	}
}
