/*
 * Drives a legacy Animation component from two state enums, which SetAnimState and
 * SetCharacterState store. Update picks a clip from the pair every frame. Only Standing with Idle
 * or Shooting maps to a clip, so every other combination leaves the current clip playing.
 */
using System;
using UnityEngine;

public class CharacterAnimation : MonoBehaviour
{
	public enum GarnotixCharacterState
	{
		Standing,
		Crouching,
		CrouchWalking,
		Running,
		Walking
	}
	
	public enum GarnotixAnimState
	{
		Idle,
		Shooting,
		ThrowingGrenade,
		DyingOrDead,
		Reloading,
		CannedAnimation
	}
	
	[NonSerialized]
	public Animation myAnim;
	
	/// <summary>
	/// animation state for characters and combatants
	/// </summary>
	public GarnotixAnimState animState;
	public GarnotixCharacterState characterState;
	public float turnDir;
		
	private void Awake()
	{
		// Stops the component's automatic clip so nothing plays until Update chooses one.
		animation.Stop();
		myAnim = animation;
	}
	
	private void Update()
	{
		
		if (characterState == GarnotixCharacterState.Standing)
		{
			if (animState == GarnotixAnimState.Idle)
			{
				// CrossFade is called again every frame while the states hold, each time targeting
				// the same clip with a 0.3 s blend.
				myAnim.CrossFade("CHAR_ANIM_PLAYER_stand_idle",0.3f);
			}
			else if (animState == GarnotixAnimState.Shooting)
			{
				myAnim.CrossFade("CHAR_ANIM_PLAYER_stand_shoot_M4",0.3f);
			}
		}
		
		else if (characterState == GarnotixCharacterState.Crouching) {}
		else if (characterState == GarnotixCharacterState.CrouchWalking) {}
		else if (characterState == GarnotixCharacterState.Running) {}
		else if (characterState == GarnotixCharacterState.Walking) {}
	}
	

	
	/// <summary>
	/// The setters only record the state; the clip change happens on the next Update.
	/// </summary>
	public void SetAnimState(GarnotixAnimState _state)
	{
		animState = _state;
	}
	
	public void SetCharacterState(GarnotixCharacterState _state)
	{
		characterState = _state;
	}
	
	public void BeenShot()
	{
			
	}
	
	public void Reload()
	{
		
	}
	
	public void ThrowGrenade()
	{
		
	}
	
	public void DeathAnimation()
	{
		
	}
	
}
