/*
 * Sweeps the local yaw back and forth between lowerBound and upperBound, with a random phase for
 * each instance so cameras don't move in step.
 */
using System;
using UnityEngine;

public class SecCam : MonoBehaviour
{
	public float lowerBound = -20f;

	public float upperBound = 20f;

	public float speed = 3f;

	private float range;

	private float randOffset;

	private void Start()
	{
		range = upperBound - lowerBound;
		randOffset = UnityEngine.Random.Range(0f, 1f);
	}

	private void Update()
	{
		// PingPong runs 0 to 1 and back, taking 1/speed seconds each way. With the defaults, num
		// 0.5 gives a yaw of -20 + 0.5 × 40 = 0.
		float num = Mathf.PingPong((Time.time + randOffset) * speed, 1f);
		transform.localEulerAngles = new Vector3(0f, lowerBound + num * range, 0f);
	}
}
