/*
 * Pulses the renderers' tint and top's scale together from GarnotixTimer.time. PingPong with
 * length 0.5 only reaches 0.5, so the tint goes from gray to halfway toward white and the scale
 * from 1 to 1.5. Each cycle lasts one unit of GarnotixTimer.time.
 */
using UnityEngine;

public class PulsingRotationNode : MonoBehaviour
{
	public Renderer[] renderers;
	public Transform top;

	// Update is called once per frame
	void Update ()
	{
		foreach (Renderer r in renderers)
		{
			r.material.SetColor("_TintColor",Color.Lerp(Color.gray, Color.white, Mathf.PingPong(GarnotixTimer.time, 0.5f)));
		}
		top.localScale = Vector3.one * Mathf.Lerp(1, 2, Mathf.PingPong(GarnotixTimer.time, 0.5f));
	}
}
