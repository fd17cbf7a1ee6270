/*
 * Registers with CutsceneShaders while alive; ToggleEnabled zeroes the shared material's
 * _Intensity to hide the glow and later restores the remembered value.
 */
using UnityEngine;

public class DoorGlow : MonoBehaviour, IToggleShader
{
	private float mIntensity;

	private void Start()
	{
		CutsceneShaders.Instance.AddToggleObject(this);
		mIntensity = renderer.sharedMaterial.GetFloat("_Intensity");
	}

	private void OnDestroy()
	{
		CutsceneShaders.Instance.RemoveToggleObject(this);
	}

	public void ToggleEnabled(bool aEnable)
	{
		if (!aEnable)
		{
			// Skipping a zero reading keeps the stored intensity when disabling twice in a row.
			if (renderer.sharedMaterial.GetFloat("_Intensity") != 0.0f)
				mIntensity = renderer.sharedMaterial.GetFloat("_Intensity");
			renderer.sharedMaterial.SetFloat("_Intensity", 0.0f);
		}
		else
		{
			renderer.sharedMaterial.SetFloat("_Intensity", mIntensity);
		}
	}
}
