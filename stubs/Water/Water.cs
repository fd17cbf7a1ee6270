// Stands in for Unity Standard Assets' Water script: the water component and its settings; nothing is rendered.
using UnityEngine;

public class Water : MonoBehaviour {
	public enum WaterMode { Simple = 0, Reflective = 1, Refractive = 2 }

	public WaterMode m_WaterMode = WaterMode.Refractive;
	public bool m_DisablePixelLights = true;
	public int m_TextureSize = 256;
	public float m_ClipPlaneOffset = 0.07f;
}
