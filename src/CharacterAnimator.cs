/*
 * Clamps speed to 0–1 and direction to ±180 each frame, then passes both to the Animator with
 * damping times of 0.1 s and 0.3 s.
 */
using UnityEngine;

public class CharacterAnimator : MonoBehaviour
{
	public float speed;
	
	public float direction;
	
	public Animator animator;
	
	// Update is called once per frame
	void Update ()
	{
		speed = Mathf.Clamp(speed , 0, 1);
		direction = Mathf.Clamp(direction, -180 , 180);
		
		animator.SetFloat("speed", speed, 0.1f, Time.deltaTime);
		animator.SetFloat("direction", direction, 0.3f, Time.deltaTime);
		
	}
}
