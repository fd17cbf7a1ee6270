/*
 * A soldier on the tile grid: its health, armor and condition, facing and vision, target
 * acquisition and firing, leaning, stacked status counters, and how its gear and head models are
 * built. Simulation and display run separately. takeDamage, defeat, permaDefeat and setDbno change
 * health and condition and add events to GameManager.m.gameRecording, while takeDamageVisual,
 * defeatVisual and dbnoVisual drive visualHealth, health blocks and the animator. Each simulation
 * tick, runFrameTick advances the gun cooldown and the AI, and shootGun turns directionOfView
 * toward targets using gameRecording.VirtualTotalTime. The grid cell always comes from virtuaMan
 * through setupGridCoordinates, which also keeps the cell's occupants current. LoadGear rebuilds
 * equipment meshes, shifts maxHealth and maxArmor by armor values, then resets movement distance
 * and health.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base class for soldiers. Many members cast this to PlayerCharacter or EnemyCharacter with "as"
/// and branch on the result, so behaviour differs by subclass even where no method is overridden.
/// </summary>
public class Character : MonoBehaviour {
	
	public enum alignment {player, enemy, hostage};
	
	/// <summary>
	/// Only good counts as alive for isAlive. setDbno sets dbno, defeat sets dead, and permaDefeat
	/// sets permadead; permaDefeat is reached when a dbno character takes any further damage.
	/// </summary>
	public enum condition {good, dead, dbno, permadead};
	public enum damageType {bullet, grenade, breach, sniper, defusal, shotgun, slash};
	/// <summary>
	/// The four fields missesTreatedAs through critsTreatedAs default to mapping each result onto
	/// itself.
	/// </summary>
	public enum shotHitType {miss, graze, hit, crit}
	public enum TacticVariation {
								Unassigned, 
								Move, 
								HalfSpeed, 
								HoldPosition, 
								UseConsumable, 
								UseGrenade, 
								ThrowAndGo, 
								Stabilize, 
								Suppression, 
								Reload, 
								Sprint, 
								WedgeDoor, 
								MoveMoraleBoost,
								BetweenTheEyes,
								PassItOn,
								KillShot,
								Surprise,
								FirstShot,
								Ghost,
								DrawFire,
								Regeneration, 
								CatchTactic
							};
	public const float timeToDBNOstate = 0.035f;
	
	/// <summary>
	/// Reset to 0 by setDbno when the character goes down.
	/// </summary>
	protected float timeDeadFor = 0;
	
	//head setup
	public GameObject[] headAccessories;
	public GameObject facemask;
	
	public HealthBlocks myHealthBlocks;
	
	public Material[] goodFrozenMat;
	public bool isFrozenSynapse = false;
	/// <summary>
	/// Scale restored by unDefeatVisual after defeatVisual has tweened frozenSynapseCircle down to
	/// zero.
	/// </summary>
	protected Vector3 frozenSynapseCircleBaseScale = Vector3.one;
	public GameObject frozenSynapseCircle;
	
	public bool isPooled = false;
	//player attributes
	public CharacterInfo myInfo;
	/// <summary>
	/// Heading in degrees used to pick a door's secondary direction in onNewCell and as the base of
	/// the leg-animation angles in handleLegAnimation.
	/// </summary>
	public float directionOfMove = 0;
	/// <summary>
	/// Facing in degrees around Y. shootGun, the rotation code and leaning all write it, and
	/// isAngleOutOfView measures the vision cone from it.
	/// </summary>
	public float directionOfView = 0;
	public float desiredDirectionOfView;
	/// <summary>
	/// Half-width of the vision cone: the cone spans directionOfView minus this to directionOfView
	/// plus this, so 30 gives a 60 degree cone.
	/// </summary>
	public int angleOfView = 30;
	public int rigidVisionConeAngle = 10;
	/// <summary>
	/// Overwritten with the gun's range each time LoadGun or LoadGunFromMetroDatabase equips a gun.
	/// </summary>
	public float maxVisionDistance = 50;
	/// <summary>
	/// Distance the character may path in a 5 second turn, set from ModifiedSpeed plus
	/// TotalSpeedMod. moveSpeed and currentMaxPathDistance scale it by time.
	/// </summary>
	public float maxPathDistance = 0;
	/// <summary>
	/// Column and row in grids[0]. setupGridCoordinates derives them from virtuaMan's position, and
	/// MyGridCell reads the cell back from them.
	/// </summary>
	public int gridX;
	public int gridZ;
	/// <summary>
	/// Cell the character looks from while leaning. canSeeTargetCell resolves it lazily when
	/// isLeaning is set but this is null.
	/// </summary>
	public GridCell cellLeaningInto = null;
	/// <summary>
	/// Facing saved by startLeaning and startCrouchLeaning so stopLeaning can turn the character
	/// back.
	/// </summary>
	public float directionWhenStartedLeaning = 0;
	[NonSerialized] public int placeInStack = 0;
	[NonSerialized] public GameManager.InsertionPoint insertionPoint;
	public bool isMoving = false;
	public bool isSprinting = false;
	public bool isHalfSpeed = false;
	public bool isShooting = false;
	public bool playShotgun = false;
	public bool playShotgunPump = false;
	public bool isCrouching = false;
	public bool isStandingOverride = false;
	public bool isLeaning = false;
	public bool isLeaningLeft = false;
	public bool isCrouchLeaning = false;
	public bool isSuppressedAnim = false;
	public bool isFiddling = false;
	public bool isFlashed = false;
	public bool isDefusing = false;
	public bool isGunUp = false;
	public bool rotateOverride = false;
	public bool isGhost = false;
	public bool isDrawingFire = false;
	public int numKills = 0;
	public int maxHealth = 10;
	public int maxArmor = 0;
	/// <summary>
	/// Simulation health. visualHealth holds what the display shows, and the two are reconciled by
	/// instantRevive and LoadGear.
	/// </summary>
	public int health;
	public GridCell entryDoor;
	[NonSerialized] public int totalDamageTaken = 0;
	/// <summary>
	/// Stamped with recording virtual time by setDbno. isPostDbno counts its 5 seconds from this
	/// value.
	/// </summary>
	public float timeDbno = -666;
	public int visualHealth;
	public condition myCondition = condition.good;
	[NonSerialized] public float deathTime = 0;
	public alignment myAlignment = alignment.player;
	/// <summary>
	/// Floor that acquireTarget applies to acquireTime after all modifiers.
	/// </summary>
	public float minimumAcquireTime = 0.08f;
	[NonSerialized] public bool layer3On = true;
	
	//ai overrides
	public Tactic personalTactic;
	public CharacterAI myAI;
	[NonSerialized] public bool shotAtInCoverThisRound = false;
	public TacticVariation tacticVariation;
	
	
	//this man's loadout
	public Loadout myLoadout;
	
	//gearstuff
	public Transform internalCameraPivot;
	[NonSerialized]public Vector3 internalCameraLocPos;
	public Transform grenadeHandle;
	public Transform gunHandle;
	public Transform gunHolster;
	public string defaultGun;
	public Gun myGun;
	public EquipmentPiece itemOne;
	public EquipmentPiece itemTwo;
	public EquipmentPiece backupOne;
	public EquipmentPiece backupTwo;
	/// <summary>
	/// SelectedItem's getter treats slots 0 and 1 as itemOne. Its setter treats only 1 as itemOne,
	/// so writing with slot 0 replaces itemTwo.
	/// </summary>
	public int currItemSlot;

	public Transform elbowNeck;
	public IKLimb ikLimb;
	
	/// <summary>
	/// Per-pose limb positions, serialized so they can be set in the inspector.
	/// </summary>
	[System.Serializable]
	public class IKLimbSetup{
		public Vector3 breachOnePos;
		public Vector3 breachTwoPos;
		public Vector3 breachFourPos;
		public Vector3 standingPos;
		public Vector3 shotgunStandingPos;
		public Vector3 pistolMarketPos;
		public Vector3 crouchingPos;
		public Vector3 leanLeftPos;
		public Vector3 leanRightPos;
		public Vector3 crouchFireOverCoverPos;
		public Vector3 shootOverPos;
		
		public Vector3 idle1Pos;
		public Vector3 idle3Pos;
		public Vector3 idle5Pos;
	
	}
	
	/// <summary>
	/// Snapshot of the animation flags, read and written in one go through MyAnimState.
	/// </summary>
	public struct CharAnimState {
		public bool _isMoving;
		public bool _isSprinting;
		public bool _isHalfSpeed;
		public bool _isShooting;
		public bool _isCrouching;
		public bool _isLeaning;
		public bool _isLeaningLeft;
		public bool _isCrouchLeaning;
		public bool _isSuppressedAnim;
		public bool _isFiddling;
		public bool _isDefusing;
		public bool _isGunUp;
	}
	
	/// <summary>
	/// Describes one death. It is passed to RecEventDeath, to GameManager.m.enemyDied or
	/// playerDied, and to defeatVisual, which uses deathAnim and delayed.
	/// </summary>
	public class DeathAction {
		public damageType damType;
		public Character shooter;
		public Character victim;
		public Vector3 grenadePos;
		public Bomb bomb;
		public int deathAnim;
		public bool delayed;
		
		public DeathAction(damageType _damType, Character _shooter, Character _victim, Vector3 _grenadePos, int _deathAnim) {
			damType = _damType;
			shooter = _shooter;
			victim = _victim;
			grenadePos = _grenadePos;
			deathAnim = _deathAnim;
		}
		
		/// <summary>
		/// Defusal form: the defuser goes into shooter, victim stays null, grenadePos stays zero
		/// and deathAnim stays 0.
		/// </summary>
		public DeathAction(damageType _damType, Character defuser, Bomb _bomb) {
			damType = _damType;
			shooter = defuser;
			bomb = _bomb;
		}
	}
	
	public IKLimbSetup ikLimbSetup;
	protected float layer3Weight;
	//characters to set equipment of
	public string defaultUniform;
	public string defaultVest;
	public string defaultHelmet;
	public TorsoWear myUniform;
	public TorsoWear myVest;
	public Helmet myHelmet;
	public Helmet myFacegear;

	//squad properties
	[NonSerialized] public Squad mySquad;
	[NonSerialized] public int indexInSquad;

	//visibility
	public List<GridCell> visibleCells = new List<GridCell>();
	public Character personShootingAt = null;
	public bool isTargetInCover = false;
	public float acquireTime = 0;
	public float timeAcquired = 0;
	public float timeSinceAcquired = 0;
	[NonSerialized] public float angleWhenAcquired = 0;
	
	//reveal and hide
	public Renderer[] bodyRenderers;
	public Renderer[] myRenderers;
	[NonSerialized]public List<Material[]> allMaterials;
	public OutlineFix overlayOutline;
	public bool isHidden = false;
	public ParticleSystem confusedParticle;
	public ParticleSystem coldAirBreath;
	protected float lastBreathTime = 0;
	protected float breathInterval = 0;
	[NonSerialized]public Vector3 lastPosition;
	
	//Status fields
	[NonSerialized]public bool initialized = false;
	/// <summary>
	/// Stacking counters: each inflict call adds one and each recover call removes one, and the
	/// effect holds while the count is above zero, so overlapping sources need matching recoveries.
	/// </summary>
	protected int blindness;
	protected int inabilityToMove;
	protected int friendlyFireness;
	/// <summary>
	/// Effects with turnDuration 0 are ticked every frame by runStatusEffects. Effects with a
	/// positive turnDuration count down in statusEffectsEndTurn.
	/// </summary>
	public List<StatusEffect> statusEffects = new List<StatusEffect>();
	//animation references
	[NonSerialized] public Animator mecanimAnimator;
	[NonSerialized] public Transform bloodPosition;
	public Transform headCenter;
	public Transform torsoCenter;
	[NonSerialized] public Transform virtuaMan;
	[NonSerialized] public HealthBar personalHealthBar;
	[NonSerialized] public OverlayElement myName;
	
	//gameplay data
	[NonSerialized]public bool markForCellRollback = false;
	
	//rotation
	public bool rotatingToFaceGuy;
	/// <summary>
	/// Rotation state shared by the startRotatingTo methods and shootGun: the angle to reach, the
	/// angle being left, the start time, the wait before turning and the turn duration, all in
	/// recording virtual time.
	/// </summary>
	public float angleToFace;
	public float timeStartedRotating = 0;
	public float timeWaitingToStartRotating = 0;
	public bool startedRotating;
	public float angleWasFacing;
	public float timeBeforeCanAcquire;
	public float timeToCompleteRotate;
	private int portraitNum = -1;
	//first shots
	public bool isFirstShot;
	/// <summary>
	/// Targets already fired on during first-shot mode. shootGun reads it so the cooldown reset and
	/// acquire-time trim happen once per target.
	/// </summary>
	List<Character> firstShotted = new List<Character>();
	/// <summary>
	/// Last cell the character turned toward. canSeeTargetCell counts it as visible for players
	/// once the turn has ended.
	/// </summary>
	public GridCell cellRotatingToFace = null;
	public int numOpponentsCanSee = 0;
	//esoteric
	public string voiceType;
	public bool considerOutOfView = false;
	public OverlayElement ekgLine;
	public HealthBlocks fakeEkg;
	public OverlayElement uavRevealIcon;
	/// <summary>
	/// Default values map each hit result to itself.
	/// </summary>
	public shotHitType missesTreatedAs = shotHitType.miss;
	public shotHitType grazesTreatedAs = shotHitType.graze;
	public shotHitType hitsTreatedAs = shotHitType.hit;
	public shotHitType critsTreatedAs = shotHitType.crit;
	public bool immuneToCrits = false;
	[NonSerialized] public int deathAnimType;
	[NonSerialized] public int recordingId;
	[NonSerialized] public float timeDiedVisual = -1;
	public bool observedDoorChange = false;
	protected GridCell cellLastRecalculatedAt;
	
	/// <summary>
	/// First point where AvoidDeathClipping's ray hit geometry. Later hits more than 0.3 away from
	/// it are ignored.
	/// </summary>
	protected Vector3 deathRayHitPointThing = Vector3.zero;
	protected float lastDirectionOfView = -1000;
	
	#region Properties
	/// <summary>
	/// Always reads the first grid, indexed by gridX and gridZ. Nothing here checks the indices
	/// against the grid's bounds.
	/// </summary>
	public virtual GridCell MyGridCell {
		get {
			return GridManager.gridManager.grids[0][gridX,gridZ];
		}
	}
	
	//animation state set, used for visualization for multi refactor
	public Character.CharAnimState MyAnimState {
		get {
			CharAnimState charAnimState = new CharAnimState();
			charAnimState._isMoving = this.isMoving;
			charAnimState._isSprinting = this.isSprinting;
			charAnimState._isHalfSpeed = this.isHalfSpeed;
			charAnimState._isShooting = this.isShooting;
			charAnimState._isCrouching = this.isCrouching && this.isStandingOverride == false;
			charAnimState._isLeaning = this.isLeaning;
			charAnimState._isLeaningLeft = this.isLeaningLeft;
			charAnimState._isCrouchLeaning = this.isCrouchLeaning;
			charAnimState._isSuppressedAnim = this.MyGridCell.isSuppressed;
			charAnimState._isFiddling = this.isFiddling;
			charAnimState._isDefusing = this.isDefusing;
			charAnimState._isGunUp = this.isStandingOverride;
			return charAnimState;
		}
		set {
			this.isMoving = 			value._isMoving;
			this.isSprinting = 			value._isSprinting;
			this.isHalfSpeed = 			value._isHalfSpeed;
			this.isShooting = 			value._isShooting;
			this.isCrouching = 			value._isCrouching;
			this.isGunUp = 			value._isGunUp;
			this.isLeaning = 			value._isLeaning;
			this.isLeaningLeft = 		value._isLeaningLeft;
			this.isCrouchLeaning = 		value._isCrouchLeaning;
			this.isSuppressedAnim = 	value._isSuppressedAnim;
			this.isFiddling = 			value._isFiddling;
			this.isDefusing = 			value._isDefusing;
		}
	}
	
	//selectedItem
	public EquipmentPiece SelectedItem {
		get {
			if (currItemSlot == 1 || currItemSlot == 0) {
				return itemOne;
			} else {
				return itemTwo;
			}
		}
		set {
			if (currItemSlot == 1) {
				backupOne = itemOne;
				itemOne = value;
			} else {
				backupTwo = itemTwo;
				itemTwo = value;
			}
		}
	}
	
	/// <summary>
	/// A missing vest adds 2.5 and a missing helmet adds 1.25 to the sum of gear speed impacts.
	/// With no gear: 3.75 rounds to 4. Mathf.RoundToInt rounds halves to even, so a total of 2.5
	/// gives 2.
	/// </summary>
	public int TotalSpeedMod {
		get {
			float mod = 0;
			if (myVest != null) {
				mod += myVest.speedImpact;
			} else {
				mod += 2.5f;
			}
			if (myHelmet != null) {
				mod += myHelmet.speedImpact;
			} else {
				mod += 1.25f;
			}
			return Mathf.RoundToInt(mod);
		}
	}
	#endregion
	
	#region Animation
	//deathray stuff
	public void AvoidDeathClipping() {
		AnimationCurve animApply;
		if (deathAnimType == 1) {
			animApply = GameManager.m.deathAnimCurves.fallForward;
		} else if (deathAnimType == 2) {
			animApply = GameManager.m.deathAnimCurves.fallForward2;			
		} else if (deathAnimType == 3) {
			animApply = GameManager.m.deathAnimCurves.fallBackward;
		} else {
			animApply = GameManager.m.deathAnimCurves.fallOnButt;
		}
		
		float timeExisted = Time.time-timeDiedVisual;
		float apply;
		// Once past the curve's end, the final value is held and timeDiedVisual is set to -1.
		if (timeExisted <= animApply.length) {
			apply = animApply.Evaluate(timeExisted);
		} else {
			apply = animApply.Evaluate(animApply.length);
			timeDiedVisual = -1;
		}
		// A zero reach means the pose projects nothing, so no ray is cast.
		if (Mathf.Abs(apply) <= 0f) {
			return;
		}
		
		Debug.DrawRay(transform.position+new Vector3(0,0.5f,0), (apply > 0 ? transform.forward : -transform.forward)*Mathf.Abs(apply), Color.red);
		RaycastHit hit;
		if (Physics.Raycast (transform.position+new Vector3(0,0.5f,0), apply > 0 ? transform.forward : -transform.forward, out hit, Mathf.Abs(apply), LayerMasks.environmentAndObstructionsAndImpassable)) {
			// Latches the first contact so that only that obstacle pushes the body.
			if (deathRayHitPointThing == Vector3.zero) {
				deathRayHitPointThing = hit.point;
			}
			if (Vector3.Distance(deathRayHitPointThing,hit.point) > 0.3f) {
				return;
			}
			float amountToMove = Mathf.Abs(apply)-hit.distance;
 			if (amountToMove > 0) {
				transform.Translate(Vector3.back*amountToMove*(apply > 0 ? 1 : -1), Space.Self);
			}
		}
	}
	
	/// <summary>
	/// Only reparents the gun. UpdateGunPosition then eases it onto the new parent's origin.
	/// </summary>
	public void GunSling(bool toSling) {
		myGun.transform.parent = toSling ? gunHolster : gunHandle;
	}
	
	/// <summary>
	/// Eases the gun toward zero local offset and rotation: 0.1 units and 15 degrees per call,
	/// snapping once under 0.1 units or 5 degrees. An offset of 0.35 goes to 0.25, then 0.15, then
	/// 0.05, which snaps to zero on the third call.
	/// </summary>
	public void UpdateGunPosition() {
		if (Vector3.Distance(myGun.transform.localPosition, Vector3.zero) > 0) {
			myGun.transform.localPosition = Vector3.MoveTowards(myGun.transform.localPosition, Vector3.zero, 0.1f);
			if (Vector3.Distance(myGun.transform.localPosition, Vector3.zero) < .1f) {
				myGun.transform.localPosition = Vector3.zero;
			}
		}
		
		if (Vector3.Distance(myGun.transform.localEulerAngles, Vector3.zero) > 0) {
			myGun.transform.localRotation = Quaternion.RotateTowards(myGun.transform.localRotation, Quaternion.identity, 15);
			if (Quaternion.Angle(myGun.transform.localRotation, Quaternion.identity) < 5) {
				myGun.transform.localEulerAngles = Vector3.zero;
			}
			
		}
	}
	#endregion
	
	#region Health
	//Health methods
	/// <summary>
	/// deals damage to the character and initiates death if so
	/// </summary>
	/// <param name="amount">Amount.</param>
	public void takeDamage(int amount, damageType damType, Vector3 grenadePos, Character _shooter) {
		if (GameManager.m.invincibleMans) {
			return;
		}
		if (this.myAlignment == alignment.enemy && _shooter.myAlignment == alignment.player) {
			(_shooter as PlayerCharacter).enemyAssists[recordingId] = true;
		}
		// Medics of level 15 or more below a quarter of max health take ceil(10%) less damage. 7
		// becomes 6. 1 becomes 0, which the floor below raises back to 1.
		if (isMedic() && myInfo.level >= 15) {
			if (health < maxHealth*.25f) {
				amount -= Mathf.CeilToInt(0.1f*amount);	
			}
		}
		
		if (amount < 1) {
			amount = 1;
		}
		health -= amount;
		totalDamageTaken += amount;
		ScDebug.Log("Damaging "+name+" for "+amount);
		ScDebug.Log("Health now "+health);
		if (health > maxHealth) {
			health = maxHealth;	
		}
		
		// Only the first drop to zero defeats. After that, isAlive is false, so further damage
		// goes to the dbno check.
		if (health <= 0 && isAlive()) {
			defeat(damType, grenadePos, _shooter);
		} else if (isDbno()) {
			permaDefeat(damType, grenadePos, _shooter);
		}
		
			
	}
	
	/// <summary>
	/// Display side of damage, done separately from takeDamage. Bullet and shotgun hits set the
	/// animator's "wasShot". visualHealth is clamped at zero, then the player overlay or the enemy
	/// health blocks refresh.
	/// </summary>
	public void takeDamageVisual(int amount, damageType damType) {
		if (damType == damageType.bullet || damType == damageType.shotgun) {
			mecanimAnimator.SetInteger("wasShot", 1);
		}
		visualHealth -= amount;
		if (visualHealth < 0) {
			visualHealth = 0;	
		}
		if (myAlignment == alignment.player) {
			NGUI_TacOverlay.tacOverlay.UpdateSoldierHealthOverlays();
		} else {
			setEnemyHealthBlocks();
		}
	}
	
	/// <summary>
	/// Splits an enemy's visualHealth into health and armor blocks. Armor is maxHealth minus the
	/// blocks' health capacity, raised to at least ec.fakeArmor, and raising it shrinks the health
	/// capacity. Example: maxHealth 14, capacity 10 and fakeArmor 6 give armor 6 and capacity 8;
	/// visualHealth 11 shows 8 health and 3 armor, and 5 shows 5 and 0.
	/// </summary>
	public void setEnemyHealthBlocks() {
		EnemyCharacter ec = this as EnemyCharacter;
		if (ec != null && myHealthBlocks != null) {
			float myMaxHealth = myHealthBlocks.maxHealth;
			float myFakeArmor = maxHealth-myHealthBlocks.maxHealth;
			//make sure their fake armor is never below fake armor val.
			if (myFakeArmor < ec.fakeArmor) {
				myFakeArmor = ec.fakeArmor;
				myMaxHealth = maxHealth - myFakeArmor;
			}
			if (visualHealth > myMaxHealth) {
				myHealthBlocks.setHealth(myMaxHealth);
				myHealthBlocks.setArmor(visualHealth-myMaxHealth);
			} else {
				myHealthBlocks.setHealth(visualHealth);
				myHealthBlocks.setArmor(0);
			}
		}
	}
	
	/// <summary>
	/// Same split as setEnemyHealthBlocks, applied through the blocks' Immediate setters.
	/// </summary>
	public void setEnemyHealthBlocksImmediate() {
		EnemyCharacter ec = this as EnemyCharacter;
		if (ec != null && myHealthBlocks != null) {
			float myMaxHealth = myHealthBlocks.maxHealth;
			float myFakeArmor = maxHealth-myHealthBlocks.maxHealth;
			//make sure their fake armor is never below fake armor val.
			if (myFakeArmor < ec.fakeArmor) {
				myFakeArmor = ec.fakeArmor;
				myMaxHealth = maxHealth - myFakeArmor;
			}
			if (visualHealth > myMaxHealth) {
				myHealthBlocks.setHealthImmediate(myMaxHealth);
				myHealthBlocks.setArmorImmediate(visualHealth-myMaxHealth);
			} else {
				myHealthBlocks.setHealthImmediate(visualHealth);
				myHealthBlocks.setArmorImmediate(0);
			}
		}
	}
	
	/// <summary>
	/// Player version: armor absorbs damage first. maxHealth 14, maxArmor 4 and visualHealth 12
	/// mean 2 damage, so 2 armor and 10 health; visualHealth 8 means 6 damage, so 0 armor and 8
	/// health. Hidden characters show empty blocks.
	/// </summary>
	public void setPlayerHealthBlocksImmediate() {
		float myDamageTaken = maxHealth-visualHealth;
		if (myHealthBlocks != null) {
			if (isHidden) {
				myHealthBlocks.setArmorImmediate(0);
				myHealthBlocks.setHealthImmediate(0);
			} else if (myDamageTaken < maxArmor) {
				myHealthBlocks.setArmorImmediate(maxArmor-myDamageTaken);
				myHealthBlocks.setHealthImmediate(maxHealth-maxArmor);
			} else {
				myHealthBlocks.setArmorImmediate(0);
				myHealthBlocks.setHealthImmediate(visualHealth);
			}
		}
	}
	
	/// <summary>
	/// Same armor-first split as setPlayerHealthBlocksImmediate, without the hidden case, through
	/// the non-immediate setters.
	/// </summary>
	public void setPlayerHealthBlocks() {
		float myDamageTaken = maxHealth-visualHealth;
		if (myHealthBlocks != null) {
			if (myDamageTaken < maxArmor) {
				myHealthBlocks.setArmor(maxArmor-myDamageTaken);
				myHealthBlocks.setHealth(maxHealth-maxArmor);
			} else {
				myHealthBlocks.setArmor(0);
				myHealthBlocks.setHealth(visualHealth);
			}
		}
	}

	/// <summary>
	/// Heal the specified amount.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public void healDamage(int amount) {
		bool wasDead = isDead();
		health += amount;
		if (health > maxHealth) {
			health = maxHealth;	
		}
		myCondition = condition.good;
		if (wasDead) {
			revive();
		}
		
	}
	
	/// <summary>
	/// Defeat the specified damType, grenadePos and shooter.
	/// </summary>
	/// <param name="damType">Damage type.</param>
	/// <param name="grenadePos">Grenade position.</param>
	/// <param name="shooter">Shooter.</param>
	public void defeat(damageType damType, Vector3 grenadePos, Character shooter) {
		DeathAction deathAction = new DeathAction(damType, shooter, this, grenadePos, deathAnimation(damType));
		
		GameManager.m.gameRecording.AddEvent(new RecEventDeath(this, deathAction));
		myCondition = condition.dead;
		EnemyCharacter thisEnemy = this as EnemyCharacter;
		if (thisEnemy != null) {
			GameManager.m.addADeadEnemy(thisEnemy);	
		}
		if (isEnemy() && shooter.isPlayer()) {
			if (isFrozenSynapse) {
				AchievementManager.frozenSynapseEnemyKilled();	
			}
			GameManager.m.enemyDied(deathAction);
			(shooter as PlayerCharacter).enemyAssists[recordingId] = false;
			(shooter as PlayerCharacter).enemyKills[recordingId] = true;
			// The killer's assist flag was cleared just above, so only the other soldiers with
			// assists trigger the achievement, once each.
			foreach (PlayerCharacter pc in GameManager.m.playerCharacters) {
				if (pc.enemyAssists[recordingId] == true) {
					AchievementManager.assisted();
				}
			}
			string levelName = "terr_" + PlayerValues.currMissionLocationShort()+"_";
			levelName += PlayerValues.currentMissionName;
			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("player_soldier_position", shooter.myCoordinateString());
			args.Add("enemy_soldier_position", this.myCoordinateString());
		} else {
			GameManager.m.playerDied(deathAction);
			string levelName = "terr_" + PlayerValues.currMissionLocationShort()+"_";
			levelName += PlayerValues.currentMissionName;
			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("enemy_soldier_position", shooter.myCoordinateString());
			args.Add("player_soldier_position", this.myCoordinateString());
		}
		isShooting = false;
		health = 0;
		if (myAI != null) {
			myAI.onDeath();
			if (!myAI.actsWhileDead) {
				
			}
		}
		// Tweens are removed at once so nothing keeps moving the body after death.
		iTween[] iTweens = GetComponents<iTween>();
		foreach (iTween iT in iTweens) {
			DestroyImmediate(iT);	
		}
		// Leaves the cell's occupant list so others can move into the cell.
		MyGridCell.occupants.Remove(this);
		if (GetComponent<CharacterController>()) {
			GetComponent<CharacterController>().enabled = false;
		}
		deathTime = Time.time;
	}
	
	//for permadeath
	/// <summary>
	/// Permadefeat the specified damType, grenadePos and shooter.
	/// </summary>
	/// <param name="damType">Damage type.</param>
	/// <param name="grenadePos">Grenade position.</param>
	/// <param name="shooter">Shooter.</param>
	public void permaDefeat(damageType damType, Vector3 grenadePos, Character shooter) {
		DeathAction deathAction = new DeathAction(damType, shooter, this, grenadePos, deathAnimation(damType));
		
		GameManager.m.gameRecording.AddEvent(new RecEventDeath(this, deathAction));
		myCondition = condition.permadead;
		GameManager.m.permadeathLastTurn = true;
		EnemyCharacter thisEnemy = this as EnemyCharacter;
		if (thisEnemy != null) {
			GameManager.m.addADeadEnemy(thisEnemy);	
		}
		isShooting = false;
		health = 0;
		iTween[] iTweens = GetComponents<iTween>();
		foreach (iTween iT in iTweens) {
			DestroyImmediate(iT);	
		}
		MyGridCell.occupants.Remove(this);
		if (GetComponent<CharacterController>()) {
			GetComponent<CharacterController>().enabled = false;
		}
		deathTime = Time.time;
	}
	
	/// <summary>
	/// Visuals for the defeat
	/// </summary>
	/// <returns>The visual for defeat.</returns>
	public IEnumerator defeatVisual(DeathAction deathAction) {
		if (deathAction.delayed) {
			yield return new WaitForSeconds(0.1f);
		}
		// The dbno ring only goes away on permadeath. A plain death leaves it in place.
		if (myCondition == condition.permadead && fakeEkg != null) {
			Destroy(fakeEkg.gameObject);
			fakeEkg = null;
		}
		mecanimAnimator.SetBool("isShooting", false);
		if (isFrozenSynapse && frozenSynapseCircle != null) {
			iTween.ScaleTo (frozenSynapseCircle, iTween.Hash("scale",Vector3.zero,
																"time",2f,
																"easeType",iTween.EaseType.easeInSine,
																"delay",0.5f
																));
		}
		myHealthBlocks.setArmor(0);
		myHealthBlocks.setHealth(0);
		if(confusedParticle) {
			confusedParticle.renderer.enabled = false;
			if (confusedParticle.isPlaying) {
				confusedParticle.Stop();
			}
		}
		if (myAlignment == alignment.player) {
			myName.isActive = false;
		}
		if (overlayOutline) {
			overlayOutline.DisableOverlay();
		}
		// Layer 3 gets full weight so the death override on that layer shows.
		mecanimAnimator.SetLayerWeight(3, 1);
		if (myAlignment == alignment.enemy) {
			layer3On = true;
		}
		if (myAlignment == alignment.player) {
			mecanimAnimator.SetBool("isMoving", false);
			mecanimAnimator.SetFloat("direction", 0);
			mecanimAnimator.SetFloat("moveDir", 0);
			mecanimAnimator.SetBool("isShooting", false);
		}
		mecanimAnimator.SetInteger("overrideMode", deathAction.deathAnim);
		timeDiedVisual = Time.time;
		EnemyCharacter eC = this as EnemyCharacter;
		if (eC != null && eC.mySightLine != null) {
			eC.mySightLine.renderer.enabled = false;
		}
		yield return 0;
	}
	
	/// <summary>
	/// Uns the defeat visual.
	/// </summary>
	public void unDefeatVisual() {
		if (fakeEkg != null) {
			Destroy(fakeEkg.gameObject);
			fakeEkg = null;
		}
		if (myAlignment == alignment.player) {
			myName.isActive = true;
		} else {
			EnemyCharacter eC = this as EnemyCharacter;
			if (eC != null && eC.mySightLine != null && eC.isMarksman) {
				eC.mySightLine.renderer.enabled = true;
			}
		}
		if (isFrozenSynapse && frozenSynapseCircle != null) {
			iTween.Stop(frozenSynapseCircle);
			frozenSynapseCircle.transform.localScale = frozenSynapseCircleBaseScale;
		}
		if (myHealthBlocks != null) {
			myHealthBlocks.gameObject.SetActive(true);	
		}
		mecanimAnimator.SetInteger("overrideMode", 0);
	}
	
	public virtual void deathTick() {
	}
	
	/// <summary>
	/// Sets the dbno.
	/// </summary>
	public void setDbno() { 
		timeDeadFor = 0; 
		myCondition = Character.condition.dbno;
		health = 0;
		GameManager.m.gameRecording.AddEvent(new RecEventDbno(this));
		timeDbno = GameManager.m.gameRecording.VirtualTotalTime;
	}	
	
	/// <summary>
	/// Visuals for dbno.
	/// </summary>
	/// <returns>The visual.</returns>
	public IEnumerator dbnoVisual() {
		if (fakeEkg == null) {
			fakeEkg = Instantiate(Resources.Load("DeathRing", typeof(HealthBlocks)), Vector3.zero, Quaternion.identity) as HealthBlocks;

	   		fakeEkg.transform.parent = transform;
			fakeEkg.transform.localPosition = Vector3.zero;
			fakeEkg.transform.localEulerAngles = Vector3.zero;
			fakeEkg.transform.localScale = Vector3.one*6;
		}
		yield return 0;
	}
	
	/// <summary>
	/// unshows the confused.
	/// </summary>
	public void unshowConfused() {
		mecanimAnimator.SetBool("flashed",false);
        confusedParticle.Stop();
		EnemyCharacter eC = this as EnemyCharacter;
		if (eC != null) {
			eC.layer3On = false;
			if (eC.mySightLine != null && eC.isMarksman) {
				eC.mySightLine.renderer.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// clears the confused particles.
	/// </summary>
	public void clearConfusedParticles() {
		confusedParticle.Clear();
	}
	
	
	
	/// <summary>
	/// shows the confused.
	/// </summary>
	public void showConfused() {
		mecanimAnimator.SetBool("flashed",true);
		confusedParticle.renderer.enabled = true;
        confusedParticle.Play();
		EnemyCharacter eC = this as EnemyCharacter;
		if (eC != null) {
			eC.layer3On = true;
			if (eC.mySightLine != null && eC.isMarksman) {
				eC.mySightLine.renderer.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Revive this instance.
	/// </summary>
	public void revive() {
		myCondition = condition.good;
		MyGridCell.occupants.Add(this);
	}
	
	/// <summary>
	/// Restores a revived character after playback. The virtual and visible transforms are both
	/// snapped to the current cell, and the cell's occupant entry is refreshed.
	/// </summary>
	public void reviveAfterReplay() {
		unDefeatVisual();
		placeOnCell(MyGridCell);
		placeActualOnCell(MyGridCell);
		NGUI_TacOverlay.tacOverlay.UpdateSoldierHealthOverlays();
	}
	
	/// <summary>
	/// instants the revive, no dbno!
	/// </summary>
	/// <param name="healthAmount">Health amount.</param>
	public void instantRevive(float healthAmount) {
		if (isAlive()) {
			return;	
		}
		if (fakeEkg) {
			Destroy(fakeEkg.gameObject);
			fakeEkg = null;	
		}
		healDamage(Mathf.RoundToInt(healthAmount));
		visualHealth = health;
		unDefeatVisual();
		tacticVariation = TacticVariation.Unassigned;
		myAI = null;
		personalTactic = null;
		NGUI_TacOverlay.tacOverlay.UpdateSoldierHealthOverlays();
		if (GameManager.m.isPlanningPhase()) {
			NGUI_TacOverlay.tacOverlay.UpdateManBarTactics();
		}
		GridCell closestCell = MyGridCell.nearestUnoccupiedCell();
		if (closestCell != MyGridCell) {
			placeOnCell(closestCell);
			placeActualOnCell(closestCell);
		}
		
		//turn off stablize
		for (int i = 0; i < GameManager.m.playerCharacters.Length; ++i) {
			
			PlayerCharacter pc = GameManager.m.playerCharacters[i];
			if (pc.isOutOfTheGame()) {
				continue;
			}
			if (pc.tacticVariation == TacticVariation.Stabilize) {
				//if we're viewing this man, we look to see if anyone else can stabilizee
				if (GameManager.m.currentlyFocusedOnSoldier == pc) {
					if (TacticHelper.isStabilizeAvailable(pc)) {
						if (GameManager.m.currentTactic != null) {
							GameManager.m.currentTactic.cancel();
						}
						GameManager.m.startChoosingForStabilize();
					} else {
						NGUI_TacOverlay.tacOverlay.soldierCurrMoves[i] = NGUI_TacOverlay.MoveType.move;
						GameManager.m.startChoosingForMoveIndividual();
						pc.tacticVariation = TacticVariation.Move;
						NGUI_TacOverlay.tacOverlay.ToggleActiveTacticVariation(i); 
						NGUI_TacOverlay.tacOverlay.updateCommandPanelText();
						NGUI_TacOverlay.tacOverlay.UpdateManBarTactics();
					}
				} else {
					//if were not viewing this guy we cancel this guy. UNLESS THIS GUY IF HIS STABILIZING US
					
					UseStabilize stabilizerTactic = pc.personalTactic as UseStabilize;
					if (stabilizerTactic != null && stabilizerTactic.useSpecial != null && stabilizerTactic.useSpecial.targetCharacter == this) {
						pc.myAI = null;
						pc.personalTactic = null;
						pc.tacticVariation = TacticVariation.Unassigned;
						NGUI_TacOverlay.tacOverlay.UpdateManBarTactics();
						NGUI_TacOverlay.tacOverlay.checkBreachButtonActive();
					}
				}
			}
			
		}
	}
	#endregion
	
	#region DeathAnim
	//decides wich animation to play from different circumstances
	public int deathAnimation(damageType damType) {
		if (myAlignment == alignment.player && myCondition == condition.good) {
			deathAnimType = 4;
			return 4;	
		} else if (myAlignment == alignment.player && myCondition == condition.dbno) {
			deathAnimType = UnityEngine.Random.Range(1,4);
			return deathAnimType;
		}
		
		int deathAnim = 0;
		
		
		int situation = 0;
		RaycastHit hit;
		
		Physics.SphereCast(virtuaMan.position+new Vector3(0,0.5f,0),0.3f, virtuaMan.forward, out hit, 1.5f, LayerMasks.onlyImpassableGrid);
		float frontDistance = hit.collider == null ? 999 : hit.distance;
		
		Physics.SphereCast(virtuaMan.position+new Vector3(0,0.5f,0),0.3f, -virtuaMan.forward, out hit, 1.5f, LayerMasks.onlyImpassableGrid);
		float backDistance = hit.collider == null ? 999 : hit.distance;
		ScDebug.Log(frontDistance+" "+backDistance);
		// Resulting cases: 1 when nothing is ahead or behind, 3 when only behind is blocked, 2
		// when both are blocked, and 0 when only ahead is blocked. A front-only hit lands in 0
		// because both tests before the else need a back hit.
		if (frontDistance == 999 && backDistance == 999) {
			situation = 1;
		} else if (backDistance != 999 && frontDistance == 999) {
			situation = 3;
		} else if (frontDistance > backDistance || (frontDistance != 999 && backDistance != 999)) {
			situation = 2;
		} else {
			situation = 0;
		}
		
		
		//check all the normal situations and assign deathAnim
		if (damType == damageType.bullet || damType == damageType.grenade || damType == damageType.breach || damType == damageType.shotgun || damType == damageType.slash) {
			if (situation == 1) {
				deathAnim = UnityEngine.Random.Range(1,4);
			} else if (situation == 3) {
				int coinflip = UnityEngine.Random.Range(0,2);
				deathAnim = coinflip == 1 ? 4 : UnityEngine.Random.Range(1,3);
			} else if (situation == 2) {
				deathAnim = 4;
			} else {
				deathAnim = UnityEngine.Random.Range(1,3);
			}
		} else if (damType == damageType.sniper) {
			
		}
		deathAnimType = deathAnim;
		return deathAnim;
	}
	#endregion
	
	#region Awareness
	/// <summary>
	/// Moves the shared bloodPosition transform to the torso or head centre, aims it at the shooter
	/// with up to 30 degrees of random yaw and pitch, and steps it 0.35 (torso) or 0.25 (head)
	/// toward the shot. Each call overwrites the previous placement.
	/// </summary>
	public Vector3 ParticleSpawnPoint(bool isTorso, Vector3 shootPosition) {
		if (isTorso) {
			bloodPosition.position = torsoCenter.position;
		} else {
			bloodPosition.position = headCenter.position;
		}
		bloodPosition.LookAt(shootPosition);
		bloodPosition.Rotate(new Vector3(UnityEngine.Random.Range(-30f,30f), UnityEngine.Random.Range(-30f, 30f),0));
		float myDist = 0f;
		if (isTorso) {
			myDist = 0.35f;
		} else {
			myDist = 0.25f;
		}
		bloodPosition.Translate(Vector3.forward*myDist,Space.Self);
		
		return bloodPosition.position;
	}
	
	/// <summary>
	/// True when there is no personal tactic, or when a MoveIndividual path is in hold-position
	/// mode and not suppressing. Any other tactic type gives false.
	/// </summary>
	public bool holdPositionMode() {
		if (personalTactic != null) {
			if (personalTactic as MoveIndividual != null) {
				ChooseWaypointPath cwp = (personalTactic as MoveIndividual).cwp;
				if (cwp != null && cwp.holdPositionMode == true && cwp.isSuppressing == false) {
					return true;
				}
			}
		} else {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Like holdPositionMode but also true while the path is actively holding position.
	/// </summary>
	public bool isHoldingPosition() {
		if (personalTactic != null) {
			if (personalTactic as MoveIndividual != null) {
				ChooseWaypointPath cwp = (personalTactic as MoveIndividual).cwp;
				if (cwp != null && (cwp.holdingPosition == true || cwp.holdPositionMode == true) && cwp.isSuppressing == false) {
					return true;
				}
			}
		} else {
			return true;
		}
		return false;
	}
	
	public bool isAlive() {
		return myCondition == condition.good;
	}
	
	/// <summary>
	/// Pooled characters count as dead whatever their condition.
	/// </summary>
	public bool isDead() {
		return isPooled || myCondition == condition.dead;
	}
	
	public bool isPermadead() {
		return myCondition == condition.permadead;
	}
	
	public bool isDbno() {
		return myCondition == condition.dbno;	
	}
	
	/// <summary>
	/// True once a character has been downed for more than 5 seconds of recording virtual time.
	/// </summary>
	public bool isPostDbno() {
		return isDbno() && (GameManager.m.gameRecording.VirtualTotalTime-timeDbno) > 5f;	
	}
	
	/// <summary>
	/// Downed characters can still be damaged, and takeDamage turns that into permadeath.
	/// </summary>
	public bool unableToTakeDamage() {
		return (isDead() || myCondition == condition.permadead || isPooled) ? true : false;	
	}
	
	public bool canBeShot() {
		return !unableToTakeDamage();	
	}
	
	/// <summary>
	/// Permadead characters are excluded.
	/// </summary>
	public bool canBeRevived() {
		return (myCondition == condition.dbno || myCondition == condition.dead) ? true : false;	
	}
	
	public bool isInjured() {
		return health < maxHealth;	
	}
	
	public bool isEnemy() {
		return myAlignment == alignment.enemy;
	}
	
	public bool isPlayer() {
		return myAlignment == alignment.player;	
	}
	
	/// <summary>
	/// Player medics of level 10 or above.
	/// </summary>
	public bool isInnocuous() {
		return ( isPlayer() && isMedic() && myInfo.level >= 10 ) ? true : false;	
	}
	#endregion
	
	#region Movement
	/// <summary>
	/// Recomputes grid position based on new successfull placement
	/// </summary>
	public void placeOnCell(GridCell cell) {
		virtuaMan.position = cell.position;
		virtuaMan.position = new Vector3(virtuaMan.position.x, -0.5f, virtuaMan.position.z);
		setupGridCoordinates();
	}
	
	/// <summary>
	/// Recomputes grid position based on new successfull placement, also, teleport the object
	/// </summary>
	public void placeActualOnCell(GridCell cell) {
		transform.position = cell.position;
		transform.position = new Vector3(transform.position.x, -0.5f, transform.position.z);
		setupGridCoordinates();
	}
	
	/// <summary>
	/// Moves only the visible transform; grid coordinates and occupants stay unchanged.
	/// </summary>
	public void snapToCurrCell() {
		transform.position = MyGridCell.position;
		transform.position = new Vector3(transform.position.x, -0.5f, transform.position.z);
	}
	
	/// <summary>
	/// Entering a closed door cell opens it; open or broken doors are left alone.
	/// </summary>
	public virtual void onNewCell(GridCell cell) {
		if (cell.isDoor && cell.myDoorState != GridCell.doorState.Open && cell.myDoorState != GridCell.doorState.Broken) {
			cell.openDoor(LineHelper.isSecondaryDoorDirection(directionOfMove), 5f, this); 
		}
	}
	#endregion
	
	#region Visibility

	public virtual void recalculateVisibleCells() {}
	
	/// <summary>
	/// all neighbors of MyGridCell  returned in a list
	/// </summary>
	public List<GridCell> adjacentCells() {
		List<GridCell> adjCells = new List<GridCell>();
		int minX = MyGridCell.xCoordinate-1;
		int maxX = minX+2;
		int minZ = MyGridCell.zCoordinate-1;
		int maxZ = minZ+2;
		for (int i = minX; i <= maxX; i++) {
			for (int n = minZ; n <= maxZ; n++) {
				GridCell g = GridManager.gridManager.getCell(i,n);
				if (g != null) {
					adjCells.Add(g);
				}
			}
		}
		return adjCells;
	}
	
	/// <summary>
	/// Do I currently see the target cell?
	/// </summary>
	public bool canSeeTargetCell(GridCell target) {
		GridCell myGridCell = MyGridCell;
		if (isLeaning) {
			if (cellLeaningInto == null) {
				cellLeaningInto = MyGridCell.cellLeaningIntoForCover(directionOfView, out isLeaningLeft);
				if (isCrouching && cellLeaningInto == null) {
					cellLeaningInto = MyGridCell.cellLeaningIntoForCoverCrouching(directionOfView, out isLeaningLeft);
				}
			}
			if (cellLeaningInto == null) {
				stopLeaning();
			} else {
				myGridCell = cellLeaningInto;	
			}
			
		}
		EnemyCharacter thisEnemy = this as EnemyCharacter;
		if (thisEnemy != null && thisEnemy.isMarksman) {
			return visibleCells.Contains(target);
		}
		
		if (GridCell.LinearDistanceBetweenCells(myGridCell, target) < 1.5f) {
			return true;
		}
		if (rotatingToFaceGuy == false && isPlayer() && target == cellRotatingToFace) {
			return true;
		}
		return visibleCells.Contains (target);
	}
	
	/// <summary>
	/// Could I eventually see the target cell if I turned?
	/// </summary>
	public bool couldSeeTargetCellByTurning(GridCell target) {		
		float dist = GridCell.LinearDistanceBetweenCells(target, MyGridCell);
		if (dist > maxVisionDistance) {
			return false;
		}
		
		GridCell myGridCell = MyGridCell;
		if (isLeaning) {
			myGridCell = cellLeaningInto;
		}
		float dir = myGridCell.angleToFaceCell(target);
		float minAngle = directionOfView - angleOfView;
		if (minAngle < 0) {
			minAngle += 360;
			
		}
		float maxAngle = (directionOfView + angleOfView)%360;
		if (isAngleOutOfView(dir)) {
			return !LineHelper.shotBlocked(myGridCell,target);
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Checks sight from the cell the character would lean into when facing the target, ignoring
	/// the current cone.
	/// </summary>
	public bool couldSeeTargetCellByTurningChangeLean(GridCell target) {		
		float dist = GridCell.LinearDistanceBetweenCells(target, MyGridCell);
		if (dist > maxVisionDistance) {
			return false;
		}
		
		GridCell myGridCell = MyGridCell;
		float dir = myGridCell.angleToFaceCell(target);
		bool left;
		GridCell leanCell = MyGridCell.cellLeaningIntoForCover(dir, out left);
		if (leanCell != null) {
			myGridCell = leanCell;
		}
		return !LineHelper.shotBlocked(myGridCell,target);
	}
	
	/// <summary>
	/// Uses the character's own facing and cone width.
	/// </summary>
	public bool isAngleOutOfView(float angle) {
		return isAngleOutOfView(angle, directionOfView);
	}
	
	//test to see if a given angle is within the given directOfView
	public bool isAngleOutOfView(float testedAngle, float directOfView) {
		return isAngleOutOfView(testedAngle, directOfView, angleOfView);
	}
	
	/// <summary>
	/// Negative angles are moved up by 360 once. A window that wraps past 0 is out of view only
	/// strictly between its ends. Facing 10 with width 30 gives 340 to 40, so 350 is in view and
	/// 100 is out. Facing 90 gives 60 to 120, so 130 is out. The ends count as in view.
	/// </summary>
	public bool isAngleOutOfView(float testedAngle, float directOfView, float customAngleOfView) {
		if (testedAngle < 0) {
			testedAngle += 360;	
		}
		if (directOfView < 0) {
			directOfView += 360;	
		}
		float minAngle = directOfView - customAngleOfView;
		if (minAngle < 0) {
			minAngle += 360;
		}
		
		float maxAngle = (directOfView + customAngleOfView)%360;
		if (minAngle > maxAngle) {
			if (testedAngle < minAngle && testedAngle > maxAngle) {
				return true;
			}
		} else {
			if (testedAngle < minAngle || testedAngle > maxAngle) {
				return true;
			} 
		}
		return false;

	}
	
	/// <summary>
	/// Test to see if this character sees another.
	/// </summary>
	public bool canSeeTargetGuy(Character guy) {
		if (guy.isGhost) {
			return false;
		}
		if (guy.isLeaning) {
			if (canSeeTargetCell(guy.MyGridCell)) {
				isTargetInCover = false;
				return true;
			} else if (canSeeTargetCell(guy.cellLeaningInto)) {
				isTargetInCover = true;
				return true;
			}
			return false;
			
		}
		isTargetInCover = false;
		return canSeeTargetCell(guy.MyGridCell);
	}
	
	#endregion
	
	#region Attacking
	/// <summary>
	/// returns the chance to hit provided character
	/// </summary>
	public float chanceToHit(Character guy) {
		return myGun.chanceToHit(guy);
	}

	/// <summary>
	/// returns true if Someone to shoot at is found?
	/// </summary>
	public virtual bool findSomeoneToShoot() { return false; }
	
	//animation knowledge
	/// <summary>
	/// returns true if currently attacking a guy?
	/// </summary>
	public virtual bool shootGun() {
		if (tacticVariation == TacticVariation.Suppression) {
			return false;	//suppression shooting handled separately
		}
		if (myAI != null && myAI.ableToShoot == false) {
			personShootingAt = null;
			isShooting = false;
			return false;
		}
		if (isBlind() || isDefusing) {
			personShootingAt = null;
			isShooting = false;
			return false;
		}
		if (MyGridCell.isSuppressed) {
			personShootingAt = null;
			isShooting = false;
			return false;
		}
		// With no target, an ongoing turn continues. The reaction wait counts down first, then
		// facing is interpolated from angleWasFacing to angleToFace over timeToCompleteRotate.
		// From 0 to 90 over 0.5s, 0.25s in gives 45.
		if (!findSomeoneToShoot()) {
			personShootingAt = null;
			if (rotatingToFaceGuy) {
				timeWaitingToStartRotating -= GameRecording.recordingDeltaTime;
				if (timeWaitingToStartRotating <= 0 && !rotateOverride) {
					if (!startedRotating) {
						timeStartedRotating = GameManager.m.gameRecording.VirtualTotalTime;
						startedRotating = true;
					}
					timeWaitingToStartRotating = 0;
					if (GameManager.m.gameRecording.VirtualTotalTime-timeStartedRotating >= timeToCompleteRotate) {
						rotatingToFaceGuy = false;		
					} else {		
						float angleToRotate = angleToFace;
						Quaternion anglePosition = Quaternion.Lerp(Quaternion.Euler(new Vector3(0,angleWasFacing,0)), Quaternion.Euler(new Vector3(0,angleToRotate,0)), (GameManager.m.gameRecording.VirtualTotalTime - timeStartedRotating)/timeToCompleteRotate);
						directionOfView = anglePosition.eulerAngles.y;
					}
				}
			}
		}

		// Reached with a non-null target. Crouching characters and enemies stand while the shot
		// line crosses three-quarter cover.
		if (personShootingAt != null) {
			if (isCrouching || isEnemy()) {
				if (LineHelper.shotThroughThreeQuartersCover(MyGridCell, personShootingAt.MyGridCell)) {
					isStandingOverride = true;
				} else {
					isStandingOverride = false;	
				}
			} else {
				isStandingOverride = false;	
			}
			// First shot on a new target skips the gun cooldown. When both sides target each
			// other, this side's acquisition is cut to finish one tick before the opponent's.
			// Opponent done at 3.0 with a 0.05 tick, and this side acquired at 2.6 and due at 3.2,
			// gives acquireTime 0.35.
			if (isFirstShot) {
				if (!hasFirstShotted(personShootingAt)) {
					myGun.timeToNextShot = 0;
					//if were shooting in one-anothers face, make surew e don't have too much overlap
					if (personShootingAt.personShootingAt == this) {
						float theirAcquireFinish = personShootingAt.timeAcquired + personShootingAt.acquireTime;
						float myAcquireFinish = timeAcquired + acquireTime;
						// An opponent whose acquisition has already finished is treated as
						// finishing when its gun's cooldown runs out.
						if (theirAcquireFinish < GameManager.m.gameRecording.VirtualTotalTime) {
							theirAcquireFinish = GameManager.m.gameRecording.VirtualTotalTime+ personShootingAt.myGun.timeToNextShot;
						}
						float timeToSeconds = theirAcquireFinish-GameRecording.recordingDeltaTime;
						if (timeToSeconds < myAcquireFinish) {
							acquireTime = timeToSeconds-timeAcquired;	
						}
					}
				} 
			}
			this.rotatingToFaceGuy = false;
			// Once acquired, the character fires and snaps its facing to the target unless
			// rotateOverride is set. Marksmen build up timeSinceAcquired and fire once each
			// timeToTakeMarksmanShot, with isShooting kept false.
			if (GameManager.m.gameRecording.VirtualTotalTime-timeAcquired >= acquireTime) {
				timeSinceAcquired += GameRecording.recordingDeltaTime;
				isShooting = true;
				if (rotateOverride == false) {
					directionOfView = MyGridCell.angleToFaceCell(personShootingAt.MyGridCell);
				}
				EnemyCharacter thisEnemy = this as EnemyCharacter;
				if (thisEnemy != null && thisEnemy.isMarksman) {
					isShooting = false;
					if (timeSinceAcquired >= thisEnemy.timeToTakeMarksmanShot) {
						myGun.fireAtTarget(personShootingAt);
						timeSinceAcquired = 0;
					}
					return true;
				}
				myGun.fireAtTarget(personShootingAt);
				if (isFirstShot && !hasFirstShotted(personShootingAt))
				{
					firstShotAt(personShootingAt);
				}
			  
			} else {
				// While still acquiring, facing turns from angleWhenAcquired toward the target in
				// proportion to elapsed time over acquireTime.
				if (rotateOverride == false) {
					float angleToRotateCalc = MyGridCell.angleToFaceCell(personShootingAt.MyGridCell);
					Quaternion anglePositionCalc = Quaternion.Lerp(Quaternion.Euler (new Vector3 (0, angleWhenAcquired, 0)), Quaternion.Euler (new Vector3 (0, angleToRotateCalc, 0)), (GameManager.m.gameRecording.VirtualTotalTime - timeAcquired) / acquireTime);
					directionOfView = anglePositionCalc.eulerAngles.y;
				}
			}
		} else {
			isStandingOverride = false;
			isShooting = false;
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Hold one pending toss for releaseGrenade. A second toss within the 1.8s delay replaces them
	/// before the first release runs.
	/// </summary>
	private GameObject myGrenade;
	private Vector3 myGrenadeForce = Vector3.zero;
	private Vector3 myGrenadeTorque = Vector3.zero;
	private Vector3 myGrenadeReleaseLoc = Vector3.zero;
	private bool useCustomLoc = false;
	
	/// <summary>
	/// Stores the toss and schedules releaseGrenade 1.8s later. The release point overrides only x
	/// and z.
	/// </summary>
	public void tossGrenade(GameObject grenade, Vector3 force, Vector3 torque, Vector3 releaseLoc){
		myGrenade = grenade;
		myGrenadeForce = force;
		myGrenadeTorque = torque;
		useCustomLoc = true;
		myGrenadeReleaseLoc = releaseLoc;
		Invoke("releaseGrenade",1.8f);
		
	}
	public void tossGrenade(GameObject grenade, Vector3 force, Vector3 torque) {
		myGrenade = grenade;
		myGrenadeForce = force;
		myGrenadeTorque = torque;
		useCustomLoc = false;
		Invoke("releaseGrenade",1.8f);
	}
	
	/// <summary>
	/// Detaches the grenade, makes it a physics body with gravity, clears its velocity and
	/// rotation, then applies the stored force once.
	/// </summary>
	void releaseGrenade() {
		//drop into world
		myGrenade.transform.parent = null;
		if (useCustomLoc) {
			myGrenade.transform.position = new Vector3(myGrenadeReleaseLoc.x, myGrenade.transform.position.y, myGrenadeReleaseLoc.z);
		}
		Rigidbody rb = myGrenade.rigidbody;
		rb.isKinematic = false;
		rb.useGravity = true;
		rb.velocity = Vector3.zero;
		myGrenade.transform.eulerAngles = Vector3.zero;
		//add force
		rb.AddForce(myGrenadeForce);
	}

	/// <summary>
	/// timeTick
	/// </summary>
	public virtual bool runFrameTick() {
		if (myGun != null) {
			myGun.timeToNextShot -= GameRecording.recordingDeltaTime;
		}
		if (myAI == null) {
			return false;
		}
		if (myAI.takingAction) {
			myAI.nextFrameTick();
		} else {
			myAI.doneNextFrameTick();
		}
		if (myAI == null) {
			return false;
		}
		return myAI.takingAction;
	}
	
	/// <summary>
	/// Only frame-based effects (turnDuration 0) tick here and are removed when complete. Removal
	/// is deferred to a second loop because changing a List inside its foreach throws.
	/// </summary>
	public void runStatusEffects() {
		List<StatusEffect> removals = new List<StatusEffect>();
		
		foreach (StatusEffect se in statusEffects) {
			if (se.turnDuration == 0) {
				se.runFrameTick();
				if (se.isComplete) {
					removals.Add(se);
				}
			}
		}
		
		foreach (StatusEffect se in removals) {
			statusEffects.Remove(se);
		}
		if (statusEffects.Count == 0 && confusedParticle && confusedParticle.isPlaying) {
		}
	}
	
	/// <summary>
	/// Turn-based effects lose one turn each. At zero they run effectComplete and are removed, so a
	/// duration of 2 survives one end of turn and ends at the next.
	/// </summary>
	public void statusEffectsEndTurn() {
		List<StatusEffect> removals = new List<StatusEffect>();
		
		foreach (StatusEffect se in statusEffects) {
			if (se.turnDuration > 0) {
				se.turnDuration -= 1;
				if (se.turnDuration == 0) {
					se.effectComplete();
					removals.Add(se);
				}
			}
		}
		
		foreach (StatusEffect se in removals) {
			statusEffects.Remove(se);
		}
		if (statusEffects.Count == 0 && confusedParticle && confusedParticle.isPlaying) {
		}
	}
	
	public void addStatusEffect(StatusEffect se) {
		statusEffects.Add(se);	
	}
	

	/// <summary>
	/// if could be shot at, will initiate turning to face guy who is shooting
	/// </summary>
	public virtual void shotAt(Character shooter) {
		if (isAlive()) {
			if (personShootingAt == null && GridCell.LinearDistanceBetweenCells(shooter.MyGridCell, MyGridCell) <= maxVisionDistance) {
				startRotatingToFaceGuy(shooter, true);
			}
		}
	}
	
	public virtual void noLongerShotBy(Character shooter) {
		
	}

	#endregion
	
	#region AnimationUtility
	/// <summary>
	/// sets isMoving, isSprinting and isHalfSpeed to false
	/// </summary>
	public void moveDone() {
		isMoving = false;
		isSprinting = false;
		isHalfSpeed = false;
	}
		

	#endregion
	
	#region GridUtility
	/// <summary>
	/// Removes this from the old cell, rounds virtuaMan's offset from the grid origin to new
	/// indices, and joins the new cell. Origin x 2 and virtuaMan x 7.4 give gridX round(5.4) = 5.
	/// </summary>
	public void setupGridCoordinates() {
		if (MyGridCell != null) {
			MyGridCell.occupants.Remove(this);	
		}
		GridCell gc = MyGridCell;
		gridX = Mathf.RoundToInt(virtuaMan.position.x - GridManager.gridManager.grids[0].firstCellPosition.x);
		gridZ = Mathf.RoundToInt(virtuaMan.position.z - GridManager.gridManager.grids[0].firstCellPosition.z);
		gc = MyGridCell;
		gc.occupants.Add (this);
	}

	/// <summary>
	/// Same rounding as setupGridCoordinates without moving occupants. Goes through getCell, whose
	/// result is checked for null elsewhere in this class.
	/// </summary>
	public GridCell closestGridCell() {
		int gridXC = Mathf.RoundToInt(virtuaMan.position.x - GridManager.gridManager.grids[0].firstCellPosition.x);
		int gridZC = Mathf.RoundToInt(virtuaMan.position.z - GridManager.gridManager.grids[0].firstCellPosition.z);
		GridCell g = GridManager.gridManager.getCell(gridXC, gridZC);
		return g;
	}
	#endregion
	
	#region GameManagerUtility
	public Vector3 onScreenPosition(Camera cam) {
		return cam.WorldToScreenPoint(transform.position);
	}
	
	public Vector3 onScreenPosition() {
		return Camera.mainCamera.WorldToScreenPoint(transform.position);
	}
	#endregion
	
	#region ModelUtility
	
	/// <summary>
	/// Caches every child renderer. LoadGear calls this last, so added gear is included.
	/// </summary>
	public void setMyRenderers() {
		myRenderers = GetComponentsInChildren<Renderer>();
		if (isPlayer() && isFrozenSynapse) {
			makeFrozenSynapseGoodGuy();
		}
	}
	
	/// <summary>
	/// Outside playback, a hidden character's reveal is recorded so playback can replay it, and
	/// only isHidden changes. During playback a hidden enemy triggers the first soldier's contact
	/// line and renderers are enabled. A player's gun renderer is left as is.
	/// </summary>
	public void showMe() {
		if (GameManager.m.revealingDudes) {
			definitelyShowMe();
			return;
		}
		if (GameManager.m.state != GameManager.GameState.TurnPlayback) {
			if (isHidden) {
				GameManager.m.gameRecording.AddEvent(new RecEventRevealEnemy(this));	
			}
		}
		
		////////-- dirty get hax -- 
		if (isHidden && myAlignment == alignment.enemy && GameManager.m.state == GameManager.GameState.TurnPlayback) {
			AudioController.Play(GameManager.m.playerCharacters[0].voiceType + "Contact", 0.7f, UnityEngine.Random.Range(0.1f,0.2f));
		}
		
		if (GameManager.m.state == GameManager.GameState.TurnPlayback) {
			if (isPlayer()){
				myName.gameObject.SetActive(true);
			}
			if (myHealthBlocks != null) {
				myHealthBlocks.gameObject.SetActive(true);
			}
			foreach (Renderer r in myRenderers) {
				if (r) {
					if (r != myGun.renderer || isEnemy()) {
						r.enabled = true;
					}
				}
			}
			EnemyCharacter thisEnemy = this as EnemyCharacter;
			if (thisEnemy != null && thisEnemy.isMarksman && thisEnemy.mySightLine != null) {
				thisEnemy.mySightLine.renderer.enabled = true;
			}
		}
		isHidden = false;
	}
	
	/// <summary>
	/// Reveals in any game state, still recording outside playback, and always enables renderers
	/// and health blocks.
	/// </summary>
	public void definitelyShowMe() {
		if (GameManager.m.state != GameManager.GameState.TurnPlayback) {
			if (isHidden) {
				GameManager.m.gameRecording.AddEvent(new RecEventRevealEnemy(this));	
			}
		}
		
		////////-- dirty get hax -- 
		if (isHidden && myAlignment == alignment.enemy && GameManager.m.state == GameManager.GameState.TurnPlayback) {
			AudioController.Play(GameManager.m.playerCharacters[0].voiceType + "Contact", 0.7f, UnityEngine.Random.Range(0.1f,0.2f));
		}
		
		foreach (Renderer r in myRenderers) {
			if (r) {
				if (r != myGun.renderer || isEnemy()) {
					r.enabled = true;
				}
			}
		}
		EnemyCharacter thisEnemy = this as EnemyCharacter;
		if (thisEnemy != null && thisEnemy.isMarksman && thisEnemy.mySightLine != null) {
			thisEnemy.mySightLine.renderer.enabled = true;
		}
		isHidden = false;
		if (myHealthBlocks != null) {
			myHealthBlocks.gameObject.SetActive(true);	
		}
	}
	
	/// <summary>
	/// Touches only body renderers; name, health blocks and isHidden are unchanged.
	/// </summary>
	public void showBody() {
		foreach (Renderer r in bodyRenderers) {
			if (r) {
				r.enabled = true;	
			}
		}
	}
	
	/// <summary>
	/// Keeps the confused particle and a player's gun renderer as they are. It also hides the name
	/// and health blocks and marks the character hidden.
	/// </summary>
	public void hideMe() {
		foreach (Renderer r in myRenderers) {
			if (confusedParticle != null && r.gameObject == confusedParticle.gameObject) {
				continue;	
			}
			if (r) {
				if (r != myGun.renderer || isEnemy()) {
					r.enabled = false;
				}
			}
		}
		if (isPlayer()){
			myName.gameObject.SetActive(false);
		}
		if (myHealthBlocks != null) {
			myHealthBlocks.gameObject.SetActive(false);
		}
		isHidden = true;
	}
	
	public void hideBody() {
		foreach (Renderer r in bodyRenderers) {
			if (r) {
				r.enabled = false;	
			}
		}	
	}

	#endregion
	
	#region gameLoadingUtility
	
	public virtual void toggleGhostMode(bool enable) {
	}
	
	//gear
	public void LoadGun(string gunId) {
		if (myGun) {
			Destroy(myGun.gameObject);
		}
		if (gunId == string.Empty) {
			gunId = "AR15";
		}
		if (Resources.Load("Equipment/Guns/"+gunId, typeof(Gun))== null) {
			gunId = "MK_" + gunId;
		}
		if (Resources.Load("Equipment/Guns/"+gunId, typeof(Gun))== null) {
			gunId = "MK_Prefab_AR15_Base";
		}
		myGun = Instantiate(Resources.Load("Equipment/Guns/"+gunId, typeof(Gun)), Vector3.zero, Quaternion.identity) as Gun;
		myGun.Initialize(this, this.gunHandle);
		myGun.name = gunId;
		maxVisionDistance = myGun.range;
	}
	
	public void LoadMyGun() {
		LoadGun(myLoadout.gunId);
	}
	
	/// <summary>
	/// A missing save slot is first filled from a fixed base gun's list stats and adds 100 to
	/// Silver. The base prefab is loaded, with "MK_" in front for marketplace guns, its stats come
	/// from the original gun's list entry, and each attachment with a non-empty id is added.
	/// </summary>
	public void LoadGunFromMetroDatabase(int index, bool marketplace) {
		MetroSaveDataGuns.Initialize();
		if (!MetroSaveDataGuns.GunSave.ContainsKey(index)) {
			//set it!
			MetroListDataWeapon original = MetroData.Instance.Get("Guns", "Prefab_SOPMOD") as MetroListDataWeapon;
			MetroSaveDataGuns save = MetroData.Instance.GetSave("GunDatabase") as MetroSaveDataGuns;
			save.Add(new MetroGunSaveInfo() {
				originalGunId = original.name,
				baseGunId = "Prefab_SOPMOD",
				accuracy	= original.accuracy,
				noise		= original.noise,
				damage		= original.damage,
				fireDelay	= original.fireDelay
			}, string.Empty, false, index);
			MetroData.Instance.Silver += 100;
		}
		
		MetroGunSaveInfo gunSave = MetroSaveDataGuns.GunSave[index];
		string assetFolder = marketplace == true ? "MK_" : string.Empty;
		if (myGun) {
			Destroy(myGun.gameObject);
		}
		myGun = Instantiate(Resources.Load("Equipment/Guns/"+assetFolder+gunSave.baseGunId, typeof(Gun)), Vector3.zero, Quaternion.identity) as Gun;
		myGun.Initialize(this, this.gunHandle);
		myGun.gunIndex = index;
		myGun.name = gunSave.baseGunId;
		maxVisionDistance = myGun.range;
		
		MetroListDataWeapon origData = MetroData.Instance.Get("Guns", gunSave.originalGunId) as MetroListDataWeapon;
		myGun.accuracy	= origData.accuracy;
		myGun.noise		= origData.noise;
		myGun.power		= origData.damage;
		myGun.range		= origData.range;
		myGun.timeBetweenShots = origData.fireDelay;
		myGun.SetColor(EquipmentPiece.EquipmentType.Gun, gunSave.baseGunColor);
		if (gunSave.gripId != string.Empty) {
			myGun.AttachPart(assetFolder+gunSave.gripId, gunSave.gripColor);
		}
		if (gunSave.suppId != string.Empty) {
			myGun.AttachPart(assetFolder+gunSave.suppId, gunSave.suppColor);	
		}
		if (gunSave.sightsId != string.Empty) {
			myGun.AttachPart(assetFolder+gunSave.sightsId, gunSave.sightsColor);
		}
		if (gunSave.irId != string.Empty) {
			myGun.AttachPart(assetFolder+gunSave.irId, gunSave.irColor);			
		}
		if (gunSave.lightId != string.Empty) {
			myGun.AttachPart(assetFolder+gunSave.lightId, gunSave.lightColor);
		}
		if (gunSave.gasId != string.Empty) {
			myGun.AttachPart(assetFolder+gunSave.gasId, -1);
		}
		if (gunSave.triggerId != string.Empty) {
			myGun.AttachPart(assetFolder+gunSave.triggerId, -1);
		}
	}
	
	
	/// <summary>
	/// A colour value of 0 or below leaves that piece's colour unchanged.
	/// </summary>
	public void SetColors(int aUniformColor, int aVestColor, int aHelmetColor)
	{
		if(myHelmet != null && aHelmetColor > 0)
		{
			MetroColorizer.SetColorImmidiateChildren(myHelmet.transform, MetroColorpicker.IntToColor(aHelmetColor));
		}
		if(myVest != null && aVestColor > 0)
		{
			MetroColorizer.SetColorImmidiateChildren(myVest.transform, MetroColorpicker.IntToColor(aVestColor));
		}
		if(myUniform != null && aUniformColor > 0)
		{
			MetroColorizer.SetColorImmidiateChildren(myUniform.transform, MetroColorpicker.IntToColor(aUniformColor));
		}
	}
	
	/// <summary>
	/// Non-empty alternate helmet, facegear and uniform replace the loadout values; the vest has no
	/// alternate.
	/// </summary>
	public void loadMyGear() {
		string helmet = myLoadout.helmet;
		if (myLoadout.alternateHelmet != string.Empty) {
			helmet = myLoadout.alternateHelmet;	
		}
		string facegear = myLoadout.facegear;
		if (myLoadout.alternateFacegear != string.Empty) {
			facegear = myLoadout.alternateFacegear;
		}
		string uniform = myLoadout.uniform;
		if (myLoadout.alternateUniform != string.Empty) {
			uniform = myLoadout.alternateUniform;	
		}
		LoadGear(true, uniform, myLoadout.vest, helmet, facegear, myInfo.uniformColor, myInfo.vestColor, myInfo.helmetColor);
	}
	
	/// <summary>
	/// Rebuilds gear and keeps maxHealth and maxArmor equal to base plus the armor of the current
	/// vest and helmet. Each piece is rebuilt only when its id changes. Old meshes and holders are
	/// destroyed first and their armor subtracted. Skinned prefabs have their meshes moved onto
	/// this rig under a holder component with copied stats, and the temporary instance is
	/// destroyed.
	/// </summary>
	public void LoadGear(bool inGame, string uniform, string vest, string helmet, string faceGear, int aUniformColor, int aVestColor, int aHelmetColor) {

		PlayerCharacter pc = this as PlayerCharacter;
		// T-shirt uniforms move the sleeve patches to the chest. Other uniforms put them back in
		// their usual place.
		if(uniform.Contains("Tshirt"))
		{
			//move patch to chest area
			if(pc != null)
			{
				if(pc.myPatch != null)
				{
					pc.myPatch.transform.localPosition = new Vector3(0.01994456f, 0.01988539f, -0.03111141f);
					pc.myPatch.transform.localEulerAngles = new Vector3(356.36f, 11.0691f, 9.048568f);
				}
				//tag!
				if(pc.myPatch2 != null)
				{
					pc.myPatch2.transform.localPosition = new Vector3(-0.00488f, 0.0003487f, 0.0224f);
					pc.myPatch2.transform.localEulerAngles = new Vector3(358.58f, 357.3257f, 332.0331f);
				}
			}
		}
		else
		{
			//original place
			if(pc.myPatch != null)
			{
				pc.myPatch.transform.localPosition = new Vector3(0.004507295f, -0.00268031f, 0.01009823f);
				pc.myPatch.transform.localEulerAngles = new Vector3(0.006566447f, 0.006566447f, 0.07f);
			}
			if(pc.myPatch2 != null)
			{
				pc.myPatch2.transform.localPosition = new Vector3(-0.03312334f, -0.038451f, -0.002735049f);
				pc.myPatch2.transform.localEulerAngles = new Vector3(359.4489f, 5, 321);
			}
		}
		// Empty ids fall back to the character's default pieces.
		if (uniform == string.Empty) {
			uniform = defaultUniform;	
		}

		if (vest == string.Empty) {
			vest = defaultVest;
		}
		
		if (helmet == string.Empty) {
			helmet = defaultHelmet;	
		}
		if (uniform != string.Empty) {
			// The uniform changes looks and arm skin but adds no armor.
			if (myUniform == null || myUniform.equipmentId != uniform) {
				if (myUniform != null) {
					for (int i = 0; i < myUniform.meshes.Count; i++) {
						DestroyImmediate(myUniform.meshes[i].gameObject);	
					}
					DestroyImmediate(myUniform.gameObject);
				}
				GameObject theUni = Instantiate(Resources.Load("Equipment/Gear/"+uniform, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				List<GameObject> meshHolder = SkinnedMeshTools.AddSkinnedMeshTo(theUni, this.transform);
				GameObject holder = new GameObject("UniformHolder");
				holder.transform.parent = transform;
				holder.transform.localPosition = Vector3.zero;
				myUniform = holder.AddComponent<TorsoWear>();
				myUniform.health = theUni.GetComponent<TorsoWear>().health;
				myUniform.speedImpact = theUni.GetComponent<TorsoWear>().speedImpact;
				myUniform.armsOverride = null;
				foreach (GameObject g in meshHolder) {
					if (g.name.Contains("Arms")) {
						myUniform.armsOverride = g.renderer;
					}
				}
				//add armsoverride prefabs
				myUniform.blackManArmSkin = theUni.GetComponent<TorsoWear>().blackManArmSkin;
				myUniform.whiteManArmSkin = theUni.GetComponent<TorsoWear>().whiteManArmSkin;
				PlayerCharacter asplayer = this as PlayerCharacter;
				(this.myUniform.GetComponent<TorsoWear>()).SetSkin(asplayer.IsWhiteGuy());
				// The base arm mesh stays visible only when the uniform prefab has no arms of its
				// own.
				asplayer.armRenderer.enabled = theUni.GetComponent<TorsoWear>().armsOverride == null;
				myUniform.meshes = meshHolder;
				myUniform.equipmentId = uniform;
				foreach (GameObject g in meshHolder) {
					SetLayerRecursive(g, 10, false);
					(g.GetComponent<SkinnedMeshRenderer>() as SkinnedMeshRenderer).useLightProbes = true;
				}
				if (aUniformColor > 0) {
					MetroColorizer.SetColorImmidiateChildren(holder.transform, MetroColorpicker.IntToColor(aUniformColor));
				}
				Destroy(theUni);
			}
		} 
		
		// Swapping vests moves the armor along: a vest with health 3 on base 10/0 gives 13/3, and
		// removing it restores 10/0. With "None" no vest is built, so TotalSpeedMod's no-vest
		// value applies.
		if (myVest == null || myVest.equipmentId != vest) {
			if (myVest != null) {
				maxHealth -= myVest.health;
				maxArmor -= myVest.health;
				for (int i = 0; i < myVest.meshes.Count; i++) {
					DestroyImmediate(myVest.meshes[i].gameObject);	
				}
				DestroyImmediate(myVest.gameObject);
			}
			if (vest != string.Empty && vest != "None") {
				// Outside squad index 5, this vest is swapped for its no-patch variant.
				if (vest == "Prefab_Vest_SAS" && PlayerValues.CurrentlySelectedSquadIndex != 5) {
					vest = "Prefab_Vest_SAS_NoPatch";
				}
				GameObject theVest = Instantiate(Resources.Load("Equipment/Gear/"+vest, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				List<GameObject> meshHolder = SkinnedMeshTools.AddSkinnedMeshTo(theVest, this.transform);
					
				GameObject holder = new GameObject("VestHolder");
				holder.transform.parent = transform;
				holder.transform.localPosition = Vector3.zero;
				
				myVest = holder.AddComponent<TorsoWear>();
				myVest.health = theVest.GetComponent<TorsoWear>().health;
				myVest.speedImpact = theVest.GetComponent<TorsoWear>().speedImpact;
				myVest.meshes = meshHolder;
				myVest.equipmentId = vest;
				maxHealth += myVest.health;
				maxArmor += myVest.health;
				foreach (GameObject g in meshHolder) {
					SetLayerRecursive(g, 10, false);
					(g.GetComponent<SkinnedMeshRenderer>() as SkinnedMeshRenderer).useLightProbes = true;
				}
				if (aVestColor > 0) {
					MetroColorizer.SetColorImmidiateChildren(holder.transform, MetroColorpicker.IntToColor(aVestColor));
				}
				Destroy(theVest);
			} 

		}
		
		bool newHelmAndFace = false;
		
		// A change of helmet also forces the facegear to be rebuilt through newHelmAndFace.
		if (helmet != string.Empty) {
			if (myHelmet == null || myHelmet.equipmentId != helmet) {
				if (myHelmet != null) {
					maxHealth-= myHelmet.health;
					maxArmor -= myHelmet.health;
					for (int i = 0; i < myHelmet.meshes.Count; i++) {
						DestroyImmediate(myHelmet.meshes[i].gameObject);	
					}
					DestroyImmediate(myHelmet.gameObject);
				}
				newHelmAndFace = true;
				if (helmet == string.Empty || helmet == "None") {
					hideHeadAccessories();	
				} else {
					// This helmet uses its flipped-up variant unless the level is at night.
					if (helmet == "Prefab_Helmet_SealMICH2000_SAS_FlippedDown" && GameManager.m != null && !GameManager.m.levelManager.isNight) {
						helmet = "Prefab_Helmet_SealMICH2000_SAS_FlippedUp";
					}
					GameObject theHelmet = Instantiate(Resources.Load("Equipment/Gear/"+helmet, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
					myHelmet = theHelmet.GetComponent<Helmet>();
					myHelmet.equipmentId = helmet;
					bool hideAccessories = true;
					if (myHelmet.disableAccessories) {
						hideHeadAccessories();
					} else {
						hideAccessories = false;
						showHeadAccessories();	
					}
					// Skinned helmets move their meshes onto the rig, and any rigid part is
					// parented under the head. Non-skinned helmets are parented whole.
					if (myHelmet.isSkinnedMesh) {
						
						if (myHelmet.nonSkinnedMeshObject != null) {
							myHelmet.nonSkinnedMeshObject.transform.parent = headCenter.parent;
							myHelmet.nonSkinnedMeshObject.transform.localPosition = Vector3.zero;
							myHelmet.nonSkinnedMeshObject.transform.localEulerAngles = Vector3.zero;
							myHelmet.nonSkinnedMeshObject.transform.localScale = Vector3.one;
							SetLayerRecursive(myHelmet.nonSkinnedMeshObject, 10, false);
							foreach (Renderer r in myHelmet.nonSkinnedMeshObject.GetComponentsInChildren<Renderer>()) {
								r.useLightProbes = true;
							}
						}
					
						List<GameObject> meshHolder = SkinnedMeshTools.AddSkinnedMeshTo(theHelmet, this.transform);
						if (myHelmet.nonSkinnedMeshObject	!= null) {
							meshHolder.Add(myHelmet.nonSkinnedMeshObject);	
						}
						GameObject holder = new GameObject("HeadgearHolder");
						holder.transform.parent = transform;
						holder.transform.localPosition = Vector3.zero;
					
						myHelmet = holder.AddComponent<Helmet>();
						myHelmet.health = theHelmet.GetComponent<Helmet>().health;
						myHelmet.speedImpact = theHelmet.GetComponent<Helmet>().speedImpact;
						myHelmet.meshes = meshHolder;
						myHelmet.equipmentId = helmet;
						myHelmet.disableAccessories = hideAccessories;
						myHelmet.disableFaceAccessories = theHelmet.GetComponent<Helmet>().disableFaceAccessories;
						myHelmet.disableFaceHair = theHelmet.GetComponent<Helmet>().disableFaceHair;
						myHelmet.disableNeck = theHelmet.GetComponent<Helmet>().disableNeck;
						myHelmet.disableScalpHair = theHelmet.GetComponent<Helmet>().disableScalpHair;
						foreach (GameObject g in meshHolder) {
							SetLayerRecursive(g, 10, false);
							SkinnedMeshRenderer gR = g.GetComponent<SkinnedMeshRenderer>();
							if (gR != null) {
								gR.useLightProbes = true;
							}
						}
						Destroy(theHelmet);
						
					} else {
						theHelmet.transform.parent = headCenter.parent;
						theHelmet.transform.localPosition = Vector3.zero;
						theHelmet.transform.localEulerAngles = Vector3.zero;
						theHelmet.transform.localScale = Vector3.one;
						SetLayerRecursive(theHelmet, 10, false);
						foreach (Renderer r in theHelmet.GetComponentsInChildren<Renderer>()) {
							r.useLightProbes = true;
						}
					}
					maxHealth += myHelmet.health;
					maxArmor += myHelmet.health;
					if (aHelmetColor > 0) {
						MetroColorizer.SetColorImmidiateChildren(myHelmet.transform, MetroColorpicker.IntToColor(aHelmetColor));
					}
				}
			} 
		}
		
		string faceGearToSet = faceGear;
		// The skull mask uses its chopped variant under certain hats.
		if (faceGear == "Prefab_HeadGear_SkullMask") {
			//change the facemask to 'chopped' is the helmet is skully
			if (helmet.Contains("Prefab_HeadGear_BallCap") || helmet.Contains("Prefab_HeadGear_Skully") || helmet.Contains("Prefab_HeadGear_BoonieHat")) {
				faceGearToSet = "Prefab_HeadGear_SkullMask_Chopped";
			}
		} 
		
		//offset ballcap for goggles
		if (helmet.Contains("Prefab_HeadGear_BallCap") && myHelmet != null) {
			// portraitNum picks hard-coded local offsets for the ball cap, depending on goggles or
			// gas mask. Portraits not listed get identity.
			if (faceGear.Contains("Goggles") && portraitNum != 0 && portraitNum != 2
				&& portraitNum != 5 && portraitNum != 7 && portraitNum != 11 
				&& portraitNum != 12 && portraitNum != 14 && portraitNum != 15) {
				myHelmet.transform.localEulerAngles = new Vector3(0,1.268f,6.49f);
				myHelmet.transform.localPosition = Vector3.zero;
				myHelmet.transform.localScale = Vector3.one;
			} else if (faceGear.Contains("GasMask")) {
				myHelmet.transform.localEulerAngles = new Vector3(0,0,14.5f);
				myHelmet.transform.localPosition = new Vector3(-0.0171f, 0.032f, -0.00034f);
				myHelmet.transform.localScale = new Vector3(1f, 1.1f, 1f);
			} else if (portraitNum == 0) {
				myHelmet.transform.localEulerAngles = Vector3.zero;
				myHelmet.transform.localPosition = new Vector3(-0.01709412f, 0.0005389396f, 0.001429832f);
				myHelmet.transform.localScale = Vector3.one;
			} else if (portraitNum == 1) {
				myHelmet.transform.localEulerAngles = Vector3.zero;
				myHelmet.transform.localPosition = new Vector3(-0.02680128f, -0.02529182f, 0.002665818f);
				myHelmet.transform.localScale = new Vector3(1f, 1.05f, 1.1f);
			} else if (portraitNum == 2 || portraitNum == 5 || portraitNum == 7 || portraitNum == 11 
				|| portraitNum == 12 || portraitNum == 14 || portraitNum == 15) {
				myHelmet.transform.localEulerAngles = Vector3.zero;
				myHelmet.transform.localPosition = new Vector3(-0.0195405f, -0.006022986f, 0.002241748f);
				myHelmet.transform.localScale = new Vector3(1f, 1.1f, 1.1f);
			} else {
				myHelmet.transform.localEulerAngles = Vector3.zero;
				myHelmet.transform.localPosition = Vector3.zero;
				myHelmet.transform.localScale = Vector3.one;
			}
		}
		
		//offset Boonie hat for gas mask
		if (helmet.Contains("Prefab_HeadGear_BoonieHat") && myHelmet != null) {
			// Boonie hat offsets, chosen by gas mask or portraitNum.
			if (faceGear.Contains("GasMask")) {
				myHelmet.transform.localEulerAngles = new Vector3(0,0f,13.6f);
				myHelmet.transform.localPosition = new Vector3(-0.017f,-0.0053f, 0.0011f);
				myHelmet.transform.localScale = new Vector3(1f, 1.05f, 1.05f);
				
			} else if (portraitNum == 1 || portraitNum == 2 
				|| portraitNum == 7 || portraitNum == 11 || portraitNum == 12 || portraitNum == 14 || portraitNum == 15) {
				myHelmet.transform.localEulerAngles = new Vector3(0,0,4.265875f);
				myHelmet.transform.localPosition = new Vector3(-0.01893612f, -0.01208565f, 0.005061372f);
				myHelmet.transform.localScale = new Vector3(1.05f, 1f, 1.078f);
			} else {
				myHelmet.transform.localEulerAngles = Vector3.zero;
				myHelmet.transform.localPosition = Vector3.zero;
				myHelmet.transform.localScale = Vector3.one;
			}
		}
		
		//offset Skullies
		if (helmet.Contains("Skully")) {
			// Skully offsets for portraits 0, 1 and 2; others get identity.
			if (portraitNum == 0) {
				myHelmet.transform.localEulerAngles = Vector3.zero;
				myHelmet.transform.localPosition = new Vector3(-0.0159985f, 0.001991681f, -0.0008608637f);
				myHelmet.transform.localScale = new Vector3(1f, 1f, 1.026f);
			} else if (portraitNum == 1) {
				myHelmet.transform.localEulerAngles = new Vector3(0,0,358.14f);
				myHelmet.transform.localPosition = new Vector3(-0.02501795f, -0.0245853f, 0.005139725f);
				myHelmet.transform.localScale = new Vector3(1f, 1.085f, 1.128f);
			} else if (portraitNum == 2) {
				myHelmet.transform.localEulerAngles = Vector3.zero;
				myHelmet.transform.localPosition = new Vector3(-0.01992868f, -0.0176644f, 0.00499195f);
				myHelmet.transform.localScale = new Vector3(1f, 1.13f, 1.06f);
			} else {
				myHelmet.transform.localEulerAngles = Vector3.zero;
				myHelmet.transform.localPosition = Vector3.zero;
				myHelmet.transform.localScale = Vector3.one;
			}
		}
		 
		//no facegear for mask with large hat
		if ((helmet == "Prefab_HeadGear_Balaclava" || helmet == "Prefab_HeadGear_Shemagh") && faceGear == "Prefab_HeadGear_SkullMask") {
			// These helmets combined with the skull mask get no facegear.
			if (myFacegear != null) {
				for (int i = 0; i < myFacegear.meshes.Count; i++) {
					Destroy(myFacegear.meshes[i].gameObject);	
				}
				Destroy(myFacegear.gameObject);
			}
		} else if (faceGearToSet != string.Empty && faceGearToSet != "None") {
			// Rebuilds facegear when the id changes or a new helmet was loaded. Skinned facegear
			// is moved onto the rig in the same way as the helmet.
			if (myFacegear == null || myFacegear.equipmentId != faceGearToSet || newHelmAndFace) {
				if (myFacegear != null) {
					for (int i = 0; i < myFacegear.meshes.Count; i++) {
						Destroy(myFacegear.meshes[i].gameObject);	
					}
					Destroy(myFacegear.gameObject);
				}
				GameObject gear = Instantiate(Resources.Load("Equipment/Gear/"+faceGearToSet, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				this.myFacegear = gear.GetComponent<Helmet>();
				myFacegear.equipmentId = faceGear;
				myFacegear.disableFaceAccessories = gear.GetComponent<Helmet>().disableFaceAccessories;
				myFacegear.disableFaceHair = gear.GetComponent<Helmet>().disableFaceHair;
				myFacegear.disableNeck = gear.GetComponent<Helmet>().disableNeck;
				myFacegear.disableScalpHair = gear.GetComponent<Helmet>().disableScalpHair;
				hideFacemask();
				if (myFacegear.isSkinnedMesh) {
					GameObject nsm = myFacegear.nonSkinnedMeshObject;
					if (nsm != null) {
						nsm.transform.parent = headCenter.parent;
						nsm.transform.localPosition = Vector3.zero;
						nsm.transform.localEulerAngles = Vector3.zero;
						nsm.transform.localScale = Vector3.one;
						SetLayerRecursive(nsm, 10, false);
						foreach (Renderer r in nsm.GetComponentsInChildren<Renderer>()) {
							r.useLightProbes = true;
						}
					}

					List<GameObject> meshHolder = SkinnedMeshTools.AddSkinnedMeshTo(gear, this.transform);
						
					if (nsm != null) {
						meshHolder.Add(nsm);	
					}
					GameObject holder = new GameObject("FacegearHolder");
					holder.transform.parent = transform;
					holder.transform.localPosition = Vector3.zero;
					myFacegear = holder.AddComponent<Helmet>();
					myFacegear.nonSkinnedMeshObject = nsm;
					myFacegear.meshes = meshHolder;
					myFacegear.equipmentId = faceGear;
					myFacegear.disableFaceAccessories = gear.GetComponent<Helmet>().disableFaceAccessories;
					myFacegear.disableFaceHair = gear.GetComponent<Helmet>().disableFaceHair;
					myFacegear.disableNeck = gear.GetComponent<Helmet>().disableNeck;
					myFacegear.disableScalpHair = gear.GetComponent<Helmet>().disableScalpHair;
					foreach (GameObject g in meshHolder) {
						SetLayerRecursive(g, 10, false);
						SkinnedMeshRenderer gR = g.GetComponent<SkinnedMeshRenderer>();
						if (gR != null) {
							gR.useLightProbes = true;
						}
					}
					Destroy(gear);
				} else {
					gear.transform.parent = headCenter.parent;
					gear.transform.localPosition = Vector3.zero;
					gear.transform.localEulerAngles = Vector3.zero;
					gear.transform.localScale = Vector3.one;
					SetLayerRecursive(gear, 10, false);
					foreach (Renderer r in gear.GetComponentsInChildren<Renderer>()) {
					}
				}
			}
			
		} else if (faceGear == string.Empty || faceGear == "None") {
			// With no facegear, head accessories follow the helmet's disableAccessories flag, and
			// are hidden when there is no helmet.
			if (myFacegear != null) {
				for (int i = 0; i < myFacegear.meshes.Count; i++) {
					Destroy(myFacegear.meshes[i].gameObject);	
				}
				Destroy(myFacegear.gameObject);
				myFacegear = null;
			}
			if (myHelmet != null && helmet != "None") {
				if (myHelmet.disableAccessories) {
					hideHeadAccessories();
				} else {
					showHeadAccessories();
				}
			} else {
				hideHeadAccessories();	
			}
			
		}
		
		hideFacemask();
		
		// Sunglasses get per-portrait offsets, on the rigid part if one exists. myFacegear must be
		// set here.
		if (faceGear.Contains("Sunglasses")) {
			Transform sunglassesTransh = myFacegear.transform;
			if (myFacegear.nonSkinnedMeshObject != null) {
				sunglassesTransh = myFacegear.nonSkinnedMeshObject.transform;	
			}
			if (portraitNum == 0) {
				sunglassesTransh.localEulerAngles = Vector3.zero;
				sunglassesTransh.localPosition = new Vector3(-0.01204068f, 0, 0.001287433f);
				sunglassesTransh.localScale = Vector3.one;
			} else if (portraitNum == 13) {
				sunglassesTransh.localEulerAngles = Vector3.zero;
				sunglassesTransh.localPosition = new Vector3(-0.01420433f, 0, 0f);
				sunglassesTransh.localScale = Vector3.one;
			} else {
				sunglassesTransh.localEulerAngles = Vector3.zero;
				sunglassesTransh.localPosition = Vector3.zero;
				sunglassesTransh.localScale = Vector3.one;
			}
		}
		
		// With a GameManager present, path distance is recomputed and health and visualHealth
		// reset to the new maximum, so loading gear restores full health.
		if (GameManager.m != null) {
			maxPathDistance = Statistics.validMovementDistance(ModifiedSpeed());
			maxPathDistance += TotalSpeedMod;
			visualHealth = health = maxHealth;
		}
		SetFaceTexture();
		setMyRenderers();
	}
	
	/// <summary>
	/// Stores the portrait both in myInfo and in the cached portraitNum that LoadGear's offset
	/// tables read.
	/// </summary>
	public void setPortraitNum(int portraitID) {
		myInfo.portrait = portraitID;
		portraitNum = portraitID;
	}
	
	/// <summary>
	/// Builds the head for a portrait. The older path swaps the face material by skin tone. The
	/// newer path destroys any existing head, instantiates headPrefabs[portraitID], moves its
	/// skinned meshes onto the rig, and applies facial-feature visibility and any material
	/// override.
	/// </summary>
	public void SetFaceTexture(int portraitID) {
		portraitNum = portraitID;
		PlayerCharacter pc = this as PlayerCharacter;

		//old way, should be deleted
		if (ManFace.useNewHeads == false) {
			bool white = pc.IsWhiteGuy(portraitID);
			if (myFacegear != null && myFacegear.faceMaterialOverride != string.Empty) {
				pc.faceRenderer.material = Resources.Load("FaceMaterials/"+myFacegear.faceMaterialOverride+(white ? string.Empty : "_Black"), typeof(Material)) as Material;
			} else {
				pc.faceRenderer.material = Resources.Load("FaceMaterials/mat_Body_NewHead"+(white ? string.Empty : "_Black"), typeof(Material)) as Material;
			}
		} else {
			if (pc.faceRenderer) {
				pc.faceRenderer.enabled = false;
				Destroy(pc.faceRenderer.gameObject);
				pc.faceRenderer = null;
			}
			if (pc.newFace != null) {
				foreach (GameObject g in pc.newFace.allSkinnedObjects) {
					Destroy(g);	
				}
				Destroy(pc.newFace.gameObject);
			}
			ManFace mF = Instantiate(Resources.Load("Heads/"+ManFace.headPrefabs[portraitID], typeof(ManFace)), Vector3.zero, Quaternion.identity) as ManFace;
			pc.newFace = mF;
			mF.allSkinnedObjects = SkinnedMeshTools.AddSkinnedMeshTo(mF.gameObject, this.transform);
			mF.SetupSkinnedObjects();
			ToggleFacialFeatures();
			foreach (GameObject g in mF.allSkinnedObjects) {
				SetLayerRecursive(g, 10, true);
			}
			//get material, modify according to characteristics
			if (isFrozenSynapse) {
				goodFrozenMat = new Material[2];
				goodFrozenMat[0] = Resources.Load("Material/FrozenSynapseGreen", typeof(Material)) as Material;
				goodFrozenMat[1] = goodFrozenMat[0];
				mF.setMaterial(goodFrozenMat[0]);
				mF.setEyeMaterial(goodFrozenMat[0]);
			} else if (myFacegear != null && myFacegear.faceMaterialOverride != string.Empty) {
				mF.setMaterial(Resources.Load("FaceMaterials/"+myFacegear.faceMaterialOverride+"_"+portraitID, typeof(Material)) as Material);
			}
		}
	}
	
	public void SetFaceTexture() {
		PlayerCharacter pc = this as PlayerCharacter;
		SetFaceTexture(pc.myInfo.portrait);
	}
	
	/// <summary>
	/// A part is hidden when either the facegear or the helmet disables it. Face accessories are
	/// then hidden in every case, and a shown facemask also hides the beard. With isFrozenSynapse,
	/// each part gets the shared frozen material.
	/// </summary>
	public void ToggleFacialFeatures() {
		if (isFrozenSynapse && (goodFrozenMat == null || goodFrozenMat.Length == 0)) {
			goodFrozenMat = new Material[2];
			goodFrozenMat[0] = Resources.Load("Material/FrozenSynapseGreen", typeof(Material)) as Material;
			goodFrozenMat[1] = goodFrozenMat[0];
		}
		PlayerCharacter pc = this.GetComponent<PlayerCharacter>();
		if (pc && pc.newFace){
			bool hidingScalp = (pc.myFacegear && pc.myFacegear.disableScalpHair) || (pc.myHelmet && pc.myHelmet.disableScalpHair);
			bool hidingBeard = (pc.myFacegear && pc.myFacegear.disableFaceHair) || (pc.myHelmet && pc.myHelmet.disableFaceHair);
			bool hidingNeck = (pc.myFacegear && pc.myFacegear.disableNeck) || (pc.myHelmet && pc.myHelmet.disableNeck);
			bool hidingAccessories = (pc.myFacegear && pc.myFacegear.disableFaceAccessories) || (pc.myHelmet && pc.myHelmet.disableFaceAccessories);
			string myFGName = string.Empty;;
			if (myFacegear != null) {
				myFGName = myFacegear.name;
			}
			hidingAccessories = true;
			if (isShowingFacemask) {
				hidingBeard = true;	
			}
			foreach (GameObject o in pc.newFace.skinnedScalpObjects) {
				if (isFrozenSynapse) {
					foreach (var rend in o.GetComponentsInChildren<Renderer>()) {
						rend.sharedMaterials = goodFrozenMat;
					}
				}
				o.SetActive(!hidingScalp);
			}
			foreach (GameObject o in pc.newFace.skinnedBeardObjects) {
				if (isFrozenSynapse) {
					foreach (var rend in o.GetComponentsInChildren<Renderer>()) {
						rend.sharedMaterials = goodFrozenMat;
					}
				}
				o.SetActive(!hidingBeard);
			}
			foreach (GameObject o in pc.newFace.skinnedNeckObjects) {
				if (isFrozenSynapse) {
					foreach (var rend in o.GetComponentsInChildren<Renderer>()) {
						rend.sharedMaterials = goodFrozenMat;
					}
				}
				o.SetActive(!hidingNeck);
			}
			foreach (GameObject o in pc.newFace.skinnedAccessories) {
				if (isFrozenSynapse) {
					foreach (var rend in o.GetComponentsInChildren<Renderer>()) {
						rend.sharedMaterials = goodFrozenMat;
					}
				}
				o.SetActive(!hidingAccessories);
			}
			if (isFrozenSynapse) {
				pc.newFace.setEyeMaterial(goodFrozenMat[0]);	
			}
		}
	}
	
	public void hideMyBeard() {
		PlayerCharacter pc = this.GetComponent<PlayerCharacter>();
		if (pc != null && pc.newFace != null) {
			foreach (GameObject o in pc.newFace.skinnedBeardObjects) {
				o.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Sets the layer through the whole subtree, depth first. The selected-enemy circle and the
	/// health blocks, with their children, keep their layers. With playerLayer, light probes are
	/// enabled on each visited renderer.
	/// </summary>
	public void SetLayerRecursive(GameObject gO, int layer, bool playerLayer=false) {
		if (playerLayer && gO.renderer) {
			gO.renderer.useLightProbes = true;
		}
		//dont change layer of the selection circle
		if (GameManager.m != null && gO == GameManager.m.selectedEnemyCircle) {
			return;	
		}
		if (myHealthBlocks == null || gO != myHealthBlocks.gameObject) {
			gO.layer = layer;
			for (int i = 0; i < gO.transform.childCount; i++) {
				SetLayerRecursive(gO.transform.GetChild(i).gameObject, layer, playerLayer);
			}
		}
	}
	
	public void SetLayerRecursiveMe(int layer) {
		//Old function that is temp hacked to play use recursive method above.. Does not need to be rehomed.
		SetLayerRecursive(this.gameObject, layer);
	}
	
	public void hookUpMyGunAttachments() {
		//Deprecated
	}
	#endregion

	#region InventoryUtility
	/// <summary>
	/// Checks only the two active slots, not the backups.
	/// </summary>
	public bool HasConsumableOfType(EquipmentPiece.ConsumableType conType) {
		if(itemOne != null && itemOne.consumableType == conType) {
			return true;	
		}
		if (itemTwo != null && itemTwo.consumableType == conType) {
			return true;	
		}
		return false;
	}
	#endregion
	
	#region GeneralCalculations
	public float distanceFromCell(GridCell cell) {
		return GridCell.LinearDistanceBetweenCells(MyGridCell, cell);
	}
	
	public float distanceFromCharacter(Character guy) {
		return distanceFromCell(guy.MyGridCell);
	}
	
	//simulates that man A has spotted man B, this accounts for angle view and distance and level
	public void acquireTarget(Character target) {
		if (target.isHidden) {
			target.showMe();	
		}
		if (isHidden) {
			showMe();
		}
		personShootingAt = target;
		//calculate reaction time based off distance to target and target intimidation
		float dist = distanceFromCharacter(target);
		float angToTarget = MyGridCell.angleToFaceCell(target.MyGridCell);
		float diffAng = Mathf.Abs(angToTarget-directionOfView);
		if (diffAng > 180) {
			diffAng = 360-diffAng;
		}
		acquireTime = Statistics.reactionTime(ModifiedReaction(), dist, diffAng);
		if (isPlayerSniper()) {
			acquireTime *= 1.5f;
			if (isMoving) {
				acquireTime *= 1.5f;
			}
		}
		if (target.isPlayer() && target.isDirectAction()) {
			acquireTime += Statistics.intimidationTime(target.ModifiedSpecial());
		}
		if (acquireTime < 0) {
			acquireTime = 0;	
		}
		if (acquireTime < minimumAcquireTime) {
			ScDebug.Log("acquire time "+acquireTime+" too fast!");
			acquireTime = minimumAcquireTime;
		}
		ScDebug.Log("acquire time: "+acquireTime+" , acquiring: "+target.name);
		// Starts the clock and records the starting angle that shootGun's acquisition turn runs
		// from.
		timeAcquired = GameManager.m.gameRecording.VirtualTotalTime;
		timeSinceAcquired = 0;
		angleWhenAcquired = directionOfView;
	}
	
	/// <summary>
	/// Per-second speed from the 5 second turn budget: 10 gives 2.
	/// </summary>
	public float moveSpeed() {
		return maxPathDistance/5f;
	}
	
	public float currentMaxPathDistance() {
		return maxPathDistance;
	}
	
	/// <summary>
	/// Linear share of the turn budget: 2.5s of 10 gives 5.
	/// </summary>
	public float currentMaxPathDistance(float time) {
		return maxPathDistance*(time/5f);
	}
	
	/// <summary>
	/// Rejects self, anyone not in good condition (downed included), pooled or extracted
	/// characters, and allies unless friendly fire is active. Then tests sight, which also updates
	/// isTargetInCover.
	/// </summary>
	public virtual bool checkIfCanShootAtPerson(Character target) {
		if (target == this || !target.isAlive() || target.isPooled) {
			return false;
		}
		PlayerCharacter pc = target as PlayerCharacter;
		if (pc != null && pc.isExtracted) {
			return false;
		}
		if (target.myAlignment == myAlignment && !doingFriendlyFire()) {
			return false;
		}
		return canSeeTargetGuy(target);
	}
	#endregion
	
	#region LeanStuff
	/// <summary>
	/// change this man's stats to appear as no longer leaning
	/// observedDoorChange denote wether or not to check for door states for leaning into dudes
	/// </summary>
	public void stopLeaning() {
		observedDoorChange = true;
		cellLeaningInto = null;
		if (isLeaning) {
			isLeaning = false;
			directionOfView = directionWhenStartedLeaning;
		}
	}
	
	/// <summary>
	/// change this man's status to appear leaning into given cell
	/// </summary>
	public void startLeaning(GridCell gc) {
		observedDoorChange = true;
		if (gc == null) {
			stopLeaning();
			return;
		}
		cellLeaningInto = gc;
		directionWhenStartedLeaning = directionOfView;
		isLeaning = true;
	}
	
	/// <summary>
	/// Sets isCrouchLeaning but not isLeaning, so canSeeTargetCell keeps looking from the
	/// character's own cell.
	/// </summary>
	public void startCrouchLeaning(GridCell gc) {
		observedDoorChange = true;
		if (gc == null) {
			stopLeaning();
			return;
		}
		cellLeaningInto = gc;
		directionWhenStartedLeaning = directionOfView;
		isCrouchLeaning = true;
	}
	#endregion
	
	
	#region StandingUpUtility
	/// <summary>
	/// change this man's stats to face guy, initialing turning speed waiting
	/// time all managed automaticly based off stats of this man and distance from guy
	/// and angle from current direction.
	/// </summary>
	public void startRotatingToFaceGuy(Character guy, bool waitToRotate) {
		//disallow rotatingToFaceGuy if defusing, should already be handled wiht tactic cancellation but just to be safe
		if (isDefusing) {
			return;	
		}
		if (myAI != null && myAI.ableToShoot == false) {
			return;	
		}
		if (rotatingToFaceGuy) {
			return;	
		}
		if (guy.isLeaning) {
			cellRotatingToFace = guy.cellLeaningInto;
		} else {
			cellRotatingToFace = guy.MyGridCell;	
		}
		startRotatingToFaceCell(cellRotatingToFace, waitToRotate);
	}

	public void startRotatingToFaceCell(GridCell cell, bool waitToRotate) {
		if (rotatingToFaceGuy) {
			return;	
		}
		cellRotatingToFace = cell;
		angleToFace = MyGridCell.angleToFaceCell(cellRotatingToFace);
		startRotatingToFaceAngle(angleToFace,waitToRotate);
	}

	/// <summary>
	/// The turn takes the shorter way, at most 180 degrees, and its duration comes from
	/// reactionTime at distance 1. With a wait, startedRotating stays false so shootGun sets the
	/// start time when the wait ends.
	/// </summary>
	public void startRotatingToFaceAngle(float angle, bool waitToRotate) {
		if (rotatingToFaceGuy) {
			return;
		}
		angleToFace = angle;
		if (!rotatingToFaceGuy) {
			rotatingToFaceGuy = true;
			angleWasFacing = directionOfView;
			timeStartedRotating = GameManager.m.gameRecording.VirtualTotalTime;
			float angleDifferenceRotating = Mathf.Abs (angleToFace-directionOfView);
			if (angleDifferenceRotating > 180) {
				angleDifferenceRotating = 360-angleDifferenceRotating;	
			}
			timeToCompleteRotate = Statistics.reactionTime(ModifiedReaction(), 1, angleDifferenceRotating);
			
			if (waitToRotate) {
				timeWaitingToStartRotating = Statistics.TimeToReactToShot(ModifiedReaction());
				startedRotating = false;
			} else {
				startedRotating = true;	
			}
		}
	}
	#endregion
	
	#region CoverStuff
	public bool checkHasFudgedHalfCover(GridCell shooterCell) {
		return MyGridCell.checkHasFudgedHalfCover(shooterCell);
	}
	#endregion
	
	#region StatStuff
	
	//floats are displayed with their decimal places, this is easier. as of demo 3
	public string myCoordinateString() {
		return this.gridX+","+this.gridZ;
	}
	
	//MODIFERS
	private int cachedAccuracy;
	private int cachedAccuracyFrame;
	/// <summary>
	/// Base rating plus gun modifier, +20 when still and +10 when moving at half speed. Players
	/// then get direct-action, leadership and fire-team-leader bonuses, and patch 8 multiplies by
	/// 1.25, so 60 becomes 75.
	/// </summary>
	public int ModifiedAccuracy() {
		int result = myInfo.accuracy.rating;
		//penalty for moving
		result += myGun.ModifiedAccuracy;
		if (!isMoving) {
			result += 20;	
		} else if (isHalfSpeed) {
			result += 10;	
		}
		if (myAlignment == alignment.player) {
			// Direct action from level 5 gives +5 per visible opponent, from 10 +1 per kill, and
			// from 25 +10 when the nearest active teammate is 10 or more away (100 when alone).
			if (isDirectAction() && myInfo.level >= 5) {
				result += numOpponentsCanSee*5;
				if (myInfo.level >= 10) {
					result += numKills;
				}
				if (myInfo.level >= 25) {
					float closestSoldierDist = 100;
					foreach (PlayerCharacter pc in GameManager.m.playerCharacters) {
						if (pc.isOutOfTheGame()) {
							continue;	
						}
						if (pc != this) {
							float thisDist = GridCell.LinearDistanceBetweenCells(pc.MyGridCell, MyGridCell);
							if (thisDist < closestSoldierDist) {
								closestSoldierDist = thisDist;	
							}
						}
					}
					if (closestSoldierDist >= 10) {
						result += 10;
					}
				}
			}
			
			// Every active fire-team leader adds a leadership bonus by distance. A fire-team
			// leader of level 5 or more gains 5 minus the rounded distance for each teammate under
			// 5 away: teammates at 1 and 3.6 give 4 and 1.
			foreach (PlayerCharacter pc in GameManager.m.playerCharacters) {
				if (pc != this && !pc.isOutOfTheGame()) {
					//accuracy  buffs from fire team leaders
					if (pc.isFireTeamLeader()) {
						float dist = GridCell.LinearDistanceBetweenCells(MyGridCell, pc.MyGridCell);
						result += Mathf.RoundToInt(Statistics.leadershipBonus(pc.myInfo.special.rating, dist));	
					}
					//self buffs from scrappy
					if (myInfo.level >= 5 && isFireTeamLeader()) {
						float dist = GridCell.LinearDistanceBetweenCells(MyGridCell, pc.MyGridCell);
						if (dist < 5) {
							result += 5-Mathf.RoundToInt(dist);
						}
					}
				}	
			}
		}
		
		if (this.isPlayer() && this.hasPatch(8)) {
			result = Mathf.RoundToInt(result* 1.25f);	
		}
		cachedAccuracy = result;
		return result;
	}
	
	private int cachedEvasion;
	private int cachedEvasionFrame;
	/// <summary>
	/// Movement adds evasion: sprinting 20, half speed 2, walking 5. Kill, isolation, leadership
	/// and fire-team-leader bonuses work as in ModifiedAccuracy from level 10. Medics of level 15
	/// or more below a quarter health get +15. Patch 0 gives x1.05, otherwise patch 11 gives x1.25.
	/// </summary>
	public int ModifiedEvasion() {
		int result = myInfo.evasion.rating;
		//penalty for moving
		if (isSprinting) {
			result += 20;
		} else if (isHalfSpeed) {
			result += 2;
		} else if (isMoving) {
			result += 5;
		}
		//bonus from xp? No! not currently, my soldiers are experts!
		
		//bonus from fire team leader
		if (myAlignment == alignment.player && isDirectAction() && myInfo.level >= 10) {
			result += numKills;
			if (myInfo.level >= 25) {
				float closestSoldierDist = 100;
				foreach (PlayerCharacter pc in GameManager.m.playerCharacters) {
					if (pc.isOutOfTheGame()) {
						continue;	
					}
					if (pc != this) {
						float thisDist = GridCell.LinearDistanceBetweenCells(pc.MyGridCell, MyGridCell);
						if (thisDist < closestSoldierDist) {
							closestSoldierDist = thisDist;	
						}
					}
				}
				if (closestSoldierDist >= 10) {
					result += 10;
				}
			}
		}
		if (myAlignment == alignment.player) {
			foreach (PlayerCharacter pc in GameManager.m.playerCharacters) {
				if (pc != this && !pc.isOutOfTheGame()) {
					//accuracy  buffs from fire team leaders
					float dist = GridCell.LinearDistanceBetweenCells(MyGridCell, pc.MyGridCell);
					if (pc.isFireTeamLeader()) {
						result += Mathf.RoundToInt(Statistics.leadershipBonus(pc.myInfo.special.rating, dist));	
					}
					//self buffs from scrappy
					if (myInfo.level >= 5 && isFireTeamLeader()) {
						if (dist < 5) {
							result += 5-Mathf.RoundToInt(dist);
						}
					}
				}	
			}
			
			//HACK: health
			if (isMedic() && myInfo.level >= 15) {
				if (health < maxHealth*.25f) {
					result += 15;	
				}
			}
		}
		
		if (this.isPlayer() && this.hasPatch(0)) {
			result = Mathf.RoundToInt(result*1.05f);	
		} else if (this.isPlayer() && this.hasPatch(11)) {
			result = Mathf.RoundToInt(result*1.25f);	
		}
		cachedEvasion = result;
		return result;
	}
	
	private int cachedReaction;
	private int cachedReactionFrame;
	/// <summary>
	/// Half speed costs 5 and full movement 10, with the same team bonuses as evasion and no patch
	/// multiplier.
	/// </summary>
	public int ModifiedReaction() {
		int result = myInfo.reaction.rating;
		//penalty for moving
		if (isHalfSpeed) {
			result -= 5;
		} else if (isMoving) {
			result -= 10;
		}
		//bonus from xp? No! not currently, my soldiers are experts!
		
		//bonus from fire team leader
		if (myAlignment == alignment.player) {
			if (isDirectAction() && myInfo.level >= 10) {
				result += numKills;
				if (myInfo.level >= 25) {
					float closestSoldierDist = 100;
					foreach (PlayerCharacter pc in GameManager.m.playerCharacters) {
						if (pc.isOutOfTheGame()) {
							continue;	
						}
						if (pc != this) {
							float thisDist = GridCell.LinearDistanceBetweenCells(pc.MyGridCell, MyGridCell);
							if (thisDist < closestSoldierDist) {
								closestSoldierDist = thisDist;	
							}
						}
					}
					if (closestSoldierDist >= 10) {
						result += 10;
					}
				}
			}
			foreach (PlayerCharacter pc in GameManager.m.playerCharacters) {
				if (pc != this && !pc.isOutOfTheGame()) {
					//accuracy  buffs from fire team leaders
					float dist = GridCell.LinearDistanceBetweenCells(MyGridCell, pc.MyGridCell);
					if (pc.isFireTeamLeader()) {
						result += Mathf.RoundToInt(Statistics.leadershipBonus(pc.myInfo.special.rating, dist));	
					}
					//self buffs from scrappy
					if (myInfo.level >= 5 && isFireTeamLeader()) {
						if (dist < 5) {
							result += 5-Mathf.RoundToInt(dist);
						}
					}
				}	
			}
		}
		cachedReaction = result;
		return result;
	}
	
	private int cachedSpeed;
	private int cachedSpeedFrame;
	/// <summary>
	/// Kills add speed for direct action of level 10 or more, whatever the alignment, and patch 13
	/// gives x1.25.
	/// </summary>
	public int ModifiedSpeed() {
		int result = myInfo.speed.rating;
		//penalty for moving
		
		//bonus from xp? No! not currently, my soldiers are experts!
		
		//bonus from fire team leader
		if (isDirectAction() && myInfo.level >= 10) {
			result += numKills;
		}
		if (this.isPlayer() && this.hasPatch(13)) {
			result = Mathf.RoundToInt(result * 1.25f);	
		}
		cachedSpeed = result;
		return result;
	}

	private int cachedSpecial;
	private int cachedSpecialFrame;
	/// <summary>
	/// Non-players add kills at direct action level 10 or more. Players add kills, isolation and
	/// leadership bonuses, then x1.25 from the first base class whose matching patch is worn; only
	/// one such bonus applies.
	/// </summary>
	public int ModifiedSpecial() {
		int result = myInfo.special.rating;
		//penalty for moving
		if (myAlignment != alignment.player && isDirectAction() && myInfo.level >= 10) {
			result += numKills;
		}
		//bonus from xp? No! not currently, my soldiers are experts!
		if (myAlignment == alignment.player) {
			if (isDirectAction() && myInfo.level >= 10) {
				result += numKills;
				if (myInfo.level >= 25) {
					float closestSoldierDist = 100;
					foreach (PlayerCharacter pc in GameManager.m.playerCharacters) {
						if (pc.isOutOfTheGame()) {
							continue;	
						}
						if (pc != this) {
							float thisDist = GridCell.LinearDistanceBetweenCells(pc.MyGridCell, MyGridCell);
							if (thisDist < closestSoldierDist) {
								closestSoldierDist = thisDist;	
							}
						}
					}
					if (closestSoldierDist >= 10) {
						result += 10;
					}
				}
			}
			//bonus from fire team leader
			foreach (PlayerCharacter pc in GameManager.m.playerCharacters) {
				if (pc != this && !pc.isOutOfTheGame()) {
					if (pc.isFireTeamLeader()) {
						float dist = GridCell.LinearDistanceBetweenCells(MyGridCell, pc.MyGridCell);
						result += Mathf.RoundToInt(Statistics.leadershipBonus(pc.myInfo.special.rating, dist));	
					}
				}
			}
			if(this.isBreacherNatural() && this.hasPatch(2)){
				result = Mathf.RoundToInt(result * 1.25f);
			}else if(this.isDirectActionNatural()&& this.hasPatch(3)){
				result = Mathf.RoundToInt(result * 1.25f);
			}else if(this.isFireTeamLeaderNatural()&& this.hasPatch(4)){
				result = Mathf.RoundToInt(result * 1.25f);
			}else if(this.isIntelligenceNatural()&& this.hasPatch(5)){
				result = Mathf.RoundToInt(result * 1.25f);
			}else if(this.isMedicNatural()&& this.hasPatch(6)){
				result = Mathf.RoundToInt(result * 1.25f);
			}else if(this.isWeaponsSergeantNatural()&& this.hasPatch(7)){
				result = Mathf.RoundToInt(result * 1.25f);
			}
		}
		
		cachedSpecial = result;
		return result;
	}
	
	/// <summary>
	/// Constant 3 for every character.
	/// </summary>
	public float ModifiedMoveNoise() {
		float result = 3f;
		return result;
	}
	
	/// <summary>
	/// Same formula that LoadGear uses, for changes in speed or gear.
	/// </summary>
	public void recalculateMoveDistance() {
		maxPathDistance = Statistics.validMovementDistance(ModifiedSpeed());
		maxPathDistance += TotalSpeedMod;
	}
	#endregion
	
	#region Blindness
	/// <summary>
	/// inflict blindness, there can be multiple blindness fields
	/// </summary>
	public void inflictBlindness() {
		// Drops the current target along with adding a blindness count.
		personShootingAt = null;
		blindness += 1;
	}
	/// <summary>
	/// recover 1 field of blindness
	/// </summary>
	public void recoverBlindness() {
		blindness -= 1;
	}
	
	/// <summary>
	/// if this man is blind, return true
	/// </summary>
	public bool isBlind() {
		return blindness > 0;	
	}
	#endregion
	#region Immobility
	/// <summary>
	/// inflict immobility, there can be multiple immobility fields
	/// </summary>
	public void inflictImmobility() {
		inabilityToMove += 1;
	}
	/// <summary>
	/// recover 1 field of immobility
	/// </summary>
	public void recoverFromImmobility() {
		inabilityToMove -= 1;
	}
	
	/// <summary>
	/// if this man cannot move, return true
	/// </summary>
	public bool cannotMove() {
		// Immobility counts block movement. A suppressed cell blocks it only when the suppression
		// gets through cover.
		if (inabilityToMove > 0) {
			return true;	
		} else if (MyGridCell.isSuppressed) {
			return MyGridCell.isSuppressedThroughCover();
		}
		return false;
	}
	#endregion
	
	#region FriendlyFire
	/// <summary>
	/// inflict friendlyFire - this man's attacks can damge teammates
	/// </summary>
	public void inflictFriendlyFire() {
		friendlyFireness += 1;
	}
	/// <summary>
	/// recover 1 field of friendly fire
	/// </summary>
	public void recoverFromFriendlyFire() {
		friendlyFireness -= 1;
	}
	
	/// <summary>
	/// if this man is doing friendly fire, return true
	/// </summary>
	public bool doingFriendlyFire() {
		return friendlyFireness > 0;
	}
	#endregion
	
	#region FirstShot
	/// <summary>
	/// Starts a fresh list, so targets from an earlier first-shot window count as new.
	/// </summary>
	public void startFirstShot() {
		isFirstShot = true;
		firstShotted = new List<Character>();
	}
	
	public void endFirstShot() {
		isFirstShot = false;
		firstShotted.Clear();
	}
	
	public bool hasFirstShotted(Character guy) {
		return firstShotted.Contains(guy);	
	}
	public bool hasntFirstShotted(Character guy) {
		return !hasFirstShotted(guy);
	}
	
	public void firstShotAt(Character guy) {
		firstShotted.Add(guy);	
	}
	
	#endregion
	private float strafeAngle = 30;
	/// <summary>
	/// 666 marks "not yet set": FindBestMoveAngle's first call snaps to the chosen direction
	/// instead of easing.
	/// </summary>
	private float targetAngle = 666;
	public float FindBestMoveAngle(float angle) {
		float bestAngle = 0;

		// Sorts the view-to-move angle into four strafe directions with 30 degree leeway: 0 at 75
		// or below or 300 and above, 90 up to 120, 180 up to 255, otherwise -90. 100 gives 90. The
		// result is eased at 4x deltaTime and wrapped into 0 to 360.
		angle = Mathf.Abs(angle);
		
		//Use the first cardinal direction, everything else is chopped off
		if (angle >= 270+strafeAngle || angle <= 45+strafeAngle)
		{
			bestAngle = 0;
		}
		else if (angle >= 45+strafeAngle && angle <= 90+strafeAngle)
		{
			bestAngle = 90;
		}
		else if (angle >= 90+strafeAngle && angle <= 225+strafeAngle)
		{
			bestAngle = 180;
		}
		else
		{
			bestAngle = -90;
		}
		if (targetAngle == 666) {
			targetAngle = bestAngle;	
		} else {
			targetAngle = Mathf.LerpAngle(targetAngle, bestAngle, Time.deltaTime*4);
		}
		targetAngle = GarnotixExtensions.WrapValue(targetAngle, 0, 360);
		return targetAngle;
	}

	/// <summary>
	/// Drives the leg animator from the gap between facing and heading. While moving, moveDir gets
	/// the strafe angle folded so values over 270 become 360 minus it (300 gives 60), and the body
	/// turns to heading plus strafe. When still, the body faces the view unless a breaching
	/// cutscene runs.
	/// </summary>
	public void handleLegAnimation(){
		Vector2 lastPos = new Vector2(lastPosition.x, lastPosition.z);
		Vector2 currPos = new Vector2(transform.position.x, transform.position.z);
		
		lastPosition = transform.position;
		
		/// FOR ANIMATION
		float ang = GarnotixExtensions.WrapValue(directionOfMove, 0, 360);
		
		float angDif = 0f;

		angDif = GarnotixExtensions.WrapValue(directionOfView, 0, 360) - ang;
		
		if (angDif < 0)
			angDif = 360 + angDif;
		
		float ang2 = FindBestMoveAngle(angDif);
		
		if(isMoving){

			float animFloat = GarnotixExtensions.WrapValue(ang2,0,360);
			if(animFloat>270)
				animFloat = 360-animFloat;//make max angle 90
			mecanimAnimator.SetFloat("moveDir", animFloat, 0.1f, Time.deltaTime);
			transform.eulerAngles = new Vector3(0,ang2+ang,0);
			if(ang2<0){
				ang2 += 360;
			}
			float newAng2 = ang2 - angDif;
			if (Mathf.Abs(newAng2) > 90) {
				ang2 = 360-ang2;	
				newAng2 = ang2-angDif;
			}
			if (newAng2 > 180) {
				newAng2 -= 360;	
			}
			
			mecanimAnimator.SetFloat("direction", newAng2, 0.0005f, Time.deltaTime);
		}
		else{
			if (GameManager.m.state != GameManager.GameState.BreachingCutscene) {
				transform.eulerAngles = new Vector3(0, this.directionOfView, 0);
			}
			mecanimAnimator.SetFloat("direction", 0, 0.5f, Time.deltaTime);
		}
		if(isPlayer())
			mecanimAnimator.SetBool("isSprinting", isSprinting);
		mecanimAnimator.SetBool("isMoving", isMoving);
		
		
		float currAngle = Vector2.Angle(currPos-lastPos, Vector2.up);
		if (lastPos.x > currPos.x) {
			currAngle -= 180;	
		}
		
		//rethinking this!
		float yAngle = transform.eulerAngles.y;
		if (yAngle > 180) {
			yAngle -= 360;	
		}
		currAngle -= yAngle;
		while (currAngle < -180) { 
			currAngle += 360;
		}
		while (currAngle > 180) { 
			currAngle -= 360;
		}
		// Any horizontal movement since the last call counts as walking. Enemies keep layer 3 on
		// only while still and not leaning.
		bool walkingMan = false;
		if (Mathf.Clamp01((currPos-lastPos).magnitude) > 0) {
			walkingMan = true;	
		}
		
		if (isEnemy()) {
			layer3On = !walkingMan && !isLeaning;	
		}
	}
	
	/// <summary>
	/// A standing lean cell in the view direction is used unless it is suppressed. Otherwise the
	/// character crouches if any cell in its 3x3 block has half cover, and only while crouching
	/// tries a crouch lean.
	/// </summary>
	public void setCrouchingState() {
		List<GridCell> adjGridCells = adjacentCells();
		/// LEAN OVER COVER: DO THIS CONDITIONALLY
		bool leanLeft;
		GridCell cellToLeanInto = MyGridCell.cellLeaningIntoForCover(directionOfView, out leanLeft);
		isCrouchLeaning = false;
		observedDoorChange = true;
		if (cellToLeanInto != null && cellToLeanInto.isSuppressed) {
			stopLeaning();
			isCrouching = CheckCrouching(adjGridCells);
		}
		else if (cellToLeanInto == null) {
			stopLeaning();
			isCrouching = CheckCrouching(adjGridCells);
			if (isCrouching) {
				//We have to be crouching to do this!
				cellToLeanInto = MyGridCell.cellLeaningIntoForCoverCrouching(directionOfView, out leanLeft);
				if (cellToLeanInto != null) {
					isLeaningLeft = leanLeft;
					startCrouchLeaning(cellToLeanInto);
				}
			}
		}
		else {
			startLeaning(cellToLeanInto);
			isLeaningLeft = leanLeft;
		}
	}
	
	private bool CheckCrouching(List<GridCell> adjacCells) {
		foreach (GridCell g in adjacCells) {
			if (g.isHalfCover) {
				return true;	
			}
		}
		return false;
	}
	
	#region HAHA
	/// <summary>
	/// The facemask flag also tracks head accessories. ToggleFacialFeatures reads it to hide the
	/// beard.
	/// </summary>
	public void hideHeadAccessories() {
		foreach (GameObject g in headAccessories) {
			g.SetActive(false);	
		}
		isShowingFacemask = false;
	}
	
	public void showHeadAccessories() {
		foreach (GameObject g in headAccessories) {
			g.SetActive(true);	
		}
		isShowingFacemask = true;
	}
	
	public void showFacemask() {
		if (facemask != null) {
			facemask.SetActive (true);
		}
		isShowingFacemask = true;
	}
	
	public void hideFacemask() {
		if (facemask != null) {
			facemask.SetActive (false);
		}
		isShowingFacemask = false;
	}
	
	private bool isShowingFacemask = false;
	
	#endregion
	
	/// <summary>
	/// Matches either of the two patch slots.
	/// </summary>
	public bool hasPatch (int idNum) 
	{
		return (myInfo.patchID == idNum || myInfo.patchID2 == idNum);
	}
	
	//overstep enumerations--will overstep any patches and grants native classes' bonuses to patch provided
	public bool isFireTeamLeader() {
		return myInfo.myOverridenClass() == CharacterInfo.EnumeratedSpec.FireteamLeader;
	}
	
	public bool isFireTeamLeaderNatural() {
		return myInfo.enumeratedSpec == CharacterInfo.EnumeratedSpec.FireteamLeader;
	}
	
	public bool isBreacher() {
		return myInfo.myOverridenClass() == CharacterInfo.EnumeratedSpec.Breacher;
	}
	
	public bool isBreacherNatural() {
		return myInfo.enumeratedSpec == CharacterInfo.EnumeratedSpec.Breacher;
	}
	
	public bool isDirectAction() {
		return myInfo.myOverridenClass() == CharacterInfo.EnumeratedSpec.DirectAction;	
	}
	
	public bool isDirectActionNatural() {
		return myInfo.enumeratedSpec == CharacterInfo.EnumeratedSpec.DirectAction;	
	}
	
	public bool isIntelligence() {
		return myInfo.myOverridenClass() == CharacterInfo.EnumeratedSpec.Intelligence;	
	}
	
	public bool isIntelligenceNatural() {
		return myInfo.enumeratedSpec == CharacterInfo.EnumeratedSpec.Intelligence;	
	}
	
	public bool isMedic() {
		return myInfo.myOverridenClass() == CharacterInfo.EnumeratedSpec.Medic;	
	}
	
	public bool isMedicNatural() {
		return myInfo.enumeratedSpec == CharacterInfo.EnumeratedSpec.Medic;	
	}
	
	public bool isWeaponsSergeant() {
		return myInfo.myOverridenClass() == CharacterInfo.EnumeratedSpec.WeaponsSergeant;	
	}
	
	public bool isWeaponsSergeantNatural() {
		return myInfo.enumeratedSpec == CharacterInfo.EnumeratedSpec.WeaponsSergeant;	
	}
	
	#region UAVRevealIcon
	/// <summary>
	/// Deactivates the icon and drops the reference so addUAVRevealIcon can spawn a new one.
	/// </summary>
	public void removeUAVRevealIcon() {
		if (uavRevealIcon != null) {
			uavRevealIcon.isActive = false;
			uavRevealIcon = null;	
		}
	}
	
	public void addUAVRevealIcon() {
		if (uavRevealIcon == null) {
			uavRevealIcon = OverlayManager.m.SpawnEnemyUAVRevealIcon (this);
		}
	}
	#endregion
	
	#region FutureFunctionality
	public bool isPlayerSniper() {
		return isPlayer() && myGun.myType == Gun.gunType.sniper;	
	}
	
	/// <summary>
	/// Gives each cached renderer the shared frozen material, except gun renderers, particle
	/// systems and the frozen circle. Nothing changes without a gun.
	/// </summary>
	public void makeFrozenSynapseGoodGuy() {
		goodFrozenMat = new Material[2];
		goodFrozenMat[0] = Resources.Load("Material/FrozenSynapseGreen", typeof(Material)) as Material;
		goodFrozenMat[1] = goodFrozenMat[0];
		if (myGun != null) {
			Renderer[] gunrends = myGun.GetComponentsInChildren<Renderer>();
			Renderer[] everyrenders = myRenderers;
				for (int i = 0; i < myRenderers.Length; i++) {
					bool foundone = false;
					for (int j = 0; j < gunrends.Length; j++) {
						if (gunrends[j] == myRenderers[i]) {
							foundone = true;
							break;
						}
					}
					if (!foundone && myRenderers[i].gameObject.GetComponent<ParticleSystem> () == null && myRenderers[i] && myRenderers[i].gameObject != frozenSynapseCircle) {
						myRenderers[i].sharedMaterials = goodFrozenMat;
					}
				}
		}
	}
	#endregion
	
	/// <summary>
	/// Destroys the IK limb and the head object explicitly when the character goes away.
	/// </summary>
	void OnDestroy() {
		if (ikLimb != null) {
			Destroy(ikLimb.gameObject);	
		}
		
		PlayerCharacter pc = this as PlayerCharacter;
		if (pc != null && pc.newFace != null) {
			Destroy(pc.newFace.gameObject);
		}
	}
}
