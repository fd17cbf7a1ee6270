/*
 * Drives a tactical camera rig: a pivot transform that pans and yaws, a parent transform that
 * holds either an isometric or an overhead pose, and this camera's local z (notFov) as zoom.
 * Keyboard and mouse input is read in Update and WasdWorld, and Gesture events (drag, multi-finger
 * drag, pinch, rotate) write orbitSpeed and zoomSpeed, which Update and OverLocked use and then
 * reset or decay. Pose changes run as iTween value tweens (CenterOverGuy, TransitionCameraView,
 * IsoFocus) whose named callbacks set OverLocked or OverFreeMovement when they finish, and only
 * those two states run zoom and keyboard panning. A second camera, broCamera, follows the selected
 * soldier from behind each frame, and other helpers hand off to door, flyby and action cameras.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	public enum CameraState
	{
		IsoFreeMovement,
		IsoCentering,
		IsoRotating,
		IsoLocked,
		OverFreeMovement,
		OverLocked,
		TransToOver,
		TransToIso,
		FollowSquad,
		FollowSquadBTS,
		ActionCam,
	}
	
	/// <summary>
	/// Only OverFreeMovement and OverLocked change behaviour in the shown code: they enable zoom in
	/// Update and panning in WasdWorld and OnDragging.
	/// </summary>
	public CameraState state = CameraState.IsoCentering;
	
	public bool isometricMode = true;
	private bool isDraggingRight = false;
	private bool isDraggingLeft = false;
	
	
	private bool lastFrameHadTwoTouches = false;
	private Vector2 touchdownPosition0;
	private Vector2 touchdownPosition1;
	private Vector2 centerPosition;
	private float angle0;
	private float angle1;
	private float angle0Rotated;
	private float angle1Rotated;
	private bool rotatedThisTouchdown = false;
	private float lastDelta;
	private float touchdownDelta;
	
	public bool camMoving = false;
	private float magnitude;
	
	/// <summary>
	/// When true, one-finger and left-mouse drags stop panning the pivot.
	/// </summary>
	public bool movementClaimed = false;
	
	/// <summary>
	/// Slots whose x equals 10000 are treated as empty by AddLastDirection and
	/// GetAverageLastDirection.
	/// </summary>
	private Vector2[] lastDirections = new Vector2[3];
	private Vector2 avgLastDirection = Vector2.zero;
	public float maxMagnitude = 60;
	public float cameraZoomSpeed = 2;
	public float cameraRotateSpeed = 15;
	public float flingDecayRate = 40;
	public float followHeight = 1.6f;
	private bool downLastFrame = false;
	public float rotationTime = 0.0f;
	public iTween.EaseType rotationEaseType = iTween.EaseType.easeOutQuad;
	
	private Vector2 dragInfoMoveDir = Vector2.zero;
	
	private bool transitioningToRoomCenter = false;
	private bool transitioningToOverGuy = false;
	private GridCell cellFocusedOn = null;
	
	public bool allowCameraMovement = true;
	public bool allowRotation = true;
	
	public LevelFlyby flybyCam;
	public Room myRoom;
	private Room currentRoom;
	public Camera followCam;
	public Camera broCamera;
	[System.NonSerialized]
	public Transform broCameraGoto;
	[System.NonSerialized]
	public ActionCamera actionCam;
	public Camera overall;
	
	/*Isometric Settings*/
	private Vector2 orbitSpeed = Vector2.zero;
	public float rotXSpeedModifier = 0.25f;
	public float rotYSpeedModifier = 0.25f;
	
	public float zoomMin = 9.0f;
	public float zoomMax = 25f;
	
	/// <summary>
	/// x holds the lower bound and y the upper bound for the pivot's local x. Both come from the
	/// level in Start.
	/// </summary>
	private Vector2 clampX;
	private Vector2 clampZ;
	/// <summary>
	/// Set by OnPinch, damped by OnRotation, and consumed by OverLocked as a rate of change of
	/// notFov. Update shrinks it each frame and zeroes it on some platforms.
	/// </summary>
	private float zoomSpeed;
	
	public PlayMakerFSM fadeThing;
	
	public LayerMask standardMask;
	public LayerMask noOverheadsMask;
	
	public Vector3 followEndGoal;
	
	private bool centerOverSquad = true;
	public float translationSpeed = 25;
	
	/// <summary>
	/// These timers feed the isHovering* checks, each of which becomes true once its timer reaches
	/// timeHoverThreshold (0.35 s).
	/// </summary>
	private float timeHoveringRight = 0;
	private float timeHoveringLeft = 0;
	private float timeHoveringUp = 0;
	private float timeHoveringDown = 0;
	
	private float timeHoverThreshold = 0.35f;
	
	private float hoverRightThreshold = 0.13f;
	private float hoverLeftThreshold = 0.05f;
	private float hoverUpThreshold = 0.05f;
	private float hoverDownThreshold = 0.05f;
	
	public bool followCamTransitioning;
	public Transform followCamTransTarget;
	private Vector3 followCamEndPos;
	private Quaternion followCamEndRot;
	
	[System.NonSerialized]
	public float notFov;
	private float notFovOnTransitionStart;
	private Vector3 posOnTransitionStart;
	private Quaternion rotOnTransitionStart;
	
	public float funSpeed = 0.2f;
	
	public Transform pivot;
	public Transform isoTrans;
	public Transform overTrans;
	public Transform rotatedPivot;
	
	private float deltaVelocity = 0.0f;
	
	/// <summary>
	/// Only the y components bound the pivot height when panning. The x and z components are used
	/// for the editor gizmo rectangle.
	/// </summary>
	public Vector3 minimumPosition;
	public Vector3 maximumPosition;
	
	private Character shoulderChar;
	
	private Vector2 lastMousePosition;
	public Vector2 worldUnitsPerMousePixel;
	
	/// <summary>
	/// Returns the over-the-shoulder camera while it is rendering, otherwise this object's own
	/// camera.
	/// </summary>
	public Camera ActiveCamera
    {
		get
        {
			if (broCamera.enabled)
            {
                return broCamera;
			}
			else
            {
				return camera;
			}
		}
	}

    private void Start()
    {
        // Links the action camera back to this rig so the two can share state.
        actionCam = broCamera.GetComponent<ActionCamera>();
        actionCam.gameCamera = this;
        // Detached so broCamera moves in world space and NeoUpdateBehindSoldierCam can steer it
        // freely. broCameraGoto is its per-frame target.
        broCamera.transform.parent = null;
	    broCameraGoto = new GameObject("brocameragoto").transform;

        Vector3 pivotPosition = GameManager.m.levelManager.initialCameraPosition;
        // Keeps the pivot's current height and takes only the level's x/z start position. During
        // UavReveal the pivot is left where it is.
        pivotPosition.y = pivot.position.y;
        if (GameManager.m.state != GameManager.GameState.UavReveal)
        {
            pivot.transform.position = pivotPosition;
        }
        // Starts the rig parent 40 units up looking straight down. CenterOverGuy then tweens it to
        // the iso or overhead pose.
        transform.parent.localPosition = new Vector3(0, 40, 0);
        transform.parent.localEulerAngles = new Vector3(90, 0, 0);


        if (GameManager.m.state != GameManager.GameState.UavReveal && GameManager.m.levelManager.useInitialCamRotation)
            pivot.localEulerAngles = new Vector3(pivot.localEulerAngles.x, GameManager.m.levelManager.initialCameraRotation.y, pivot.localEulerAngles.z);

        fadeThing.SendEvent("FadeIn");

        clampX = GameManager.m.levelManager.GetClampX();
        clampZ = GameManager.m.levelManager.GetClampZ();

        LevelManager loadedLevel = GameManager.m.levelManager;
        // A level value other than -1337 replaces the inspector default for the zoom limits.
        if (loadedLevel.zoomMax != -1337f)
        {
            zoomMax = loadedLevel.zoomMax;
        }
        if (loadedLevel.zoomMin != -1337f)
        {
            zoomMin = loadedLevel.zoomMin;
        }

        // A null cell runs the pose tween without moving the pivot.
        GameManager.m.gameCamera.CenterOverGuy(null);
    }

    public void checkMouseHovering()
    {
    }
	
	private bool isHoveringLeft()
	{
		return timeHoveringLeft >= timeHoverThreshold;
	}
	
	private bool isHoveringRight()
	{
		return timeHoveringRight >= timeHoverThreshold;
	}
	
	private bool isHoveringUp()
	{
		return timeHoveringUp >= timeHoverThreshold;
	}
	
	private bool isHoveringDown()
	{
		return timeHoveringDown >= timeHoverThreshold;
	}

    private void Update()
    {
        // Runs before input handling, so the shoulder camera tracks its soldier every frame
        // whatever the state.
        NeoUpdateBehindSoldierCam();

        // Keyboard and mouse controls apply only in the editor and desktop players.
        if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer )
        {
            WasdWorld();

            if (Input.GetKeyDown(KeyCode.R))//TOGGLE CAMERA VIEW
            {
                NGUI_TacOverlay.tacOverlay.playButtonSound();
                // Flips the mode, stores it as 1 or 0 in PlayerPrefs and syncs the two UI toggle
                // boxes. Running tweens are stopped first so the new view transition does not
                // overlap an old one.
                isometricMode = !GameManager.m.gameCamera.isometricMode;

                if (isometricMode)
                {
                    PlayerPrefs.SetInt("IsometricCamera", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("IsometricCamera", 0);
                }

                NGUI_TacOverlay.tacOverlay.isoBox.enabled = GameManager.m.gameCamera.isometricMode;
                NGUI_TacOverlay.tacOverlay.topDownBox.enabled = !NGUI_TacOverlay.tacOverlay.isoBox.enabled;

                iTween.Stop(GameManager.m.gameCamera.gameObject);

                GameManager.m.gameCamera.TransitionCameraView();
            }
        }

        // Zoom handling runs only in the two overhead states.
        switch (state)
        {
            case CameraState.OverFreeMovement:
            case CameraState.OverLocked:
                OverLocked();
                break;
            default:
                break;
        }

		// Exponential decay of pinch zoom. At deltaTime 0.016 the factor is 0.936, so the speed
		// roughly halves in about 0.17 s. A deltaTime above 0.25 would flip its sign.
		zoomSpeed *= 1.0f - GarnotixTimer.deltaTime * 4;

        if (allowRotation)
        {

            float pivotX = pivot.rotation.eulerAngles.x;
            float pivotY = pivot.rotation.eulerAngles.y;

            // Converts Unity's 0..360 Euler x into a signed angle so the -45..-15 clamp works. For
            // example, 330 becomes -30.
            if (pivotX > 180)
            {
                pivotX -= 360;
            }

            // On desktop players, speeds are never cleared here. On devices they are cleared
            // unless two touches are down, and in the editor unless the right mouse button is
            // held.
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer) && !Application.isEditor)
            {
            }
            else if (Input.touchCount != 2 && Application.isEditor == false || (Application.isEditor == true && Input.GetMouseButton(1) == false))
            {
                orbitSpeed = Vector2.zero;
                zoomSpeed = 0;
            }

            // Q and E orbit at 135 degrees per second. Q gives -1 and E gives +1, so holding both
            // cancels out.
            if (Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.E))
                orbitSpeed.y = ((Input.GetKey(KeyCode.Q) ? -1 : 0) + (Input.GetKey(KeyCode.E) ? 1 : 0)) * GarnotixTimer.deltaTime * 135;

            if (float.IsNaN(orbitSpeed.y))
            {
                orbitSpeed.y = 0;
            }

            Quaternion newPivotRotY = Quaternion.Euler(0, pivotY, 0) * Quaternion.Euler(0, orbitSpeed.y, 0);
            Quaternion newPivotRotX = Quaternion.identity;

			if(isometricMode)
			{
                // Pitch is clamped to -45..-15. If the clamp lands on -45 while orbitSpeed.x is
                // positive, pitch jumps to -15, and the reverse happens at -15 with a negative
                // speed. Overhead mode forces -15.
                float newX = Mathf.Clamp(pivotX + orbitSpeed.x, -45, -15);
                if (newX == -45 && orbitSpeed.x > 0) newX = -15;
                else if (newX == -15 && orbitSpeed.x < 0) newX = -45;
                newPivotRotX = Quaternion.Euler(newX, 0, 0);				
			}
			else
			{
                newPivotRotX = Quaternion.Euler(-15, 0, 0);
            }

			// Yaw is applied outside pitch, so pitch stays relative to the new heading.
			Quaternion newRot = newPivotRotY *  newPivotRotX;
			
			// A NaN quaternion is logged and skipped rather than assigned to the pivot.
			if(float.IsNaN(newRot.x) || float.IsNaN(newRot.y) || float.IsNaN(newRot.z) || float.IsNaN(newRot.w))
			{
				//not a number
                ScDebug.Log("NOT A NUMBER");
			}
			else
			{
				pivot.rotation = newRot;
			}

			// Cleared every frame, so gesture and key input only act on the frame in which it
			// arrives.
			orbitSpeed = Vector2.zero;
        }
    }

    private void LateUpdate()
    {
        // Applies the zoom as the camera's local z offset after all Update work for the frame.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, notFov);
	    int shoulderFoc = NGUI_TacOverlay.tacOverlay.lastPortraitPressedInAction;
	    if (shoulderFoc == -1)
		    return;
    }
	
	void NeoUpdateBehindSoldierCam()
	{
		//perform raycast if down and leaning left or .. right.. make sure it won't clip etc
		
		if(NGUI_TacOverlay.tacOverlay.lastPortraitPressedInAction != -1 && !actionCam.tweening)
		{
			//get for idNum then get player charcater and get its rotation. rotate based on that.
			PlayerCharacter shoulderGuyCharacter = GameManager.m.playerCharacters[NGUI_TacOverlay.tacOverlay.lastPortraitPressedInAction];
            // Aligns the soldier's camera pivot parent to the view direction, or to the move
            // direction while leaning.
            if (!shoulderGuyCharacter.isLeaning)
                shoulderGuyCharacter.internalCameraPivot.parent.eulerAngles = new Vector3(0, shoulderGuyCharacter.directionOfView, 0);

            else
                shoulderGuyCharacter.internalCameraPivot.parent.eulerAngles = new Vector3(0, shoulderGuyCharacter.directionOfMove, 0);



			// The target is reset to the pivot pose every frame before offsets are applied, so
			// offsets never accumulate.
			broCameraGoto.transform.parent = shoulderGuyCharacter.internalCameraPivot;
			broCameraGoto.transform.position = shoulderGuyCharacter.internalCameraPivot.position;
			broCameraGoto.transform.rotation = shoulderGuyCharacter.internalCameraPivot.rotation;
			//move left/right based on leaning.
			if(shoulderGuyCharacter.isLeaning)
			{
				// Leaning shifts the target 0.15 sideways toward the lean and 0.15 up, in the
				// pivot's local axes.
				if(shoulderGuyCharacter.isLeaningLeft)
				{
					//move left.
					broCameraGoto.transform.Translate(Vector3.left * 0.15f, Space.Self);
                    broCameraGoto.transform.Translate(Vector3.up * 0.15f, Space.Self);
				}
				else
				{
					//move right.
					broCameraGoto.transform.Translate(Vector3.right * 0.15f, Space.Self);
                    broCameraGoto.transform.Translate(Vector3.up * 0.15f, Space.Self);
                }
			}
			//move down if crouching and not pressed down
			if(shoulderGuyCharacter.isCrouching)
			{
				// Crouching lowers the target by 0.65.
				broCameraGoto.transform.Translate(Vector3.down * 0.65f, Space.Self);
			}

            RaycastHit outHit;
            // Sphere-casts 0.5 backwards with radius 0.15. On a hit the target backs off only by
            // the hit distance (a hit at 0.2 leaves it 0.2 back), so the camera stays clear of the
            // obstruction.
            if (Physics.SphereCast(broCameraGoto.position, 0.15f, -broCameraGoto.forward, out outHit, 0.5f, LayerMasks.environmentAndObstructionsAndImpassable) == true)
            {
                //logarithmic function would be better to smooth it out. i love logarithmic out.
                broCameraGoto.Translate(Vector3.back * outHit.distance, Space.Self);
            }
            else
            {
                //move back all way
                broCameraGoto.Translate(Vector3.back * 0.5f, Space.Self);
            }
			
			// Position moves at most 4 units per second toward the target. A lerp factor of 1
			// copies the target rotation at once.
			broCamera.transform.position = Vector3.MoveTowards(broCamera.transform.position, broCameraGoto.position, GarnotixTimer.deltaTime * 4);
			broCamera.transform.rotation = Quaternion.Lerp(broCamera.transform.rotation, broCameraGoto.rotation, 1.0f);
		}
	}
	
	void OnEnable ()
	{
		// Subscriptions are paired with the removals in OnDisable, so a disabled camera receives
		// no gesture callbacks.
		Gesture.onDraggingE += OnDragging;
		Gesture.onMFDraggingE += OnMFDragging;
		Gesture.onPinchE += OnPinch;
		Gesture.onRotateE += OnRotation;
	}
	
	void OnDisable ()
	{
		Gesture.onDraggingE -= OnDragging;
		Gesture.onMFDraggingE -= OnMFDragging;
		Gesture.onPinchE -= OnPinch;
		Gesture.onRotateE -= OnRotation;
	}
	
	private void WasdWorld()
	{
        // No keyboard panning while the door entry UI is active.
        if (NGUI_TacOverlay.tacOverlay.doorEntryManager.isActive == true)
            return;

		if(state == CameraState.OverLocked || state == CameraState.OverFreeMovement)
		{
			// Normalized so diagonal movement is no faster than straight movement.
			Vector2 mover = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
			mover = mover.normalized;
			// With Control held, vertical input is dropped here because OverLocked uses
			// Control+Vertical for zoom.
			if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl)) {
				mover.Set(mover.x, 0);
			}
				
			// When the rig parent's yaw is over 10 degrees, the two input axes are swapped onto
			// the pivot's local x and z.
			if(base.transform.parent.localEulerAngles.y > 10)
				pivot.Translate(mover.y * GarnotixTimer.deltaTime * translationSpeed, 0, mover.x * GarnotixTimer.deltaTime * translationSpeed, Space.Self);
			else
				pivot.Translate(mover.x * GarnotixTimer.deltaTime * translationSpeed, 0, mover.y * GarnotixTimer.deltaTime * translationSpeed, Space.Self);
			// Keeps the pivot within the level's x/z clamp and the y range from minimumPosition
			// and maximumPosition.
			pivot.localPosition = new Vector3(Mathf.Clamp(pivot.localPosition.x, clampX.x, clampX.y),
			                                  Mathf.Clamp(pivot.localPosition.y, minimumPosition.y, maximumPosition.y),
			                                  Mathf.Clamp(pivot.localPosition.z, clampZ.x, clampZ.y));
		}

    }

    private void OnDragging(DragInfo dragInfo)
    {
		// Mouse drags with index 1 are sent to the orbit handler instead of panning.
		if(dragInfo.isMouse && dragInfo.index == 1)
		{
			OnMFDragging(dragInfo);
			return;
		}

        // Panning is blocked when it is disabled, claimed by another system, or the pointer is
        // over an NGUI object.
        if (!allowCameraMovement || movementClaimed || UICamera.hoveredObject)
            return;
				
		dragInfoMoveDir = dragInfo.delta;
		
		isDraggingLeft = true;

		if(state == CameraState.OverLocked || state == CameraState.OverFreeMovement)
		{
			float mult = DragMultiplier();
			// Same axis swap as WasdWorld for a parent yaw over 10 degrees, but with the x delta
			// negated. Pixel deltas are scaled by worldUnitsPerMousePixel and DragMultiplier.
			if(base.transform.parent.localEulerAngles.y > 10)
				pivot.Translate(dragInfoMoveDir.y * worldUnitsPerMousePixel.y * mult, 0, -dragInfoMoveDir.x * worldUnitsPerMousePixel.x * mult, Space.Self);
			else
				pivot.Translate(dragInfoMoveDir.x * worldUnitsPerMousePixel.x * mult, 0, dragInfoMoveDir.y * worldUnitsPerMousePixel.y * mult, Space.Self);
			pivot.localPosition = new Vector3(Mathf.Clamp(pivot.localPosition.x, clampX.x, clampX.y),
                                              Mathf.Clamp(pivot.localPosition.y, minimumPosition.y, maximumPosition.y),
                                              Mathf.Clamp(pivot.localPosition.z, clampZ.x, clampZ.y));
		}
	}
	
	/// <summary>
	/// Base 1.5, or 7 on 960x640 and 1154x640 screens, halved when dpi is 300 or more. The result
	/// is then scaled by 0.5 to 1.25 according to zoom. With the defaults and notFov -8,
	/// InverseLerp(9, -25, -8) = 0.5, so the factor is 0.875 and the result is 1.5 × 0.875 =
	/// 1.3125.
	/// </summary>
	private float DragMultiplier()
	{
		float mult = 1.5f;
		
		if(Screen.width == 960 || Screen.width == 1154)
		{
			if(Screen.height == 640)
			{
				mult = 7;
			}
		}
		
		if(Screen.dpi >= 300)
		{
			mult *= 0.5f;
		}
		
		float magMult = Mathf.InverseLerp(zoomMin,-zoomMax, notFov);
		mult *= 0.5f + magMult * 0.75f;
		
		return mult;
	}

    private void OnPinch(PinchInfo pinchInfo)
    {
		if (!allowCameraMovement)
			return;
		// Clamped to ±30, so zoomSpeed stays within ±60 with the default cameraZoomSpeed of 2.
		pinchInfo.magnitude = Mathf.Clamp(pinchInfo.magnitude, -30, 30);
		zoomSpeed = pinchInfo.magnitude * cameraZoomSpeed;
    }

    private void OnRotation(RotateInfo RI)
    {
        // Held Q/E keys take priority over the rotate gesture.
        if (Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.E))
            return;

		if(allowRotation)
		{
			orbitSpeed.y = RI.magnitude * rotYSpeedModifier;
			
			// A noticeable twist cuts pinch zoom to 30%, damping zoom from the same two-finger
			// gesture.
			if(Mathf.Abs(orbitSpeed.y) > 0.25f)
            {
                zoomSpeed *= 0.3f;
            }
		}
    }
	
	private void OnMFDragging(DragInfo dragInfo)
	{
		// Only desktop and editor builds orbit from this drag. The x term is multiplied by 0, so
		// vertical drags never change pitch.
		if(allowRotation)
		{
			if(Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer)
			{
                isDraggingRight = true;
                orbitSpeed.x = -dragInfo.delta.y * 0;
                orbitSpeed.y = dragInfo.delta.x * rotYSpeedModifier;
            }
		}
	}
	
	private void HandleBehindCamera()
	{
	}
	
	/// <summary>
	/// Keeps the delta's length and measures its angle from +x, adding 180 for downward deltas. It
	/// then adds the rig parent's yaw and rebuilds the vector with cos/sin. For example, (0,2) with
	/// yaw 0 gives 90 degrees and returns (0,2).
	/// </summary>
	private Vector2 RotatedMouseDelta(Vector2 rawMouseDelta)
	{
		float absVal = rawMouseDelta.magnitude;
		rawMouseDelta.Normalize();
		float deg = Vector2.Angle(rawMouseDelta,Vector2.right);
		if(rawMouseDelta.y < 0)
		{
			deg += 180;
		}
		deg += base.transform.parent.eulerAngles.y;
		
		Vector2 myV2 = new Vector2(Mathf.Cos(Mathf.Deg2Rad * deg), Mathf.Sin(Mathf.Deg2Rad * deg)) * absVal;
		return myV2;
	}
	
	/// <summary>
	/// The first three calls fill slots 0, 1 and 2. Later calls shift the entries down one slot and
	/// put the newest in slot 2.
	/// </summary>
	private void AddLastDirection(Vector2 last)
	{
		if(lastDirections[0].x == 10000)
		{
			lastDirections[0] = last;
		}
		else if(lastDirections[1].x == 10000)
		{
			lastDirections[1] = last;
		}
		else if(lastDirections[2].x == 10000)
		{
			lastDirections[2] = last;
		}
		else
		{
			lastDirections[0] = lastDirections[1];
			lastDirections[1] = lastDirections[2];
			lastDirections[2] = last;
		}
	}
	
    /// <summary>
    /// Snapshots the zoom and parent pose, then runs a 0.5 s value tween from 0 to 1 that ignores
    /// timeScale. iTween calls TransToOver by name each step and FinishedTransToOver at the end.
    /// </summary>
    public void CenterOverGuy(GridCell guyCell)
    {
		camMoving = false;
		state = CameraState.TransToOver;
		transitioningToRoomCenter = false;
		transitioningToOverGuy = true;
		cellFocusedOn = guyCell;
		notFovOnTransitionStart = notFov;
		posOnTransitionStart = base.transform.parent.localPosition;
		rotOnTransitionStart = base.transform.parent.localRotation;
		// Gives rotatedPivot the pivot's current yaw, so the pivot lerp in TransToOver keeps the
		// heading.
		rotatedPivot.eulerAngles = new Vector3(rotatedPivot.eulerAngles.x, pivot.eulerAngles.y, 0);
		
		iTween.ValueTo(this.gameObject, iTween.Hash("time", 0.5f, "onupdate", "TransToOver", "oncomplete", "FinishedTransToOver", "from", 0, "to", 1, "easetype", iTween.EaseType.easeOutQuad, "ignoretimescale", true));
    }
	
	/// <summary>
	/// Same transition as CenterOverGuy, except that TransToOverNoMoving leaves the pivot position
	/// alone. Used by the R key.
	/// </summary>
	public void TransitionCameraView() {
        camMoving = false;
        state = CameraState.TransToOver;
        transitioningToRoomCenter = false;
        transitioningToOverGuy = false;
        cellFocusedOn = null;
        notFovOnTransitionStart = notFov;
        posOnTransitionStart = base.transform.parent.localPosition;
        rotOnTransitionStart = base.transform.parent.localRotation;
        rotatedPivot.eulerAngles = new Vector3(rotatedPivot.eulerAngles.x, pivot.eulerAngles.y, 0);
        iTween.ValueTo(this.gameObject, iTween.Hash("time", 0.5f, "onupdate", "TransToOverNoMoving", "oncomplete", "FinishedTransToOver", "from", 0, "to", 1, "easetype", iTween.EaseType.easeOutQuad, "ignoretimescale", true));
    }
	
	public void lineUpCamInXPos(Transform liningUpTransform)
	{
		// Only x follows the given transform. The pivot keeps its y and z, and MoveUpdate eases
		// over 1 s.
		Vector3 newPivotPos = liningUpTransform.position;
		newPivotPos.y = pivot.position.y;
		newPivotPos.z = pivot.position.z;
        iTween.MoveUpdate(pivot.gameObject, newPivotPos, 1, true);
	}
	
	public void IsoFocus(Vector3 position)
	{
		// Keeps the current zoom level.
		IsoFocus(position, notFov);
	}
	

	public void IsoFocus(Vector3 position, float zoomLevel)
	{
        // Keeps the pivot's height and moves only over the ground plane.
        position.y = pivot.position.y;

		// The pivot moves in 0.3 s, ending in EndFocus. Zoom eases to zoomLevel in 0.2 s through
		// UpdateFocus writing notFov.
		iTween.MoveTo(pivot.gameObject, iTween.Hash("position", position, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "EndFocus", "oncompletetarget", this.gameObject, "ignoretimescale", true));
		
		iTween.ValueTo(	this.gameObject, 
		                iTween.Hash("from", notFov, 
		                            "to", zoomLevel, 
		                            "easetype", iTween.EaseType.easeOutQuad, 
		                            "time", 0.2f,
		                            "onupdate", "UpdateFocus",
		                            "ignoretimescale", true));
    }
	
	public void IsoFocusConstant(Vector3 position, float time)
	{
        position.y = pivot.position.y;

		// MoveUpdate eases a little each call, so it is meant to be called repeatedly to track a
		// moving point.
		iTween.MoveUpdate(pivot.gameObject, position, time, true);
    }
	
	public void UpdateFocus(float val)
	{
		notFov = val;
	}
	
	public void EndFocus()
	{
		camMoving = false;
		// Running gives OverLocked, and any other game state gives OverFreeMovement. Both states
		// enable zoom and panning.
		state = GameManager.m.state == GameManager.GameState.Running ? CameraState.OverLocked : CameraState.OverFreeMovement;
	}
	
	/// <summary>
	/// Averages only the slots that are not marked empty with x = 10000.
	/// </summary>
	private Vector2 GetAverageLastDirection()
	{
		Vector2 sum = Vector2.zero;
		int count = 0;
		for(int i = 0; i < 3; i++)
		{
			if(lastDirections[i].x != 10000)
			{
				sum += lastDirections[i];
				count++;
			}
		}
		return sum / count;
	}

    public void ToggleOutsideDoor(Transform doorPos, bool enable)
    {
        // Swaps rendering to followCam at the door's pose and freezes pan and rotation. The false
        // branch restores the main camera and both permissions.
        if (enable == true)
        {
            allowCameraMovement = false;
            allowRotation = false;
            followCam.transform.position = doorPos.position;
            followCam.transform.rotation = doorPos.rotation;
            followCam.enabled = true;
            camera.enabled = false;

            GameManager.m.showOverShoulderObjects();
        }
        else
        {
            followCam.enabled = false;
            camera.enabled = true;
            allowCameraMovement = true;
            allowRotation = true;

            GameManager.m.hideOverShoulderObjects();
        }
    }
	
	private void TransToOver(float val)
	{
		if(isometricMode)
		{
			// The pivot lerps from its current rotation rather than the start one, so it converges
			// faster than val, and it reaches the target at val 1. The parent lerps from the
			// snapshot toward isoTrans.
			pivot.rotation = Quaternion.Lerp(pivot.rotation,rotatedPivot.rotation,val);
			base.transform.parent.localPosition = Vector3.Lerp(posOnTransitionStart, isoTrans.localPosition, val);
			base.transform.parent.localRotation = Quaternion.Lerp(rotOnTransitionStart, isoTrans.localRotation, val);
			
			// Each step re-issues a 1 s MoveUpdate toward the cell at pivot height. A null cell
			// leaves the pivot in place.
			if(cellFocusedOn != null)
			{
				Vector3 newPivotPos = cellFocusedOn.position;
				newPivotPos.y = pivot.position.y;
				iTween.MoveUpdate(pivot.gameObject, newPivotPos, 1, true);
			}
		}
		else
		{
			pivot.rotation = Quaternion.Lerp(pivot.rotation,rotatedPivot.rotation,val);
			// Overhead mode uses overTrans as the destination pose.
			base.transform.parent.localPosition = Vector3.Lerp(posOnTransitionStart, overTrans.localPosition, val);
			base.transform.parent.localRotation = Quaternion.Lerp(rotOnTransitionStart, overTrans.localRotation, val);
			if(cellFocusedOn != null)
			{
				Vector3 newPivotPos = cellFocusedOn.position;
				newPivotPos.y = pivot.position.y;
				iTween.MoveUpdate(pivot.gameObject, newPivotPos, 1, true);
			}
		}
	}
	
	/// <summary>
	/// Same pose blend as TransToOver, but without any pivot movement.
	/// </summary>
	private void TransToOverNoMoving(float val)
	{
        if (isometricMode)
        {
            pivot.rotation = Quaternion.Lerp(pivot.rotation, rotatedPivot.rotation, val);
            base.transform.parent.localPosition = Vector3.Lerp(posOnTransitionStart, isoTrans.localPosition, val);
            base.transform.parent.localRotation = Quaternion.Lerp(rotOnTransitionStart, isoTrans.localRotation, val);
        }
        else
        {
            pivot.rotation = Quaternion.Lerp(pivot.rotation, rotatedPivot.rotation, val);
            base.transform.parent.localPosition = Vector3.Lerp(posOnTransitionStart, overTrans.localPosition, val);
            base.transform.parent.localRotation = Quaternion.Lerp(rotOnTransitionStart, overTrans.localRotation, val);
        }
    }
	
	private void FinishedTransToOver()
	{
        // Resets magnitude and orbit so a new state begins from rest.
        state = GameManager.m.state == GameManager.GameState.Running ? CameraState.OverLocked : CameraState.OverFreeMovement;
		magnitude = 0;
		orbitSpeed = Vector2.zero;
    }
	
	private void OverLocked()
	{
		// A positive zoomSpeed lowers notFov at 2.25 units per second for each unit of speed.
		notFov -= GarnotixTimer.deltaTime * zoomSpeed * 2.25f;

        float verticalRaw = Input.GetAxisRaw("Vertical");
        // Left Control, or Right Control with vertical input, zooms at 60 units per second.
        // Holding Left Control with no vertical input ignores the scroll wheel.
        if (Input.GetKey(KeyCode.LeftControl) || (Input.GetKey(KeyCode.RightControl) && verticalRaw != 0))
        {
            notFov += verticalRaw * GarnotixTimer.deltaTime * 60;
        }
        else
        {
            // Each scroll unit moves the zoom by 40 before clamping.
            notFov += Input.GetAxis("Mouse ScrollWheel") * 40;
        }

		notFov = Mathf.Clamp(notFov, -zoomMax, zoomMin);

		if(state == CameraState.OverFreeMovement)
		{
			
		}
	}
	
	public void allowCameraMove()
	{
		allowCameraMovement = true;
		// Resets the stored mouse position so the next delta does not jump.
		lastMousePosition = Input.mousePosition;
	}
	
	public bool isCameraMoving()
	{
		return camMoving;
	}
	
	public void TweenFlybyCam()
	{
		// A 0.9 s tween that ignores timeScale, driving TweenFlybyUpdate and then TweenFlybyDone.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.9f, "onupdatetarget", this.gameObject, "onupdate", "TweenFlybyUpdate", "oncompletetarget", this.gameObject, "oncomplete", "TweenFlybyDone","ignoretimescale",true));
	}
	
	public void TweenFlybyUpdate(float val)
	{
		// Blends the flyby camera from its last node's pose to this camera's pose. Field of view
		// goes from 60 to this camera's value, and the near clip from 0.1 to 20.
		flybyCam.cam.transform.position = Vector3.Lerp(flybyCam.nodes[flybyCam.nodes.Length - 1].position, transform.position, (val * 1.0f));
		flybyCam.cam.transform.rotation = Quaternion.Lerp(flybyCam.nodes[flybyCam.nodes.Length - 1].rotation, transform.rotation, (val * 1.0f));
		flybyCam.cam.fov = Mathf.Lerp(60, camera.fov, (val * 1.0f));
		flybyCam.cam.nearClipPlane = Mathf.Lerp(0.1f, 20.0f, val);
	}
	
	public void TweenFlybyDone()
	{
		// Hands rendering back to the main camera.
		flybyCam.cam.enabled = false;
		camera.enabled = true;
		centerOverSquad = false;
	}
	
	private bool CheckNeighboringCells(float angle)
	{
		int x = shoulderChar.gridX;
		int y = shoulderChar.gridZ;
		
		int xOffset = 0;
		int yOffset = 0;
		
		// Only exact angles of 0, 90, 180 and 270 choose a direction. Any other angle leaves both
		// offsets 0, so the check runs on the character's own cell.
		if(angle == 0)
		{
			xOffset = -1;
		}
		else if(angle == 90)
		{
			yOffset = 1;
		}
		else if(angle == 180)
		{
			xOffset = 1;
		}
		else if(angle == 270)
		{
			yOffset = -1;
		}
		
		GridManager.Grid grid = GridManager.gridManager.grids[0];
		// A cell counts as open if it is passable or has height 1, and as free if it has no
		// occupants. Both the adjacent cell and the next one out must be open and free; for
		// example, 90 checks (x, y+1) and (x, y+2).
		if(grid[x+xOffset,y+yOffset].isPassable() || grid[x+xOffset,y+yOffset].height == 1)
		{//cell is not wall
			if(grid[x+xOffset,y+yOffset].occupants.Count == 0)
			{//cell is not occupied.
				//check neighbors.
				xOffset *= 2;
				yOffset *= 2;
				if(grid[x+xOffset,y+yOffset].isPassable() || grid[x+xOffset,y+yOffset].height == 1)
				{
					if(grid[x+xOffset,y+yOffset].occupants.Count == 0)
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	public void GoBehindShoulder(Character _shoulderChar, bool toShoulder)
	{
		shoulderChar = _shoulderChar;
        // Nearly freezes game time while moving to the shoulder. The tweens ignore timeScale, so
        // they still run.
        if (toShoulder) Time.timeScale = 1e-05f;

            if (toShoulder)
            {
				// Places the behind-man marker at a fixed offset on the character. The action
				// camera then moves to its world pose in 0.3 s and rotates in 0.25 s. When
				// toShoulder is false, only shoulderChar is stored.
				GameManager.m.behindManCam.transform.parent = shoulderChar.transform;
                GameManager.m.behindManCam.transform.localPosition = new Vector3(0.05f, 2.1f, -0.8f);
                GameManager.m.behindManCam.transform.localEulerAngles = new Vector3(10, 10, 0);

                iTween.MoveTo(
                    actionCam.gameObject,
                    iTween.Hash("position", GameManager.m.behindManCam.transform.position, "time", 0.3f, "easetype", iTween.EaseType.linear, "ignoretimescale", true, "oncompletetarget", this.gameObject, "oncomplete", "BehindShoulderComplete"));

                iTween.RotateTo(
                    actionCam.gameObject,
                    iTween.Hash("rotation", GameManager.m.behindManCam.transform.eulerAngles, "time", 0.25f, "easetype", iTween.EaseType.linear, "ignoretimescale", true));
			}
	}
	
	public void BehindShoulderComplete()
	{
        // Parents the action camera to the character so it follows, then sets time to the saved
        // slowdown value.
        actionCam.gameObject.transform.parent = shoulderChar.transform;
		Time.timeScale = SaveGame.slowdownAmount;
	}
	
	public void BackToActionComplete()
	{
        actionCam.gameObject.transform.parent = null;
    }
	
	public void fitZoomMaxToGrid(GridManager gridMan)
	{
		// Takes the larger grid dimension n. For n = 48, zoomMax = 0.889 × 48 − 17.86 = 24.812.
		int biggestSize = gridMan.grids[0].cellsLong;
		if(gridMan.grids[0].cellsWide > biggestSize)
		{
			biggestSize = gridMan.grids[0].cellsWide;
		}
		
		//biggestSize now contains largest dimension. let's fit.
		zoomMax = 0.889f * biggestSize - 17.86f;

        // Also writes the result into the LevelManager found in the scene.
        LevelManager loadedLevel = GameObject.FindObjectOfType(typeof(LevelManager)) as LevelManager;
        loadedLevel.zoomMax = zoomMax;
    }

    private void OnDrawGizmosSelected()
    {
        // Draws, at y = 0, the x/z rectangle formed by minimumPosition and maximumPosition when
        // the object is selected in the editor.
        Gizmos.color = Color.red;

        //bottom left to top left
        Gizmos.DrawLine(new Vector3(minimumPosition.x, 0, minimumPosition.z), new Vector3(minimumPosition.x, 0, maximumPosition.z));

        //bottom left to bottom right
        Gizmos.DrawLine(new Vector3(minimumPosition.x, 0, minimumPosition.z), new Vector3(maximumPosition.x, 0, minimumPosition.z));

        //top left to top right
        Gizmos.DrawLine(new Vector3(minimumPosition.x, 0, maximumPosition.z), new Vector3(maximumPosition.x, 0, maximumPosition.z));

        //bottom right to top right
        Gizmos.DrawLine(new Vector3(maximumPosition.x, 0, minimumPosition.z), new Vector3(maximumPosition.x, 0, maximumPosition.z));
    }
	
	public void ToggleOverheadLayer(bool enable)
	{
		// Enabling switches to noOverheadsMask, and disabling restores standardMask.
		camera.cullingMask = enable ? noOverheadsMask : standardMask;
	}
}
