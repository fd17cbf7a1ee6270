/*
 * Tints renderers by setting _Color on every material, on one object, on its direct children or
 * down a whole hierarchy; an instance picks the color from its colors array by index.
 */
using UnityEngine;

public class MetroColorizer : MonoBehaviour
{
	public int colorID;
	public Color[] colors = new Color[10];

	void Start()
	{
		// At start only the root object is tinted; its children keep their colors.
		SetColorNoRecurse(gameObject, colors[colorID]);
	}

	public void SetColor(int aColor)
	{
		SetColor(transform, colors[aColor]);
	}

	public static void SetColor(Transform aRoot, Color aColor)
	{
		SetColorNoRecurse(aRoot.gameObject, aColor);
		for (int i = 0; i < aRoot.childCount; ++i)
		{
			SetColor(aRoot.GetChild(i), aColor);
		}
	}

	public static void SetColorImmidiateChildren(Transform aParent, Color aColor)
	{
		SetColorNoRecurse(aParent.gameObject, aColor);
		for (int i = 0; i < aParent.childCount; ++i)
		{
			SetColorNoRecurse(aParent.GetChild(i).gameObject, aColor);
		}
	}

	public static void SetColorNoRecurse(GameObject aObj, Color aColor)
	{
		if (aObj.renderer)
		{
			for (int i = 0; i < aObj.renderer.materials.Length; ++i)
			{
				aObj.renderer.materials[i].SetColor("_Color", aColor);
			}
		}
	}
}
