/*
 * Runs a single gun: it places the gun in a character's hand, mounts attachments, predicts and
 * fires shots, and reports stats for the UI. Attachments are kept both in named fields and in the
 * attachments slot array, and each Modified property adds the array's modifiers to the gun's own
 * base value. A shot only fires while timeToNextShot is at or below zero, and firing sets it back
 * to the modified delay. chanceToHit predicts the outcome that fireAtTarget then resolves through
 * a Shot.
 */
using UnityEngine;

public class Gun : EquipmentPiece 
{
	public enum shotAnim
	{
		fire,
		pump
	}
		
	public enum gunType
	{
		assault,
		shotgun,
		pistol,
		sniper
	}
    
	/// <summary>
	/// Multiplier that turns the summed noise factor into the value passed to propogateSound; a
	/// factor of 1 gives 12.
	/// </summary>
	public const float baseNoise = 12f;

	public bool isFrozenSynapse;
	
	public gunType myType;
	public shotAnim myShotAnim;
    
    /// <summary>
    /// Kept out of Unity serialization, so it starts at zero on each instance.
    /// </summary>
    [System.NonSerialized]
    public int gunIndex;
	
	/// <summary>
	/// Wrist pose used by Initialize: it is applied to the hand handle for player characters and to
	/// the gun itself for everyone else.
	/// </summary>
	public Vector3 positionOnWrist;
	public Vector3 eulerAnglesOnWrist;
    public float scaleOnWrist;

	public float noise = 1;
	public float range = 50;

	public Transform leftHandGrip;
	public Transform muzzleFlashPosition;
	public GameObject muzzleFlash;
	public ParticleSystem shellRelease;
	public ParticleSystem muzzleFlashEffect;
	public Color defaultColor;
	public string defaultSwatchIcon;
	public Transform sightLinePosition;
	
	public int accuracy;
	public float timeBetweenShots;
	public float power;
	
	/// <summary>
	/// Shot cooldown. fireAtTarget and overrideFireAtTarget do nothing while it is above zero, and
	/// each resets it after firing.
	/// </summary>
	[System.NonSerialized]
	public float timeToNextShot;
	
	public bool nakedGun;
	public string blankSights;
	public string blankMuzzle;
	
	public string soundName = "M4Shot";
	public float muzzleFlashDuration = .1f;
	
	public GunAttachment triggerAttachment;
	public GunAttachment gasSystemAttachment;
	
	public Transform sightsParent;
	public GunAttachment sightsAttachment;
	
	public Transform muzzleParent;
	public GunAttachment muzzleAttachment;
	
	public Transform gripParent;
	public GunAttachment gripAttachment;
	
	public Transform upperRailParent;
	public GunAttachment upperRailAttachment;

	public Transform sideRailParent;
	public GunAttachment sideRailAttachment;
	
	float timeToDeactivateMuzzleFlash;

	/// <summary>
	/// Slots are 0 muzzle, 1 trigger, 2 grip, 3 sights, 4 upper rail, 5 side rail and 6 gas system.
	/// Empty slots are null and the stat sums skip them.
	/// </summary>
	public GunAttachment[] attachments;
	
	/// <summary>
	/// A muzzle attachment's own flash position wins over the gun's muzzleFlashPosition, and the
	/// result is null when neither exists. Reading it before attachments is created throws.
	/// </summary>
	public Transform MuzzlePosition
	{
		get
		{
			if(attachments[0] != null)
				return attachments[0].muzzleFlashPos;
				
			if(muzzleFlashPosition != null)
				return muzzleFlashPosition;
			
			return null;
		}
	}
	
	/// <summary>
	/// Same fallback as MuzzlePosition, but the grip slot's leftHandGrip is tried first.
	/// </summary>
	public Transform LeftHandGrip
	{
		get
		{
			if(attachments[2] != null)
				return attachments[2].leftHandGrip;
			
			if(leftHandGrip != null)
				return leftHandGrip;
			
			return null;
		}
	}
	
	/// <summary>
	/// A muzzle attachment with a non-empty fireSoundOverride replaces soundName; a null or empty
	/// override falls back to soundName.
	/// </summary>
	public string GunSound
	{
		get
		{
			if(muzzleAttachment != null && muzzleAttachment.fireSoundOverride != null && muzzleAttachment.fireSoundOverride != string.Empty)
			{
				return muzzleAttachment.fireSoundOverride;
			}
			
			return soundName;
		}
	}
	
	/// <summary>
	/// Parents the gun under handle and scales it by scaleOnWrist. Players keep the gun at the
	/// handle's origin and move the handle to the wrist pose; other characters leave the handle
	/// alone and offset the gun instead.
	/// </summary>
	public void Initialize(Character _holder, Transform handle)
	{
		equipmentType = EquipmentPiece.EquipmentType.Gun;
		this.holder = _holder;
		transform.parent = handle;
		transform.localScale = Vector3.one * scaleOnWrist;
		if(holder.myAlignment == Character.alignment.player)
		{
			transform.localPosition = Vector3.zero;
			transform.localEulerAngles = Vector3.zero;
			
			handle.localPosition = positionOnWrist;
			handle.localEulerAngles = eulerAnglesOnWrist;
		}
		else
		{
			transform.localPosition = positionOnWrist;
			transform.localEulerAngles = eulerAnglesOnWrist;
		}
		
		// Starts a fresh seven-slot array with the indices AttachPart and DetachPart use.
		attachments = new GunAttachment[7];

		// When the prefab has no muzzle flash, one is loaded from Resources by gun family (shotgun
		// or other) and isFrozenSynapse. It is then pinned to muzzleFlashPosition with zero offset
		// and rotation.
		if(!muzzleFlash)
		{
			if(myType == gunType.shotgun)
			{
				if(isFrozenSynapse)
					muzzleFlash = Instantiate(Resources.Load("MuzzleFlash_FrozenSynapse_Shotgun", typeof(GameObject)) as GameObject) as GameObject;
				else
					muzzleFlash = Instantiate(Resources.Load("MuzzleFlash_Shotgun", typeof(GameObject)) as GameObject) as GameObject;
			}
			else
			{
				if(isFrozenSynapse)
					muzzleFlash = Instantiate(Resources.Load("MuzzleFlash_FrozenSynapse_MachineGun", typeof(GameObject)) as GameObject) as GameObject;
				else
					muzzleFlash = Instantiate(Resources.Load("MuzzleFlash", typeof(GameObject)) as GameObject) as GameObject;
			}
			
			muzzleFlash.transform.parent = muzzleFlashPosition;
			muzzleFlash.transform.localPosition = Vector3.zero;
			muzzleFlash.transform.localEulerAngles = Vector3.zero;
		}
		
		// This runs even when muzzleFlash came with the prefab, so fakeMuzzleFlash can play the
		// flash object's particle system.
		muzzleFlashEffect = muzzleFlash.GetComponentInChildren<ParticleSystem>();
		
		// Frozen Synapse guns switch each child renderer to light probe lighting.
		if(isFrozenSynapse)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			
			for(int c = 0; c < renderers.Length; c++)
			{
				renderers[c].useLightProbes = true;
			}	
		}
	}

	/// <summary>
	/// Creates the slot array and fits the blank muzzle and sights. In the MetroUI scene the id
	/// gets a MetroUI/ prefix, so the load path becomes Equipment/Attachments/MetroUI/&lt;id&gt;.
	/// </summary>
	void Awake() 
	{
		attachments = new GunAttachment[7];
		
		if(blankMuzzle != string.Empty)
		{
			string resourceMod = (Application.loadedLevelName == "MetroUI") ? "MetroUI/" : string.Empty;

			AttachPart(resourceMod + blankMuzzle);
		}
		
		if(blankSights != string.Empty)
		{
			string resourceMod = (Application.loadedLevelName == "MetroUI") ? "MetroUI/" : string.Empty;

			AttachPart(resourceMod + blankSights);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	/// <summary>
	/// Estimates the chance that a shot from holder hits target. Distance and angle use the leaning
	/// cells, but the sight and cover checks use the target's own cell. holderExposed means the
	/// holder cannot see the target's cell, and targetBlocked means the target has half cover from
	/// the holder's cell.
	/// </summary>
	public float chanceToHit(Character target)
	{
		GridCell targetCell = target.MyGridCell;
		// The cell the target leans into is used only when the holder treats the target as in
		// cover.
		if(target.isLeaning && holder.isTargetInCover)
        {
            targetCell = target.cellLeaningInto;
        }
		
        GridCell holderCell = holder.MyGridCell;
		if(holder.isLeaning)
		{
			holderCell = holder.cellLeaningInto;
		}
		float dist = GridCell.LinearDistanceBetweenCells(holderCell, targetCell);
			
		bool targetBlocked = false;
		bool holderExposed = true;
		bool targetExposed = false;
		bool isCrit = false;
	
		// Player weapons sergeants at level 25 or higher keep a reduced chance against targets
		// they cannot see; everyone else gets 0 in that case.
		if(holder.isPlayer() && holder.isWeaponsSergeant() && holder.myInfo.level >= 25)
		{
			isCrit = true;
		}
		
		if(holder.canSeeTargetCell(target.MyGridCell))
		{
			holderExposed = false;
		}
		
		if(!target.isMoving)
		{
			targetBlocked = target.MyGridCell.hasHalfCoverFromCell(holderCell);
		}
		else
		{
			targetBlocked = target.MyGridCell.hasHalfCoverFromCellMoving(holderCell);
		}
		
		float angleToHolder = holderCell.angleToFaceCell(targetCell);
		// A visible, uncovered target for which LineHelper.isAngleOutOfView returns false at 45
		// degrees earns the back-shot accuracy bonus.
		if(!holderExposed && !targetBlocked && !LineHelper.isAngleOutOfView(angleToHolder, target.directionOfView, 45f))
		{
			targetExposed = true;
		}
		
		// A player sniper standing still at 8 or more cells ignores sight and cover. The final
		// chance is instead scaled by 1.3 if the target's cell was unseen, or by 1.2 if the target
		// had half cover.
		float distDif = 1f;
		
		//Sniper - Headshot 
		if(holder.isPlayerSniper() && !holder.isMoving && dist >= 8)
		{
			if(holderExposed)
				distDif = 1.3f;
			else if(targetBlocked)
				distDif = 1.2f;

			targetBlocked = false;
			holderExposed = false;
		}
		
		// Accuracy starts from the holder and passes through assisting fire. Weapons sergeants
		// above level 9 then add 10 when leaning or when they have half cover toward the target's
		// cell.
		int mod = holder.ModifiedAccuracy();
		
		mod = Statistics.assistingFire(holder, mod);
		
		if(holder.isWeaponsSergeant() && holder.myInfo.level > 9)
		{
			if(holder.isLeaning)
				mod += 10;
			else if(holder.MyGridCell.hasHalfCoverFromCell(target.MyGridCell))
				mod += 10;
		}
		
		if(targetExposed)
		{
			mod += Statistics.backShotAccuracyBonus;
		}
		
		// Example for the crit case: a one-shot-kill chance of .4 and a miss chance of .3 give .25
		// × .4 × .7 = .07. The half-cover case below would return .4 × .7 = .28.
		if(holderExposed)
		{
			if(isCrit)
				return .25f * Statistics.ChanceOneShotKill(dist, mod) * (1-Statistics.ChanceShotMisses(dist, mod));
			else
				return 0;
		}
		else if(targetBlocked)
		{
			return Statistics.ChanceOneShotKill(dist, mod) * (1-Statistics.ChanceShotMisses(dist, mod));
		}
		
		// Snipers within 8 cells get a worse miss chance: it is floored at .1 and then multiplied
		// by 1.5, so a miss of .04 becomes .15 and the chance .85. A miss of 0 or less at 8 or
		// more cells scales the chance by dist / 8 (12 cells gives 1.5). distDif then multiplies
		// it, and nothing clamps the result, so .8 × 1.3 = 1.04 can be returned.
		if(holder.isPlayerSniper())
		{
			float r = Statistics.ChanceShotMisses(dist, mod);
			if(dist < 8)
			{
				if(r < .1f)
					r = .1f;

				r *= 1.5f;
			}
			
			float a = 1 - r;
			
			if(a >= 1f)
				a *= dist / 8;

			a *= distDif;
			
			return a;
		}

		// Everyone else gets the plain chance that the shot does not miss.
		return 1 - Statistics.ChanceShotMisses(dist, mod);
		
	}
	
	/// <summary>
	/// Resolves a real shot when the cooldown allows, using the same lean-cell choice as
	/// chanceToHit. Player shots broadcast ModifiedNoise from the holder's own cell, not the lean
	/// cell. Only the weapons sergeant bonus is added to accuracy here; assisting fire and the
	/// back-shot bonus are not.
	/// </summary>
	public void fireAtTarget(Character target)
	{
		if(this.timeToNextShot <= 0)
		{
            GridCell targetCell = target.MyGridCell;
            if(target.isLeaning && holder.isTargetInCover)
            {
                targetCell = target.cellLeaningInto;
            }
			//conscious shot means it makes noise
			if(this.holder.myAlignment == Character.alignment.player)
				GameManager.m.propogateSound(this.holder.MyGridCell, this.ModifiedNoise);
			
			int mod = holder.ModifiedAccuracy();
			
			if(holder.isWeaponsSergeant() && holder.myInfo.level > 9)
			{
				if(holder.isLeaning)
					mod += 10;
				else if(holder.MyGridCell.hasHalfCoverFromCell(target.MyGridCell))
					mod += 10;
			}
			
            GridCell holderCell = holder.MyGridCell;
			if(holder.isLeaning)
            {
                holderCell = holder.cellLeaningInto;
            }
			float dist = GridCell.LinearDistanceBetweenCells(holderCell, targetCell);
			// Shot receives the modified accuracy and both resolved cells. doShot resolves it, and
			// then the cooldown restarts at ModifiedTimeBetweenShots.
			Shot shot = new Shot(mod, holderCell, targetCell, holder, target);
		
            // Only player shots count toward roundsUsed.
            if(this.holder.myAlignment == Character.alignment.player)
				PostActionPopup.roundsUsed += 1;
			
			shot.doShot();
			this.timeToNextShot = ModifiedTimeBetweenShots; 
		}
	}
	
	/// <summary>
	/// Fires a shot whose damage and crit flag the caller chooses. It skips doShot, calls shotHits
	/// directly and passes a fixed accuracy of 50 to Shot. Noise and round counting match
	/// fireAtTarget, but the cooldown restarts at half the delay, so .6 becomes .3.
	/// </summary>
	public void overrideFireAtTarget(Character target, int damage, bool isCrit)
	{
		if(this.timeToNextShot <= 0)
		{
            GridCell targetCell = target.MyGridCell;
            if(target.isLeaning && holder.isTargetInCover)
            {
                targetCell = target.cellLeaningInto;
            }
			//conscious shot means it makes noise
			if(this.holder.myAlignment == Character.alignment.player)
				GameManager.m.propogateSound(this.holder.MyGridCell, this.ModifiedNoise);

            GridCell holderCell = holder.MyGridCell;
			if(holder.isLeaning)
            {
                holderCell = holder.cellLeaningInto;
            }
			Shot shot = new Shot(50, holderCell, targetCell, holder, target);
		
            if(this.holder.myAlignment == Character.alignment.player)
				PostActionPopup.roundsUsed += 1;
						
			shot.shotHits(damage, isCrit);
			
			this.timeToNextShot = ModifiedTimeBetweenShots * .5f; 
		}
	}
	
	/// <summary>
	/// Plays the shell and flash particles. For non-shotguns it also spawns a pooled tracer at the
	/// flash object's position, aimed along the holder's forward with a random offset of length up
	/// to .1. It creates no Shot and changes neither noise nor cooldown. If the pool returns
	/// nothing, the tracer is skipped.
	/// </summary>
	public void fakeMuzzleFlash()
	{
		if(shellRelease != null)
			shellRelease.Play();
		
		if(muzzleFlashEffect != null)
			muzzleFlashEffect.Play();

//		tracer
        if(myType != gunType.shotgun)
        {
			TracerBullet tracer;
			
			if(isFrozenSynapse)
				tracer = PoolManager.p.SpawnPooledObject("tracerBulletFrozenSynapse") as TracerBullet;
			else
				tracer = PoolManager.p.SpawnPooledObject("tracerBullet") as TracerBullet;
			
		    if(tracer != null) 
		    {
	        	if(isFrozenSynapse)
					tracer.InitializeBullet(muzzleFlash.transform.position, holder.transform.forward + UnityEngine.Random.insideUnitSphere * .1f, 2.5f);
				else
					tracer.InitializeBullet(muzzleFlash.transform.position, holder.transform.forward + UnityEngine.Random.insideUnitSphere * .1f, 2.5f);
	        }
        }
	}
	
	
	
	//Visuals
	public void DetachPart(EquipmentPiece.EquipmentType attachmentType)
	{
		// Muzzle and sights are always handled: the current part is destroyed and the named blank
		// part, if any, is loaded in its place. The other slots act only when occupied, and types
		// with no branch here do nothing.
		if(attachmentType == EquipmentType.Muzzle)
		{
			if(muzzleAttachment != null)
				Destroy(muzzleAttachment.gameObject);
				
			if(blankMuzzle != string.Empty)
			{	
				AttachPart(blankMuzzle);
			}
			else
			{
				muzzleAttachment = null;
			}
			
			attachments[0] = null;
		}
		else if(attachmentType == EquipmentType.Trigger && triggerAttachment != null)
		{
			Destroy(triggerAttachment.gameObject);
			triggerAttachment = null;
		
			attachments[1] = null;
		}
		else if (attachmentType == EquipmentType.Grip && gripAttachment != null)
		{
			Destroy(gripAttachment.gameObject);
			gripAttachment = null;

			attachments[2] = null;
		}
		else if(attachmentType == EquipmentType.SightsOptics)
		{
			if(sightsAttachment != null)
				Destroy(sightsAttachment.gameObject);

			if(blankSights != string.Empty)
			{	
				AttachPart(blankSights);
			}
			else
			{
				sightsAttachment = null;
			}
			
			attachments[3] = null;
		}
		else if (attachmentType == EquipmentType.UpperRail && upperRailAttachment != null)
		{
			Destroy(upperRailAttachment.gameObject);
			upperRailAttachment = null;

			attachments[4] = null;
		}
		else if (attachmentType == EquipmentType.SideRail && sideRailAttachment != null)
		{
			Destroy(sideRailAttachment.gameObject);
			sideRailAttachment = null;

			attachments[5] = null;
		}
		else if (attachmentType == EquipmentType.GasSystem && gasSystemAttachment != null)
		{
			Destroy(gasSystemAttachment.gameObject);
			gasSystemAttachment = null;

			attachments[6] = null;
		}
	}
	
	/// <summary>
	/// Mounts an already-instantiated part by its equipmentType, destroying whatever held that slot
	/// first. Parts with a mount are reset to zero rotation, their localOffset and unit scale under
	/// the slot's parent. Trigger and gas system parts are parented to the gun and keep their world
	/// pose. Types without a branch are neither parented nor slotted but can still be tinted.
	/// </summary>
	public void AttachPart(GunAttachment attachment, int color)
	{
		if(attachment.equipmentType == EquipmentType.Muzzle)
		{
			if(muzzleAttachment)
				Destroy(muzzleAttachment.gameObject);
			
			muzzleAttachment = attachment;
			
			attachment.transform.parent = muzzleParent;
			attachment.transform.localEulerAngles = Vector3.zero;
			attachment.transform.localPosition = attachment.localOffset;
			attachment.transform.localScale = Vector3.one;
			
			attachments[0] = attachment;
		}
		else if(attachment.equipmentType == EquipmentType.Trigger)
		{
			if(triggerAttachment)
				Destroy(triggerAttachment.gameObject);
			
			triggerAttachment = attachment;
			
			attachment.transform.parent = transform;
			
			attachments[1] = attachment;
		}
		else if(attachment.equipmentType == EquipmentType.Grip)
		{
			if(gripAttachment)
				Destroy(gripAttachment.gameObject);
			
			gripAttachment = attachment;
			
			attachment.transform.parent = gripParent;
			attachment.transform.localEulerAngles = Vector3.zero;
			attachment.transform.localPosition = attachment.localOffset;
			attachment.transform.localScale = Vector3.one;
			
			attachments[2] = attachment;
		}
		else if(attachment.equipmentType == EquipmentType.SightsOptics)
		{
			if(sightsAttachment)
				Destroy(sightsAttachment.gameObject);
			
			sightsAttachment = attachment;
			
			attachment.transform.parent = sightsParent;
			attachment.transform.localEulerAngles = Vector3.zero;
			attachment.transform.localPosition = attachment.localOffset;
			attachment.transform.localScale = Vector3.one;
			
			attachments[3] = attachment;
		}
		else if(attachment.equipmentType == EquipmentType.UpperRail)
		{
			if(upperRailAttachment)
				Destroy(upperRailAttachment.gameObject);
			
			upperRailAttachment = attachment;
			
			attachment.transform.parent = upperRailParent;
			attachment.transform.localEulerAngles = Vector3.zero;
			attachment.transform.localPosition = attachment.localOffset;
			attachment.transform.localScale = Vector3.one;
			
			attachments[4] = attachment;
		}
		else if(attachment.equipmentType == EquipmentType.SideRail)
		{
			if(sideRailAttachment)
				Destroy(sideRailAttachment.gameObject);
			
			sideRailAttachment = attachment;
			
			attachment.transform.parent = sideRailParent;
			attachment.transform.localEulerAngles = Vector3.zero;
			attachment.transform.localPosition = attachment.localOffset;
			attachment.transform.localScale = Vector3.one;
			
			attachments[5] = attachment;
		}
		else if(attachment.equipmentType == EquipmentType.GasSystem)
		{
			if(gasSystemAttachment)
				Destroy(gasSystemAttachment.gameObject);
			
			gasSystemAttachment = attachment;
			
			attachment.transform.parent = transform;
			
			attachments[6] = attachment;
		}
		
		// A color of 0 or less leaves the material alone. Otherwise the renderer's own material
		// instance is tinted, provided its shader has _Color.
		if(attachment.renderer != null && color > 0 && attachment.renderer.material.HasProperty("_Color"))
			attachment.renderer.material.SetColor("_Color", MetroColorpicker.IntToColor(color));
	}

	/// <summary>
	/// Recolors one mounted part, or the gun's own transform for Gun, through MetroColorizer.
	/// Trigger, gas system, other types and empty slots have no target, and colors of 0 or less are
	/// ignored.
	/// </summary>
	public void SetColor(EquipmentPiece.EquipmentType aType, int aColor)
	{
		
		Transform target = null;
		if(aType == EquipmentPiece.EquipmentType.Muzzle && muzzleAttachment != null)
		{
			target = muzzleAttachment.transform;
		}
		else if (aType == EquipmentPiece.EquipmentType.Grip && gripAttachment != null)
		{
			target = gripAttachment.transform;
		}
		else if(aType == EquipmentPiece.EquipmentType.SightsOptics && sightsAttachment != null)
		{
			target = sightsAttachment.transform;
		}
		else if (aType == EquipmentPiece.EquipmentType.UpperRail && upperRailAttachment != null)
		{
			target = upperRailAttachment.transform;
		}
		else if (aType == EquipmentPiece.EquipmentType.SideRail && sideRailAttachment != null)
		{
			target = sideRailAttachment.transform;
		}
		else if (aType == EquipmentPiece.EquipmentType.Gun)
		{
			target = this.gameObject.transform;
		}
		
		if(target != null && aColor > 0)
		{
			MetroColorizer.SetColorImmidiateChildren(target, MetroColorpicker.IntToColor(aColor));
		}
	}
	
	/// <summary>
	/// Loads a GunAttachment from the Resources path Equipment/Attachments/&lt;itemId&gt;,
	/// instantiates it at the origin named itemId, and mounts it. The default color of -1 means no
	/// tint. A missing resource only logs an error, so the current part stays in place.
	/// </summary>
	public void AttachPart(string itemId, int color = -1)
	{
		Object attachment = Resources.Load("Equipment/Attachments/" + itemId, typeof(GunAttachment));
		
		if(attachment)
		{
			GunAttachment newAttachment = Instantiate(attachment, Vector3.zero, Quaternion.identity) as GunAttachment;
			newAttachment.name = itemId;
			
			AttachPart(newAttachment, color);
		}
		else
		{
			Debug.LogError("Help! I couldn't find the thing: " + itemId);
		}
	}
	
	/// <summary>
	/// Requests the preset's ten ids in this order. Any id that does not resolve logs an error and
	/// is skipped, and a later part for the same slot replaces an earlier one.
	/// </summary>
	public void EquipPresetLoadout(Loadout preset)
	{
		AttachPart(preset.stockId);
		AttachPart(preset.triggerId);
		AttachPart(preset.opticsId);
		AttachPart(preset.magazineId);
		AttachPart(preset.barrelId);
		AttachPart(preset.muzzleId);
		AttachPart(preset.railSystemId);
		AttachPart(preset.sideRailId);
		AttachPart(preset.upperRailId);
		AttachPart(preset.gripId);
	}
	
	/// <summary>
	/// Returns the named field for the type, the gun itself for Gun, or null for empty slots and
	/// for types without a branch.
	/// </summary>
	public EquipmentPiece GetSpecificPiece(EquipmentPiece.EquipmentType equipmentType)
	{
		EquipmentPiece piece = null;
		
		if(equipmentType == EquipmentPiece.EquipmentType.Muzzle)
		{
			piece = muzzleAttachment;
		}
		else if(equipmentType == EquipmentPiece.EquipmentType.Grip)
		{
			piece = gripAttachment;
		}
		else if (equipmentType == EquipmentPiece.EquipmentType.Gun)
		{
			piece = this;
		}
		else if (equipmentType == EquipmentPiece.EquipmentType.SideRail)
		{
			piece = sideRailAttachment;
		}
		else if (equipmentType == EquipmentPiece.EquipmentType.SightsOptics)
		{
			piece = sightsAttachment;
		}
		else if (equipmentType == EquipmentPiece.EquipmentType.Trigger)
		{
			piece = triggerAttachment;
		}
		else if (equipmentType == EquipmentPiece.EquipmentType.UpperRail)
		{
			piece = upperRailAttachment;
		}
		else if (equipmentType == EquipmentPiece.EquipmentType.GasSystem)
		{
			piece = gasSystemAttachment;
		}
		
		return piece;
	}
	
	/// <summary>
	/// Limited to play mode because both getters index attachments, which Awake creates.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		if(Application.isPlaying)
		{
			Gizmos.color = new Color(0, 1, 0, .5f);
			
			if(MuzzlePosition)
				Gizmos.DrawSphere(MuzzlePosition.position, .05f);
			
			if(LeftHandGrip)
				Gizmos.DrawSphere(LeftHandGrip.position, .05f);	
		}
	}
	
	/// <summary>
	/// Adds each mounted part's accuracyModifier to the base; a null array leaves just the base.
	/// </summary>
	public int ModifiedAccuracy
	{
		get
		{
			int mod = accuracy;
			
			if(attachments != null)
			{
				for(int c = 0; c < attachments.Length; c++)
				{
					if(attachments[c] != null)
						mod += attachments[c].accuracyModifier;
				}
			}
			
			return mod;
		}
	}
	
	/// <summary>
	/// Sums the noise factors, then scales by baseNoise and rounds. For example, a base of 1 with
	/// -.2 from parts gives .8 × 12 = 9.6, returned as 10.
	/// </summary>
	public float ModifiedNoise
	{
		get
		{
			float mod = noise;
			
			if(attachments != null)
			{
				for(int c = 0; c < attachments.Length; c++)
				{
					if(attachments[c] != null)
						mod += attachments[c].noiseModifier;
				}
			}
			
			return Mathf.RoundToInt(mod * baseNoise);
		}
	}
	/// <summary>
	/// Same sum without scaling or rounding; GetStatDesc and GetStatValue read it.
	/// </summary>
	public float ModifiedNoiseUnmultiplied
	{
		get
		{
			float mod = noise;
			
			if(attachments != null)
			{
				for(int c = 0; c < attachments.Length; c++)
				{
					if(attachments[c] != null)
						mod += attachments[c].noiseModifier;
				}
			}
			
			return mod;
		}
	}
	
	/// <summary>
	/// A total of zero or less becomes 1, so power never reaches zero.
	/// </summary>
	public float ModifiedPower
	{
		get
		{
			float mod = power;
			
			if(attachments != null)
			{
				for(int c = 0; c < attachments.Length; c++)
				{
					if(attachments[c] != null)
						mod += attachments[c].powerModifier;
				}
			}
			
			if(mod <= 0)
				return 1f;
			
			return mod;
		}
	}
	
	/// <summary>
	/// Adds each part's speedImpact to the gun's own.
	/// </summary>
	public float ModifiedWeight
	{
		get
		{
			float mod = speedImpact;
			
			if(attachments != null)
			{
				for(int c = 0; c < attachments.Length; c++)
				{
					if(attachments[c] != null)
						mod += attachments[c].speedImpact;
				}
			}
			
			return mod;
		}
	}
	
	/// <summary>
	/// Floored at .01 so the cooldown set after a shot stays positive whatever the modifiers are.
	/// </summary>
	public float ModifiedTimeBetweenShots
	{
		get
		{
			float mod = timeBetweenShots;
			
			if(attachments != null)
			{
				for(int c = 0; c < attachments.Length; c++)
				{
					if(attachments[c] != null)
						mod += attachments[c].timeBetweenShotsModifier;
				}
			}

			if(mod < .01f)
				mod = .01f;
			
			return mod;
		}
	}
	
	/// <summary>
	/// Builds text for stat rows 0 accuracy, 1 noise, 2 power, 3 time between shots and 4 range;
	/// float stats are rounded to two decimals. Positive values get a plus sign and everything else
	/// gets a minus and the absolute value, so 0 reads -0. Any other index gives an empty string.
	/// </summary>
	public string GetStatDesc(int aIndex)
	{
		if(aIndex == 0)
		{
			int stat = ModifiedAccuracy;
			if(stat > 0)
			{
				return "+" + stat;
			}
			else
			{
				return "-" + Mathf.Abs(stat);
			}
		}
		if(aIndex == 1)
		{
			// Noise is shown scaled by baseNoise without whole-number rounding, so .85 becomes
			// 10.2.
			float stat = ModifiedNoiseUnmultiplied;
			stat *= baseNoise;
			stat = Mathf.RoundToInt(stat * 100);
			stat /= 100;
			if(stat > 0)
			{
				return "+" + stat;
			}
			else
			{
				return "-" + Mathf.Abs(stat);
			}
		}
		if(aIndex == 2)
		{
			float stat = ModifiedPower;
			stat = Mathf.RoundToInt(stat * 100);
			stat /= 100;
			if(stat > 0)
			{
				return "+" + stat;
			}
			else
			{
				return "-" + Mathf.Abs(stat);
			}
		}
		if(aIndex == 3)
		{
			float stat = ModifiedTimeBetweenShots;
			stat = Mathf.RoundToInt(stat * 100);
			stat /= 100;
			if(stat > 0)
			{
				return "+" + stat;
			}
			else
			{
				return "-" + Mathf.Abs(stat);
			}
		}
		if(aIndex == 4)
		{
			if(range > 0)
			{
				return "+" + range;
			}
			else
			{
				return "-" + Mathf.Abs(range);
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Maps stats to 0-1 bar fills over fixed ranges: accuracy -13 to 10, noise -.8 to .8, power
	/// -10 to 15 and range 0 to 60. For example, accuracy 5 gives 18 / 23 ≈ .78. Any other index
	/// gives 0.
	/// </summary>
	public float GetStatValue(int aIndex)
	{
		if(aIndex == 0)
		{
			return Mathf.Clamp01((ModifiedAccuracy + 13) / 23f);
		}
		if(aIndex == 1)
		{
			return Mathf.Clamp01((ModifiedNoiseUnmultiplied + .8f) / 1.6f);
		}
		if(aIndex == 2)
		{
			return Mathf.Clamp01((ModifiedPower + 10) / 25f);
		}
		if(aIndex == 3)
		{
			// Inverted so shorter delays fill more of the bar: .15 gives 1 - .3 / .3 = 0. Because
			// the delay is at least .01, the fill never exceeds 1 - .16 / .3 ≈ .47.
			return 1 - Mathf.Clamp01((ModifiedTimeBetweenShots + .15f) / .3f);
		}
		if(aIndex == 4)
		{
			return Mathf.Clamp01((range) / 60f);
		}
		return 0;
	}
}
