/*
 * Every frame, gives all mesh vertices one colour that sweeps from unselectedColor to 60% of the
 * way to white and back over 1.2 seconds of real time.
 */
using UnityEngine;

public class GlowingCircle : MonoBehaviour
{
	public GameObject pizzaCircle;

	public MeshFilter pizzaMesh;

	public Color unselectedColor;

	public void LateUpdate()
	{
		Color[] colors = new Color[pizzaMesh.mesh.colors.Length];
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = Color.Lerp(unselectedColor, Color.white, Mathf.PingPong(Time.realtimeSinceStartup, 0.6f));
		}
		pizzaMesh.mesh.colors = colors;
	}
}
