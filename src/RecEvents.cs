/*
 * Defines the recorded events that playback runs to recreate a turn: shots, damage, heals,
 * reveals, camera switches, voice lines and grenade throws. Every constructor stamps startFrame
 * with GameManager.m.currentRecordingFrame, so an event has to be built while recording sits on
 * the frame it belongs to. Each event keeps only the references and values its replay needs. Plain
 * events do all their work in one execute call, while RecEventThrowGrenade runs over many frames
 * through start and repeated tick calls until it sets hasEnded. Spawned effects are mostly passed
 * to gameRecording.addObjectToDestroyOnReplay so a replay can clear them, and playback ticks
 * become seconds by dividing currentPlaybackTime by GameRecording.ticksPerSecond.
 */
using UnityEngine;

/// <summary>
/// Replays a shot that hits nobody: a muzzle flash, a pooled tracer, the gun sound and, where the
/// ray meets scenery, an impact effect and sometimes a ricochet sound.
/// </summary>
public class RecEventFakeTracer : RecEvent {
    Character shooter;

    public RecEventFakeTracer (Character _shooter) {
        // startFrame is read here, at construction, so the event replays on the recording frame
        // where it was created, not the one where execute later runs.
        startFrame = GameManager.m.currentRecordingFrame;
        shooter = _shooter;
    }

    public override void execute() {
        shooter.myGun.fakeMuzzleFlash();

        // One random offset per shot is reused for both the tracer direction and the raycast
        // below, so the visible tracer and the impact effect follow the same path. Scaled by 0.2,
        // it shifts the gun's forward direction by at most 0.2 units per unit.
        Vector3 randomness = Random.insideUnitSphere;

        // The pooled object is cast with as, so tb is null if the pool returns something that
        // isn't a TracerBullet.
        TracerBullet tb;
        if ( shooter.myGun.isFrozenSynapse ) {
            tb = PoolManager.p.SpawnPooledObject("tracerBulletFrozenSynapse") as TracerBullet;
        } else {
            tb = PoolManager.p.SpawnPooledObject("tracerBullet") as TracerBullet;
        }
        
        if ( shooter.myGun.isFrozenSynapse ) {
            tb.InitializeBullet( shooter.myGun.muzzleFlash.transform.position, ( shooter.transform.forward + randomness * 0.2f ), 2f, false);
        } else {
            tb.InitializeBullet( shooter.myGun.muzzleFlash.transform.position, ( shooter.transform.forward + randomness * 0.2f ), 2f, false);
        }
        
        // play the gun noise
        AudioController.Play( shooter.myGun.GunSound, shooter.myGun.muzzleFlash.transform.position );
        
        RaycastHit hit = new RaycastHit();
        // The ray only checks environmentAndObstructions, so characters in the path never stop it,
        // and with Mathf.Infinity as the range, any such surface along the line counts.
        if ( Physics.Raycast( shooter.myGun.muzzleFlash.transform.position, ( shooter.transform.forward + randomness * 0.2f ), out hit, Mathf.Infinity, LayerMasks.environmentAndObstructions ) ) {
            if ( hit.transform != null ) {
                // The ricochet sound is gated by the Chance(1, 12) roll, so most shots hit
                // silently while the impact particles below always play.
                if ( GarnotixExtensions.Chance(  1, 12 ) ) {
                    if ( shooter.myGun.isFrozenSynapse ) {
                        AudioController.Play("FrozenRicochet", hit.point, 0.7f, 0.15f );    
                    } else {
                        AudioController.Play("BulletRicochet", hit.point, 0.7f, 0.15f );
                    }
                }
                
                // spawn some impact particles
                EnvironmentObject envObject = (EnvironmentObject)hit.transform.gameObject.GetComponent(typeof(EnvironmentObject));
                // Surfaces with an EnvironmentObject component choose their own impact effect
                // through myImpactEffect; anything else gets the "default" effect.
                if ( envObject != null ) {
                    string envEffect = envObject.myImpactEffect();
                    GameObject fab = GameManager.m.particlePlayer.playParticleEffect( envEffect, hit.point  );
                    GameManager.m.gameRecording.addObjectToDestroyOnReplay( fab );
                } else {
                    GameObject fab = GameManager.m.particlePlayer.playParticleEffect( "default", hit.point  );
                    GameManager.m.gameRecording.addObjectToDestroyOnReplay( fab );
                }
            }
        }
    }
}

/// <summary>
/// Replays grenade damage on one victim: the damage visual plus a floating number that shows the
/// crit style when isCrit is set.
/// </summary>
public class RecEventGrenadeDamage : RecEvent
{
    public Character victim;
    public int damage;
    public bool isCrit;

    public RecEventGrenadeDamage (Character _victim, int _damage, bool _isCrit) {
        startFrame = GameManager.m.currentRecordingFrame;
        victim = _victim;
        damage = _damage;
        isCrit = _isCrit;
    }

    public override void execute() {
            // takeDamageVisual gets damageType.grenade here, unlike the gunshot events, which pass
            // damageType.bullet.
            victim.takeDamageVisual( damage, Character.damageType.grenade );
            if ( isCrit) {
                // The ticker lands in a box above the victim: x and z shift by up to half a unit,
                // y by 2 to 2.5. A victim at (4, 0, 7) gets a ticker between (3.5, 2, 6.5) and
                // (4.5, 2.5, 7.5).
                OverlayManager.m.SpawnCritHitTicker( victim.transform.position + new Vector3( Random.Range( -0.5f, 0.5f ), Random.Range( 2f, 2.5f ), Random.Range( -0.5f, 0.5f ) ),  damage  );
            } else {
                OverlayManager.m.SpawnHitTicker( victim.transform.position + new Vector3( Random.Range( -0.5f, 0.5f ), Random.Range( 2f, 2.5f ), Random.Range( -0.5f, 0.5f ) ),  damage  );    
            }
    }
}


/// <summary>
/// Replays one gunshot from shooter at victim, covering both a hit (damage above zero) and a miss.
/// missType picks the ticker style on a hit ("crit", "graze" or anything else for normal).
/// </summary>
public class RecEventGunshot : RecEvent {

    Character shooter;
    Character victim;
    int damage;
    /// <summary>
    /// Compared against "crit" and "graze" only when damage is above zero; the default empty string
    /// gives a normal hit ticker.
    /// </summary>
    string missType;

    // Just crunched up all the hit/miss logic into one event, makes this a bit trickier than I normally would do
    // to code a recevent.
    // ALSO : miss is a string because I may not know which environment type we missed on yet, at the moment.

    public RecEventGunshot (Character _shooter, Character _victim, int _damage, string _missType = "") {
        startFrame = GameManager.m.currentRecordingFrame;
        shooter = _shooter;
        victim = _victim;
        damage = _damage;
        missType = _missType;
    }

    // should only be set to false for screenshot generation.
    public static bool showTickers = true;

    public override void execute() {
        // Player shooters with non-shotgun guns get up to two extra flashes, 0.12 and 0.24 seconds
        // after this one, through Invoke.
        if ( shooter.myAlignment == Character.alignment.player ) {
            // f is the playback time in seconds. The thresholds decide how many extra flashes fit:
            // at 4.8 seconds only the 0.12 flash is scheduled, at 4.7 both are, and at 4.9 neither
            // is.
            float f = GameManager.m.gameRecording.currentPlaybackTime / GameRecording.ticksPerSecond;

            if ( shooter.myGun.myType != Gun.gunType.shotgun ) {
                if ( f < 4.87f ) {
                    // Invoke finds the method by its name string, so renaming fakeMuzzleFlash on
                    // the gun quietly stops these extra flashes.
                    shooter.myGun.Invoke("fakeMuzzleFlash", 0.12f);
                }

                if ( f < 4.75f ) {
                    shooter.myGun.Invoke("fakeMuzzleFlash", 0.24f);
                }
            }
        }

        // play the gun noise
        AudioController.Play( shooter.myGun.GunSound, shooter.myGun.muzzleFlash.transform.position  );

        // the recorder does this at the record point, so I will need to do this at the playback part,
        // since we are storing this when it happened
        if ( shooter.myGun.myType == Gun.gunType.shotgun ) {
            // myShotAnim is read at playback time, and it chooses between the fire animation flag
            // and the pump animation flag on the shooter.
            if ( shooter.myGun.myShotAnim == Gun.shotAnim.fire ) {
                shooter.playShotgun = true;
            } else {
                shooter.playShotgunPump = true;
            }
        }

        // This immediate flash runs for every shooter and gun type, on top of any delayed ones
        // scheduled above.
        shooter.myGun.fakeMuzzleFlash();

        // Logic for if a damamge needs to be done...
        if ( damage > 0 ) {
            // The three ticker branches differ only in which OverlayManager spawn call they use;
            // all use the same random box above the victim as the grenade event.
            if ( missType == "crit" ) {
                // draw a crit particle due to damage
                if ( showTickers) {
                    OverlayManager.m.SpawnCritHitTicker( victim.transform.position + new Vector3( Random.Range( -0.5f, 0.5f ), Random.Range( 2f, 2.5f ), Random.Range( -0.5f, 0.5f ) ),  damage  );
                }

            } else if ( missType == "graze" ) {
                if ( showTickers) {
                    // draw a graze particle due to damage
                    OverlayManager.m.SpawnGrazeHitTicker( victim.transform.position + new Vector3( Random.Range( -0.5f, 0.5f ), Random.Range( 2f, 2.5f ), Random.Range( -0.5f, 0.5f ) ),  damage  );
                }
            } else {
                 if ( showTickers) {
                    // no miss, so draw a normal particle due to damage
                    OverlayManager.m.SpawnHitTicker( victim.transform.position + new Vector3( Random.Range( -0.5f, 0.5f ), Random.Range( 2f, 2.5f ), Random.Range( -0.5f, 0.5f ) ),  damage  );
                }
            }

            // actually apply the damage vvisually
            victim.takeDamageVisual( damage, Character.damageType.bullet );

            // do the blood spawning mess...
            Vector3 particleSpawn = victim.ParticleSpawnPoint(false, shooter.myGun.muzzleFlash.transform.position);

            // spawn the blood
            GameObject fab;

            // The blood point goes through ParticleSpawnPoint twice: first from the muzzle
            // position, then again from that first result.
            if ( victim.isFrozenSynapse ) {
                // use frozen synapse logic
                fab = GameManager.m.particlePlayer.playParticleEffect("frozenSynapseBloodSquirt", victim.ParticleSpawnPoint(false, particleSpawn));
            } else {
                fab = GameManager.m.particlePlayer.playParticleEffect("person", victim.ParticleSpawnPoint(false, particleSpawn));
            }

            
            // Registered so the blood effect is cleared when the recording is replayed.
            GameManager.m.gameRecording.addObjectToDestroyOnReplay( fab );

            // spawn the circle of blood on the ground if it froze
            if ( victim.isFrozenSynapse && victim.frozenSynapseCircle != null ) {
                fab = GameManager.m.particlePlayer.playParticleEffect("frozenSynapseBloodPuddleSmall", victim.frozenSynapseCircle.transform.position);
                // PauseParticlesAfterTime is added to the spawned puddle with a one second timer;
                // the puddle is registered for clearing on replay like the other effects.
                PauseParticlesAfterTime pauser = fab.AddComponent<PauseParticlesAfterTime>();
                pauser.timer = 1f;
                GameManager.m.gameRecording.addObjectToDestroyOnReplay( fab );
            }

            // play the sound for bullet impact
            if ( victim.isFrozenSynapse) {
                AudioController.Play("FrozenBulletHuman", victim.transform, 0.6f, 0.2f);
            } else {
                AudioController.Play("BulletImpact", victim.transform, 0.6f, 0.2f);
            }

            // Shotguns get no tracer on a hit; other guns send one from the muzzle toward the
            // blood point, normalized to a unit direction.
            if ( shooter.myGun.myType != Gun.gunType.shotgun ) {
               // shoot the bullet
                TracerBullet tb;

                if (shooter.myGun.isFrozenSynapse ) {
                    tb = PoolManager.p.SpawnPooledObject("tracerBulletFrozenSynapse") as TracerBullet;
                } else {
                    tb = PoolManager.p.SpawnPooledObject("tracerBullet") as TracerBullet;
                }
                
                // The null check covers a pool that returns nothing or an object that isn't a
                // TracerBullet.
                if ( tb ) {
                    if ( shooter.myGun.isFrozenSynapse ) {
                        tb.InitializeBullet( shooter.myGun.muzzleFlash.transform.position, ( particleSpawn - shooter.myGun.muzzleFlash.transform.position).normalized, 2.5f );
                    } else {
                        tb.InitializeBullet( shooter.myGun.muzzleFlash.transform.position, ( particleSpawn - shooter.myGun.muzzleFlash.transform.position).normalized, 2.5f );
                    }
                }
            }
        } else {
            // we would want to render a miss if there was a miss involved with this shot

            if (shooter.myGun.myType == Gun.gunType.shotgun ) {
                // A shotgun miss ends here, after the sound, shotgun animation flag and muzzle
                // flash, so it draws no tracer, ricochet or impact effect.
                return;
            }

            // no blood, no damage otherwise, just a miss paroticle...
            Vector3 particleSpawn = victim.ParticleSpawnPoint(false, shooter.myGun.muzzleFlash.transform.position) ;
            // The miss ray starts aimed at the victim's particle point, then each axis is scaled
            // by a factor between 0.95 and 1.05. A direction of (10, 0, 2) can become anywhere
            // from (9.5, 0, 1.9) to (10.5, 0, 2.1), which steers the ray off the victim.
            Vector3 particleAngle = particleSpawn - shooter.myGun.muzzleFlash.transform.position;
            // add some randomness to the bullet angle cause this isn't sniper simulator 2015...
            particleAngle.x *= Random.Range( 0.95f, 1.05f );
            particleAngle.y *= Random.Range( 0.95f, 1.05f);
            particleAngle.z *= Random.Range( 0.95f, 1.05f);

            RaycastHit hit = new RaycastHit();
            // Like the fake tracer, the ray only checks environmentAndObstructions, so the victim
            // is never what it hits; the impact effect appears on the scenery behind or around
            // them.
            if ( Physics.Raycast( shooter.myGun.muzzleFlash.transform.position, particleAngle, out hit, Mathf.Infinity, LayerMasks.environmentAndObstructions)) {
                if ( hit.transform != null ) {
                    // Misses use Chance(1, 4) for ricochet sounds, a larger first argument share
                    // than the Chance(1, 12) in the fake tracer event; this gun type also plays a
                    // whizz sound with zero variance before the ricochet.
                    if ( GarnotixExtensions.Chance(  1, 4 ) ) {
                        if ( shooter.myGun.isFrozenSynapse ) {
                            AudioController.Play("FrozenWhizz", hit.point, 0.7f, 0f ); 
                            AudioController.Play("FrozenRicochet", hit.point, 0.7f, 0.15f );   
                        } else {
                            AudioController.Play("BulletRicochet", hit.point, 0.7f, 0.15f );
                        }
                    }
                    
                    // spawn some impact particles
                    EnvironmentObject envObject = (EnvironmentObject)hit.transform.gameObject.GetComponent(typeof(EnvironmentObject));
                    if ( envObject != null ) {
                        string envEffect = envObject.myImpactEffect();
                        GameObject fab = GameManager.m.particlePlayer.playParticleEffect( envEffect, hit.point  );
                        GameManager.m.gameRecording.addObjectToDestroyOnReplay( fab );
                    } else {
                        GameObject fab = GameManager.m.particlePlayer.playParticleEffect( "default", hit.point  );
                        GameManager.m.gameRecording.addObjectToDestroyOnReplay( fab );
                    }
                }
            }
        }
    }



}

/// <summary>
/// Replays a character being removed: the character is hidden, the tactical overlay is updated and
/// the health display is zeroed.
/// </summary>
public class RecEventHideCharacter : RecEvent {
    Character guyToHide;

	public RecEventHideCharacter (Character hider) {
		startFrame = GameManager.m.currentRecordingFrame;
        guyToHide = hider;
	}

    public override void execute() {
        guyToHide.hideMe();
        
        // The as cast gives null for a character that isn't a PlayerCharacter, so only the player
        // whose portrait was last pressed can match. lastPortraitPressedInAction has to be a valid
        // index into playerCharacters.
        if ( NGUI_TacOverlay.tacOverlay.behindShoulderMode && GameManager.m.playerCharacters[ NGUI_TacOverlay.tacOverlay.lastPortraitPressedInAction ] == guyToHide as PlayerCharacter ) {
            Debug.Log("dingus");
            // The button string is built as "ThirdPersonCamButton," plus the portrait index, the
            // same form ButtonPressed gets for that portrait's camera button, so the
            // behind-shoulder view leaves the hidden character.
            NGUI_TacOverlay.tacOverlay.ButtonPressed("ThirdPersonCamButton," + NGUI_TacOverlay.tacOverlay.lastPortraitPressedInAction );
        }
        // updating screen
        NGUI_TacOverlay.tacOverlay.UpdateSoldierHealthOverlays();

        // zero out the health and armor just for due dilligence
        if ( guyToHide.myHealthBlocks != null ) {
            // Armor is set to zero before health; the check skips characters without health
            // blocks.
            guyToHide.myHealthBlocks.setArmor( 0 );
            guyToHide.myHealthBlocks.setHealth( 0 );
        }

    }
}


/// <summary>
/// Replays an object disappearing by deactivating it; this event never activates it again.
/// </summary>
public class RecEventHideObject : RecEvent {
    public GameObject objectToHide;

    public RecEventHideObject (GameObject _objectToHide) {
        startFrame = GameManager.m.currentRecordingFrame;
        objectToHide = _objectToHide;
    }

    public override void execute() {
        objectToHide.SetActive( false );
    }
}


/// <summary>
/// Replays a death through the action camera, swapping the main camera for broCamera and setting up
/// actionCam from the stored DeathAction.
/// </summary>
public class RecEventKillcam : RecEvent {
    public Character.DeathAction deathAction;

    public RecEventKillcam (Character.DeathAction deth ) {
        startFrame = GameManager.m.currentRecordingFrame;
        deathAction =  deth;
        // The DeathAction passed in is flagged as delayed here at record time, not at playback, so
        // other code holding the same DeathAction sees the change right away.
        deathAction.delayed = true;
    }

    public override void execute() {
        // The over-shoulder objects are shown and the camera is switched before actionCam.Init
        // gets the death action.
        GameManager.m.showOverShoulderObjects();
        GameManager.m.gameCamera.camera.enabled = false;
        GameManager.m.gameCamera.broCamera.enabled = true;
        GameManager.m.gameCamera.actionCam.Init( deathAction );

        // make sure that we center the camera over the new spot where the action camera is positioned, IE where the boom is
        if ( deathAction.damType == Character.damageType.defusal ) {
            // Defusal deaths center on the bomb's first grid cell, so the bomb needs at least one
            // entry in myGridCells; every other damage type centers on the victim's grid cell.
            GameManager.m.gameCamera.CenterOverGuy( deathAction.bomb.myGridCells[ 0 ]  );
        } else {
            GameManager.m.gameCamera.CenterOverGuy( deathAction.victim.MyGridCell );
        }
    }
}

/// <summary>
/// Replays a lookout spotting either an enemy or a bomb by playing the "uavMan" effect at its
/// position.
/// </summary>
public class RecEventLookoutPing : RecEvent {
    Character seenEnemy;
    Bomb seenBomb;
    
    /// <summary>
    /// Each constructor fills only one of the two targets; the other stays null.
    /// </summary>
    public RecEventLookoutPing (Character lookoutedGuy) {
        startFrame = GameManager.m.currentRecordingFrame;
        seenEnemy = lookoutedGuy;
    }

    public RecEventLookoutPing (Bomb bomb) {
        startFrame = GameManager.m.currentRecordingFrame;
        seenBomb = bomb;
    }

    public override void execute() {
        // play the particle effect
        Vector3 particleSpawn = new Vector3();

        // A bomb wins when it is set, so the enemy is read only in the character case.
        if ( seenBomb != null ) {
            particleSpawn = seenBomb.transform.position;
        } else {
            particleSpawn = seenEnemy.transform.position ;
        }

        GameObject lookout = GameManager.m.particlePlayer.playParticleEffect("uavMan", particleSpawn );

        GameManager.m.gameRecording.addObjectToDestroyOnReplay( lookout );
    }
}

/// <summary>
/// Replays a medpack heal: a heal ticker, the visual health increase, a heal effect, the use sound
/// and an overlay refresh.
/// </summary>
public class RecEventMedpackUsed : RecEvent {

    public Character healee;
    public int healAmount;
    
    public RecEventMedpackUsed (Character c, int amount) {
        startFrame = GameManager.m.currentRecordingFrame;
        healee = c;
        healAmount = amount;
    }

    public override void execute() {
        // The heal ticker uses a fixed height of 2.25 above the character, unlike the random box
        // that damage tickers use.
        OverlayManager.m.SpawnHealTicker( healee.transform.position + new Vector3( 0f, 2.25f, 0f ), healAmount );
        healee.visualHealth += healAmount ;
        // Visual health is kept between 0 and maxHealth: at 80 of 100, a 30 point heal gives 110,
        // which is clamped to 100.
        healee.visualHealth = Mathf.Clamp( healee.visualHealth, 0, healee.maxHealth );

        // sound
        GameObject healed = GameManager.m.particlePlayer.playParticleEffect("guyHealed", healee.transform.position );
        AudioController.Play("MedkitUse", healee.transform.position );
            
        // updating screen
        NGUI_TacOverlay.tacOverlay.UpdateSoldierHealthOverlays();
    }
}

/// <summary>
/// Hides the status icon for guyIndex on the tactical overlay, undoing RecEventMoraleBoostStart.
/// </summary>
public class RecEventMoraleBoostEnd : RecEvent {

    /// <summary>
    /// Index into NGUI_TacOverlay.tacOverlay.statusIcons; it has to be within that array's range
    /// when the event runs.
    /// </summary>
    public int guyIndex;
    
    public RecEventMoraleBoostEnd (int index) {
        startFrame = GameManager.m.currentRecordingFrame;
        guyIndex = index;
    }

    public override void execute() {
        NGUI_TacOverlay.tacOverlay.statusIcons[ guyIndex ].gameObject.SetActive( false );
    }
}

/// <summary>
/// Shows the status icon at guyIndex; RecEventMoraleBoostEnd hides the same icon again.
/// </summary>
public class RecEventMoraleBoostStart : RecEvent {

    public int guyIndex;
    
    public RecEventMoraleBoostStart (int index) {
        startFrame = GameManager.m.currentRecordingFrame;
        guyIndex = index;
    }

    public override void execute() {
        NGUI_TacOverlay.tacOverlay.statusIcons[ guyIndex ].gameObject.SetActive( true );
    }
}

/// <summary>
/// Replays a jump to a fixed world position; nothing is interpolated, so movement is only as smooth
/// as the number of these events recorded.
/// </summary>
public class RecEventMoveTransform : RecEvent {
    public Transform movingTransform;
    public Vector3 newPos;

    public RecEventMoveTransform (Transform _movingTransform, Vector3 _newPos) {
        startFrame = GameManager.m.currentRecordingFrame;
        newPos = _newPos;
        movingTransform = _movingTransform;
    }

    public override void execute() {
        movingTransform.position = newPos;
    }
}

/// <summary>
/// Replays a named particle effect at a stored position and registers it for clearing on replay.
/// </summary>
public class RecEventPlayParticleEffect : RecEvent {
    private Vector3 pos;
    private string effectName;
    /// <summary>
    /// When set, the effect plays only while GameManager.m.doingInstantReplay is true; when left
    /// false, it plays on every playback.
    /// </summary>
    public bool onlyOnReplay = false;

    public RecEventPlayParticleEffect (string _effectName, Vector3 _pos) {
        startFrame = GameManager.m.currentRecordingFrame;
        pos = _pos;
        effectName = _effectName;
    }

    public override void execute() {
        if ( !onlyOnReplay || GameManager.m.doingInstantReplay) {
            GameObject fab = GameManager.m.particlePlayer.playParticleEffect(effectName, pos);               
            GameManager.m.gameRecording.addObjectToDestroyOnReplay( fab );
        }
    }
}

/// <summary>
/// Replays a voice line by name with the stored volume and delay.
/// </summary>
public class RecEventPlayVoice : RecEvent {
    private string voiceToPlay;
    public float volume;
    public float delay;

    public RecEventPlayVoice ( string _voice, float _volume, float _delay ) {
        startFrame = GameManager.m.currentRecordingFrame;
        voiceToPlay = _voice;
        volume = _volume;
        delay = _delay;
    }

    public override void execute() {
        AudioController.Play( voiceToPlay, volume, delay );
    }
}


/// <summary>
/// Replays a bomb being revealed through its showMe call.
/// </summary>
public class RecEventRevealBomb : RecEvent {
    private Bomb bombToReveal;

    public RecEventRevealBomb (Bomb bomb) {
        startFrame = GameManager.m.currentRecordingFrame;
        bombToReveal = bomb;
    }

    public override void execute() {
        bombToReveal.showMe();
    }
}

/// <summary>
/// Replays an enemy being revealed through its showMe call.
/// </summary>
public class RecEventRevealEnemy : RecEvent {
    private Character enemyToReveal;

    public RecEventRevealEnemy (Character enemy) {
        startFrame = GameManager.m.currentRecordingFrame;
        enemyToReveal = enemy;      
    }

    public override void execute() {
        enemyToReveal.showMe();
    }
}

/// <summary>
/// Replays a revive: health goes back up, a heal ticker and heal effect appear, the overlay
/// refreshes and the defeated visual is undone.
/// </summary>
public class RecEventRevive : RecEvent {
    private Character guyRevived;
    private int healthOnRevive;

    public RecEventRevive (Character revived, int health) {
        startFrame = GameManager.m.currentRecordingFrame;
        guyRevived = revived;
        healthOnRevive = health;
    }

    public override void execute() {
        // The revive health is added to the current visual health, so from 0 a revive with 50
        // gives 50.
        guyRevived.visualHealth += healthOnRevive ;
        OverlayManager.m.SpawnHealTicker( guyRevived.transform.position + new Vector3( 0f, 2.25f, 0f ), healthOnRevive );
            
        // updating screen
        NGUI_TacOverlay.tacOverlay.UpdateSoldierHealthOverlays();

        // revive particles
        GameObject fab = GameManager.m.particlePlayer.playParticleEffect("guyHealed", guyRevived.transform.position );
        GameManager.m.gameRecording.addObjectToDestroyOnReplay( fab );

        // Only player characters get their name label turned back on.
        if ( guyRevived.myAlignment == Character.alignment.player ) {
            guyRevived.myName.isActive = true;
        }

        guyRevived.unDefeatVisual();
    }
}

/// <summary>
/// Replays an enemy's aim line toward a target, or along its facing when there is no target.
/// </summary>
public class RecEventSightLineTargeting : RecEvent {
    EnemyCharacter shooter;
    Character target;

    public RecEventSightLineTargeting (EnemyCharacter _shooter, Character _target) {
        startFrame = GameManager.m.currentRecordingFrame;
        shooter = _shooter;
        target = _target;
    }

    public override void execute() {
        sightLineTargeting( shooter , target );
    }

    /// <summary>
    /// Static so other code can draw the same sight line directly, without recording an event.
    /// Index 0 of the line is the gun's sightLinePosition when set, else the muzzle.
    /// </summary>
    public static void sightLineTargeting ( EnemyCharacter eC, Character personShootingAt ) {
        eC.mySightLine.enabled = true;
        if ( eC.myGun.sightLinePosition != null ) {
            eC.mySightLine.SetPosition( 0, eC.myGun.sightLinePosition.position );
        } else {
            eC.mySightLine.SetPosition( 0, eC.myGun.muzzleFlash.transform.position );
        }
        
        // With no target, the end point comes from a forward ray: scenery first, then
        // onlyImpassableGrid. If both miss, index 1 isn't set and keeps whatever position it had
        // before.
        if ( personShootingAt == null ) {
            RaycastHit hit = new RaycastHit();
            Vector3 sightOrigin = eC.myGun.sightLinePosition != null ? eC.myGun.sightLinePosition.position : eC.myGun.muzzleFlash.transform.position;
            if ( Physics.Raycast(  sightOrigin, eC.transform.forward, out hit, Mathf.Infinity, LayerMasks.environmentAndObstructions ) ) {
                eC.mySightLine.SetPosition( 1, hit.point );
            } else if ( Physics.Raycast(  sightOrigin, eC.transform.forward, out hit, Mathf.Infinity, LayerMasks.onlyImpassableGrid ) ) {
                eC.mySightLine.SetPosition( 1, hit.point );
            }
        } else {
            // With a target, the line ends at the target's particle spawn point as seen from the
            // muzzle, the same point the gunshot events aim at.
            Vector3 particleSpawn = personShootingAt.ParticleSpawnPoint(false, eC.myGun.muzzleFlash.transform.position) ;
            eC.mySightLine.SetPosition( 1, particleSpawn );
        }
    }
}


/// <summary>
/// Replays the impact effects of a surprise shot on every scenery surface between the shooter and a
/// little past the victim.
/// </summary>
public class RecEventSurpriseShotParticles : RecEvent {
    private Character shooter;
    private Character victim;

    public RecEventSurpriseShotParticles (Character _shooter, Character _victim) {
        startFrame = GameManager.m.currentRecordingFrame;
        shooter = _shooter;
        victim = _victim;
    }

    public override void execute() {
        Vector3 particleSpawn = victim.ParticleSpawnPoint(false, shooter.myGun.muzzleFlash.transform.position) ;
            Vector3 particleAngle = particleSpawn - shooter.myGun.muzzleFlash.transform.position;

            // The ray reaches 3 units past the victim, so cover right behind them is still hit: a
            // victim 10 units away gives a 13 unit ray.
            float distance = shooter.distanceFromCharacter( victim ) + 3f ;
            
            // Each axis is scaled by 0.99 to 1.01, a tighter spread than the 0.95 to 1.05 used for
            // gunshot misses.
            particleAngle.x *= Random.Range( 0.99f, 1.01f);
            particleAngle.y *= Random.Range( 0.99f, 1.01f);
            particleAngle.z *= Random.Range( 0.99f, 1.01f);

            RaycastHit[] rayHits = new RaycastHit[1];
            // RaycastAll returns every hit along the ray, not only the closest, so each surface
            // crossed gets its own impact effect.
            rayHits = Physics.RaycastAll( shooter.myGun.muzzleFlash.transform.position, particleAngle , distance, LayerMasks.environmentAndObstructions);
            if ( rayHits != null) {
                foreach ( RaycastHit hit in rayHits ) {
                    if ( hit.transform != null ) {
                        // spawn some impact particles
                        EnvironmentObject envObject = (EnvironmentObject)hit.transform.gameObject.GetComponent(typeof(EnvironmentObject));
                        if ( envObject != null ) {
                            string envEffect = envObject.myImpactEffect();
                            GameObject fab = GameManager.m.particlePlayer.playParticleEffect( envEffect, hit.point  );
                            GameManager.m.gameRecording.addObjectToDestroyOnReplay( fab );
                        } else {
                            GameObject fab = GameManager.m.particlePlayer.playParticleEffect( "default", hit.point  );
                            GameManager.m.gameRecording.addObjectToDestroyOnReplay( fab );
                        }
                    }
                }
            }
    }
}


/// <summary>
/// Replays bullet damage on a victim without any gun effects: the ticker, the damage visual, blood
/// and impact sound, and nothing when damage is zero or less.
/// </summary>
public class RecEventTakeDamage : RecEvent
{

    Character shooter;
    Character victim;
    int damage;
    /// <summary>
    /// Compared only against "crit" and "graze"; any other value gives a normal hit ticker.
    /// </summary>
    string missType;

    // Just crunched up all the hit/miss logic into one event, makes this a bit trickier than I normally would do
    // to code a recevent.
    // ALSO : miss is a string because I may not know which environment type we missed on yet, at the moment.

    public RecEventTakeDamage (Character _shooter, Character _victim, int _damage, string _missType = "") {
        startFrame = GameManager.m.currentRecordingFrame;
        shooter = _shooter;
        victim = _victim;
        damage = _damage;
        missType = _missType;
    }

    public override void execute() {
        // Logic for if a damamge needs to be done...
        if ( damage > 0 ) {
            if ( missType == "crit" ) {
                // draw a crit particle due to damage
                OverlayManager.m.SpawnCritHitTicker( victim.transform.position + new Vector3( Random.Range( -0.5f, 0.5f ), Random.Range( 2f, 2.5f ), Random.Range( -0.5f, 0.5f ) ),  damage  );
            } else if ( missType == "graze" ) {
                // draw a graze particle due to damage
                OverlayManager.m.SpawnGrazeHitTicker( victim.transform.position + new Vector3( Random.Range( -0.5f, 0.5f ), Random.Range( 2f, 2.5f ), Random.Range( -0.5f, 0.5f ) ),  damage  );
            } else {
                // no miss, so draw a normal particle due to damage
                OverlayManager.m.SpawnHitTicker( victim.transform.position + new Vector3( Random.Range( -0.5f, 0.5f ), Random.Range( 2f, 2.5f ), Random.Range( -0.5f, 0.5f ) ),  damage  );
            }

            // actually apply the damage vvisually
            victim.takeDamageVisual( damage, Character.damageType.bullet );

            // do the blood spawning mess...
            Vector3 particleSpawn = victim.ParticleSpawnPoint(false, shooter.myGun.muzzleFlash.transform.position);

            // spawn the blood
            GameObject fab = GameManager.m.particlePlayer.playParticleEffect("person", victim.ParticleSpawnPoint( false, particleSpawn));
            // Only the "person" blood effect is used here, whatever the victim's flag, though the
            // impact sound below still follows it.
            GameManager.m.gameRecording.addObjectToDestroyOnReplay( fab );

            // play the sound for bullet impact
            if ( victim.isFrozenSynapse) {
                AudioController.Play("FrozenBulletHuman", victim.transform, 0.6f, 0.2f);
            } else {
                AudioController.Play("BulletImpact", victim.transform, 0.6f, 0.2f);
            }
        }
    }
}

/// <summary>
/// Runs a grenade throw over many frames: start plays the voice line, tick animates the thrower,
/// releases the grenade, flies it on an arc and explodes it. The recorder fills the public fields
/// before playback.
/// </summary>
public class RecEventThrowGrenade : RecTimerEvent {

    public Character thrower;
    public Grenade thrownGrenade;
    /// <summary>
    /// Only player throwers read this; above 6 they get override mode 5, otherwise 6.
    /// </summary>
    public float distanceToTarget;
    /// <summary>
    /// Stays 0 until the grenade is released, so tick uses a nonzero value as its sign that the
    /// grenade is in flight.
    /// </summary>
    public float tossStartTime;
    /// <summary>
    /// Playback time in seconds at which tick runs the explosion and ends the event.
    /// </summary>
    public float timeToExplode;
    /// <summary>
    /// Peak height added above the straight line between startPos and endPos, reached halfway
    /// through the flight.
    /// </summary>
    public float maxHeight;
    /// <summary>
    /// When false, the first tick hides the grenade and ends the event, after any animation set on
    /// that frame.
    /// </summary>
    public bool canActuallyThrowGrenade = false;
    public bool grenadeSpawned = false;
    public Vector3 startPos;
    public Vector3 endPos;
    public GridCell targetCell;
    private Vector3 randRotation;

    /// <summary>
    /// Unity frame number, set by start to the next frame, on which tick sets the throw animation.
    /// </summary>
    public int animateOnThisFrame;
    private GameObject myParticles;

    public bool hasAudio = true;
    /// <summary>
    /// Playback time in seconds at which the grenade leaves the thrower's hand.
    /// </summary>
    public float releaseTime = 1f;

    public RecEventThrowGrenade() {
        startFrame = GameManager.m.currentRecordingFrame;
    }

    /// <summary>
    /// Resets hasEnded and grenadeSpawned so the event can play again on a replay; tossStartTime
    /// isn't reset here.
    /// </summary>
    public override void start() {
        hasEnded = false;
        grenadeSpawned = false;
        AchievementManager.grenade();
        animateOnThisFrame = Time.frameCount + 1;
        
        if ( hasAudio ) {
            if ( thrownGrenade.behavior == Grenade.GrenadeBehavior.Frag ) {
                // The voice line name is the thrower's voiceType joined with "Fragout" or
                // "Flashbang", with a random delay of 0.2 to 1 second; other grenade behaviors get
                // no voice line.
                AudioController.Play( thrower.voiceType + "Fragout", 1f, Random.Range( 0.2f, 1f ) );
            } else if ( thrownGrenade.behavior == Grenade.GrenadeBehavior.Flashbang ) {
                AudioController.Play( thrower.voiceType + "Flashbang", 1f, Random.Range( 0.2f, 1f ) );
            }
        }
    }

    public override void tick() {
        // Note that we have to draw the animation on one frame AFTER we actually throw the grenade.  No idea why.

        if ( animateOnThisFrame == Time.frameCount ) {
            if ( thrower.isEnemy() ) {
                // Enemies always get override mode 5, whatever the distance.
                thrower.mecanimAnimator.SetInteger("overrideMode", 5 );
            } else {
                thrower.mecanimAnimator.SetInteger("overrideMode", distanceToTarget  > 6 ? 5 : 6 );
            }
        }

        // The throw animation above still plays before this early exit, so a thrower who can't
        // throw still goes through the motion.
        if ( canActuallyThrowGrenade == false ) {
            hasEnded = true;
            thrownGrenade.gameObject.SetActive( false );
            return;
        }

        if ( !grenadeSpawned) {
            // check release time!  if greater than releasetime, then release
            if ( GameManager.m.gameRecording.currentPlaybackTime / GameRecording.ticksPerSecond >= releaseTime ) {
                thrownGrenade.gameObject.SetActive( true );
                grenadeSpawned = true;
                tossStartTime = GameManager.m.gameRecording.currentPlaybackTime / GameRecording.ticksPerSecond;
                if ( !thrownGrenade.isFrozenSynapse ) {
                    // The random spin vector, up to 60 on each axis, is picked once at release and
                    // used every flight tick.
                    randRotation = Random.insideUnitSphere * 60f;
                }
                // The grenade is moved to the thrower's hand position, which also becomes the
                // start of the arc.
                startPos = thrownGrenade.transform.position = thrower.grenadeHandle.position;
                endPos = targetCell.position;
                if ( thrownGrenade.isFrozenSynapse ) {
                    // With this flag set, the grenade faces the target cell instead of spinning.
                    thrownGrenade.transform.LookAt(targetCell.position);
                }

                if ( thrownGrenade.lineRenderer != null ) {
                    thrownGrenade.lineRenderer.enabled = true;
                }
            }
        }

        if ( tossStartTime != 0f ) {
            // thrown, update the pos...
            float progress = GameManager.m.gameRecording.currentPlaybackTime / GameRecording.ticksPerSecond - tossStartTime;

            // Vector3.Lerp clamps progress to 0 to 1, so after one second the grenade stays on
            // endPos.
            Vector3 trgt = Vector3.Lerp( startPos, endPos, progress);
            // Height follows a sine half wave: with maxHeight 3, progress 0.5 adds 3, progress
            // 0.25 adds about 2.12, and 0 or 1 adds nothing.
            trgt.y += maxHeight * Mathf.Sin(Mathf.Clamp01(progress) * Mathf.PI);
            thrownGrenade.transform.position = trgt;

            if ( !thrownGrenade.isFrozenSynapse ) {
                if ( progress < 1f ) {
                    // The spin stops once the flight is over.
                    thrownGrenade.transform.Rotate( randRotation * Time.deltaTime );
                }
            }

            if ( thrownGrenade.lineRenderer != null ) {

                // The trail runs back from the grenade toward the start, capped at 4 units. Two
                // units from the start, the trail reaches the start with texture scale 6; ten
                // units out, it is 4 units long with scale 12.
                Vector3 backwards = trgt - startPos;
                float mag = backwards.magnitude;
                if ( backwards.magnitude > 4f ) {
                    mag = 4f;
                    backwards.Normalize();
                    backwards *= 4f;
                }
                thrownGrenade.lineRenderer.material.mainTextureScale = new Vector2( 3f * mag, 1f  );
                thrownGrenade.lineRenderer.SetPosition( 0 , trgt - backwards );
                thrownGrenade.lineRenderer.SetPosition( 1 , trgt );
            }


        }

        // The explosion check runs on every tick, even before release, so a timeToExplode before
        // releaseTime ends the event before the grenade is thrown.
        if ( timeToExplode <= GameManager.m.gameRecording.currentPlaybackTime / GameRecording.ticksPerSecond ) {
            // Shoot the explosion effects...

            if ( thrownGrenade.lineRenderer != null ) {
                thrownGrenade.lineRenderer.enabled = false;
            }

            // The grenade is hidden first, but its transform still gives the explosion position
            // below.
            thrownGrenade.gameObject.SetActive( false );
            
            // Effects and sounds are picked by grenade behavior and, for frags, by the thrower's
            // flag; other behaviors get no effect or sound but still end the event.
            if ( thrownGrenade.behavior == Grenade.GrenadeBehavior.Frag ) {
                if ( thrower.isFrozenSynapse ) {
                    myParticles = GameManager.m.particlePlayer.playParticleEffect("frozenSynapseFrag", thrownGrenade.transform.position );
                } else {
                    myParticles = GameManager.m.particlePlayer.playParticleEffect("frag", thrownGrenade.transform.position );
                }
                
                GameManager.m.gameRecording.addObjectToDestroyOnReplay( myParticles );

                if ( thrower.isFrozenSynapse ) {
                    AudioController.Play( "FrozenExplosion", thrownGrenade.transform.position );
                } else {
                    AudioController.Play( "FragExplosion", thrownGrenade.transform.position );
                }
            } else if ( thrownGrenade.behavior == Grenade.GrenadeBehavior.Flashbang ) {
                myParticles = GameManager.m.particlePlayer.playParticleEffect("flashbang", thrownGrenade.transform.position );
                GameManager.m.gameRecording.addObjectToDestroyOnReplay( myParticles );
                AudioController.Play("Flashbang", thrownGrenade.transform.position );
            }

            // Ending here stops further tick calls, so the explosion runs only once.
            hasEnded = true;
        }
    }
}

/// <summary>
/// Replays a player character entering or leaving ghost mode by passing the stored flag to
/// toggleGhostMode.
/// </summary>
public class RecEventToggleGhost : RecEvent {
    private PlayerCharacter character;
    private bool enable;

    public RecEventToggleGhost ( PlayerCharacter c, bool _enable ) {
        startFrame = GameManager.m.currentRecordingFrame;
        character = c;
        enable = _enable;
    }

    public override void execute() {
        character.toggleGhostMode( enable );
    }

}
