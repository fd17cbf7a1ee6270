/*
 * Each LateUpdate, adds uvAnimationRate times a frame delta to a texture offset and applies it to
 * one material of the renderer while the renderer is enabled. When alwaysScroll is set, the delta
 * comes from GarnotixTimer.deltaTime instead of Time.deltaTime.
 */
using UnityEngine;

public class ScrollingUVs : MonoBehaviour {
	
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";
	public bool alwaysScroll;

	public int materialIndex;
	
	Vector2 uvOffset = Vector2.zero;
	
	void LateUpdate() 
	{
		if(alwaysScroll) {
			// The offset keeps growing while the renderer is disabled, so the scroll resumes
			// further along.
			uvOffset += ( uvAnimationRate * GarnotixTimer.deltaTime );
		} else {
			uvOffset += ( uvAnimationRate * Time.deltaTime );
		}
		if(renderer.enabled) {
			renderer.materials[materialIndex].SetTextureOffset( textureName, uvOffset );
		}
	}
}
