/*
 * Swaps the renderer's whole material array between two preset sets, depending on whether the
 * object is obstructing.
 */
using UnityEngine;

public class EnvironmentalObstruction : MonoBehaviour
{
	public Material[] notObstructing;

	public Material[] obstructing;

	public void SetObstructing(bool isObstructing)
	{
		if (isObstructing)
		{
			renderer.materials = obstructing;
		}
		else
		{
			renderer.materials = notObstructing;
		}
	}
}
