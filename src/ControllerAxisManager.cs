/*
 * Turns analog controller axes into button-like events. Awake builds one ControllerAxis per Axis
 * value in a static array and names its input axis, and Update polls each one every frame. GetAxis
 * is a static lookup by enum, so it works only after this component's Awake has run. Each
 * ControllerAxis reports a positive or negative press for one frame when the axis first passes its
 * threshold, then repeats while it is held.
 */
using UnityEngine;

public class ControllerAxisManager : MonoBehaviour 
{
	private static ControllerAxis[] controllerAxes;

	public enum Axis 
	{
		LS_X_Axis 		= 0,
		LS_Y_Axis 		= 1,

		RS_X_Axis 		= 2,
		RS_Y_Axis 		= 3,

		D_Pad_X_Axis	= 4,
		D_Pad_Y_Axis	= 5,

		Triggers		= 6,

		/// <summary>
		/// Not an axis; Awake sizes the array from its value, so new axes must go before it.
		/// </summary>
		Count					// total count!
	};

	public static ControllerAxis GetAxis( Axis axis )
	{
		return controllerAxes[(int)axis];
	}

	void Awake()
	{
		controllerAxes = new ControllerAxis[(int)Axis.Count];
		for( int i = 0; i < controllerAxes.Length; ++ i )
		{
			controllerAxes[i] = new ControllerAxis();
		}

		// Every axis uses the default thresholds of 0.75 and 0.1 and no inversion.
		controllerAxes[(int)Axis.LS_X_Axis].SetAxisAndThreshold("Left Stick X Axis", true);
		controllerAxes[(int)Axis.LS_Y_Axis].SetAxisAndThreshold("Left Stick Y Axis", true);
		controllerAxes[(int)Axis.RS_X_Axis].SetAxisAndThreshold("Right Stick X Axis", true);
		controllerAxes[(int)Axis.RS_Y_Axis].SetAxisAndThreshold("Right Stick Y Axis", true);
		controllerAxes[(int)Axis.D_Pad_X_Axis].SetAxisAndThreshold("D-pad X Axis", true);
		controllerAxes[(int)Axis.D_Pad_Y_Axis].SetAxisAndThreshold("D-pad Y Axis", true);
		controllerAxes[(int)Axis.Triggers].SetAxisAndThreshold("Triggers", true);
	}

	void Update()
	{
		for (int i = 0; i < controllerAxes.Length; ++ i)
		{
			controllerAxes[i].Update();
		}
	}

	public class ControllerAxis
	{
		private string	axisName;

		private float	positiveTimer;
		private float	negativeTimer;
		private float	multipleTimer;

		private bool	invert;

		private bool	triggerOnce;

		private bool	positiveAxis;	// "Dpad Right", "Dpad Up", "Left Stick X Axis, Inverted", "Left Stick Y Axis, Inverted". Use this to make a button on like a xbox controller but don't hard code the button in.
		private bool	negativeAxis;	// "Dpad Left", "Dpad Down", "Left Stick X Axis", "Left Stick Y Axis"

		/// <summary>
		/// Hold time before repeats start and the minimum gap between repeats, both counted in
		/// Time.smoothDeltaTime seconds.
		/// </summary>
		private float	firstActivatedTime = 0.6f;
		private float	multipleActivatedTime = 0.015f;

		private float	activatedThreshold = 0.75f;
		private float	deactivatedThreshold = 0.1f;

		/// <summary>
		/// True until the axis crosses the threshold, so the first crossing fires at once; set back
		/// only after the value drops below the threshold.
		/// </summary>
		private bool	positiveAxisResting = true;
		private bool	negativeAxisResting = true;

		public void SetAxisAndThreshold( string _axisName, bool _triggerOnce = true, bool _invert = false, float _activatedThreshold = 0.75f, float _deactivatedThreshold = 0.1f )
		{
			axisName		    = _axisName;
			activatedThreshold  = _activatedThreshold;
			deactivatedThreshold= _deactivatedThreshold;
			invert			    = _invert;
			triggerOnce			= _triggerOnce;
		}
		
		public bool PositiveAxis
		{
			get
			{
				return positiveAxis;
			}
		}
		
		public bool NegativeAxis
		{
			get
			{
				return negativeAxis;
			}
		}
		
		public string AxisName
		{
			get
			{
				return axisName;
			}

			set
			{
				axisName = value;
			}
		}

		public float ActivatedThreshold
		{
			get
			{
				return activatedThreshold;
			}
			
			set
			{
				activatedThreshold = value;
			}
		}
		
		public float DeactivatedThreshold
		{
			get
			{
				return deactivatedThreshold;
			}
			
			set
			{
				deactivatedThreshold = value;
			}
		}

		public float AxisAmount
		{
			get
			{
				return Input.GetAxis(axisName);
			}
		}
		
		public bool Resting
		{
			get
			{
				return ( !positiveAxis && !negativeAxis );
			}
		}

		public bool Activated
		{
			get
			{
				return ( negativeAxis || positiveAxis );
			}
		}
		
		public void Update()
		{
			float axisVal = Input.GetAxis( axisName );

			axisVal *= invert ? -1 : 1;

			// Both flags are cleared every frame, so a true value lasts one Update unless the
			// repeat logic sets it again.
			positiveAxis = negativeAxis = false;

			// Example with defaults: pushing to 0.8 fires positive once; while held the timer
			// grows and fires again once it reaches 0.6 s, after which multipleTimer is set 0.015
			// s ahead, so it fires about every 0.015 s of hold time.
			if( axisVal >= activatedThreshold )
			{
				if( positiveAxisResting )
				{
					positiveAxis = true;
					positiveAxisResting = false;
				}
				else
				{
					positiveTimer += Time.smoothDeltaTime;
					
					// for repeaters: reduce if this is too crazy
					if( positiveTimer >= firstActivatedTime && positiveTimer > multipleTimer )
					{
						multipleTimer = positiveTimer + multipleActivatedTime;
						positiveAxis = true;
					}
				}
			}
			else if( positiveTimer > 0 )
			{
				positiveAxisResting = true;
				positiveTimer = 0;
				multipleTimer = 0;
			}
			
			if( axisVal <= -activatedThreshold )
			{
				if( negativeAxisResting )
				{
					negativeAxis = true;
					negativeAxisResting = false;
				}
				else 
				{
					negativeTimer += Time.smoothDeltaTime;
					
					// for repeaters: reduce if this is too crazy
					if( negativeTimer >= firstActivatedTime && negativeTimer > multipleTimer )
					{
						// multipleTimer is shared with the positive direction, and a release on
						// either side resets it.
						multipleTimer = negativeTimer + multipleActivatedTime;
						negativeAxis = true;
					}
				}
			}
			else if( negativeTimer > 0 )
			{
				negativeAxisResting = true;
				negativeTimer = 0;
				multipleTimer = 0;
			}
		}
	}
}
