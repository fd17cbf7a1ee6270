/*
 * Keeps a second, outline material on this renderer and offsets it according to the camera's
 * position. Start takes the game camera and registers with CutsceneShaders; OnDestroy unregisters.
 * Each LateUpdate sets _Offset on material slot 1. DisableOverlay drops that slot and turns the
 * component off, and ToggleEnabled shows or hides the outline through _Render.
 */
using UnityEngine;

public class OutlineFix : MonoBehaviour, IToggleShader
{
	private GameObject mainCamera;

	private Material outlineMaterial;

	public float minZOffset = 0.4f;

	public float maxZOffset = 1.4f;

	private void Start()
	{
		mainCamera = GameManager.m.gameCamera.gameObject;
		if (mainCamera == null)
		{
			UnityEngine.MonoBehaviour.print("Main Camera not found!");
		}
		if (!gameObject.renderer.materials[1].HasProperty("_Offset"))
		{
			UnityEngine.MonoBehaviour.print("Material does not have _Offset property, not an outline material?");
		}
		CutsceneShaders.Instance.AddToggleObject(this);
	}

	private void OnDestroy()
	{
		CutsceneShaders.Instance.RemoveToggleObject(this);
	}

	private void LateUpdate()
	{
		// The distance uses only x and y, so it measures how far the camera is from the world Z
		// axis.
		float num = Mathf.Sqrt(mainCamera.transform.position.x * mainCamera.transform.position.x + mainCamera.transform.position.y * mainCamera.transform.position.y);
		// renderer.materials returns a copy of the array, so the changed array is assigned back.
		Material[] materials = gameObject.renderer.materials;
		// Lerp clamps t, so any distance of 1 or more gives maxZOffset. For example, a camera at
		// (0.3, 0.4) gives t 0.5 and an offset of 0.4 + 0.5 × 1.0 = 0.9.
		materials[1].SetFloat("_Offset", Mathf.Lerp(minZOffset, maxZOffset, num));
		gameObject.renderer.materials = materials;
	}

	public void DisableOverlay()
	{
		Material[] materials = gameObject.renderer.materials;
		// After this the renderer has one material, and disabling the component stops LateUpdate
		// from indexing slot 1.
		gameObject.renderer.materials = new Material[1]
		{
			materials[0]
		};
		enabled = false;
	}

	public void ToggleEnabled(bool enable)
	{
		Material[] materials = gameObject.renderer.materials;
		// 1 shows the outline and 0 hides it.
		materials[1].SetFloat("_Render", ((!enable) ? 0.0f : 1.0f));
		gameObject.renderer.materials = materials;
	}
}
