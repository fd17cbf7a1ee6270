/*
 * Recursive helpers over a transform hierarchy: named descendant lookup, component lookup by name,
 * combined renderer bounds, layer propagation and component collection.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MetroHelper
{
	public static Transform GetChild(Transform aParent, string aName)
	{
		// Direct children are checked first; after that, each child's subtree is searched in child
		// order, and null is returned when nothing matches.
		Transform transform = aParent.FindChild(aName);
		if (transform != null)
		{
			return transform;
		}
		for (int i = 0; i < aParent.childCount; i++)
		{
			transform = MetroHelper.GetChild(aParent.GetChild(i), aName);
			if (transform != null)
			{
				return transform;
			}
		}
		return null;
	}

	public static T GetComponent<T>(Transform aRoot, string aName) where T : Component
	{
		Transform child = MetroHelper.GetChild(aRoot, aName);
		if (child == null)
		{
			return (T)((object)null);
		}
		T component = child.gameObject.GetComponent<T>();
		return component;
	}

	public static Bounds GetChildBounds(Transform aRoot)
	{
		// The first renderer seeds the bounds so the origin is not included; with no renderers,
		// the default zero-size bounds is returned.
		Bounds result = default(Bounds);
		Renderer[] renderers = aRoot.transform.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			Renderer renderer = renderers[i];
			if (i == 0)
			{
				result = renderer.bounds;
			}
			else
			{
				result.Encapsulate(renderer.bounds);
			}
		}
		return result;
	}

	public static void SetChildLayers(Transform aRoot, int aLayer)
	{
		aRoot.gameObject.layer = aLayer;
		for (int i = 0; i < aRoot.childCount; i++)
		{
			MetroHelper.SetChildLayers(aRoot.GetChild(i), aLayer);
		}
	}

	/// <summary>
	/// Collects components in pre-order, the root's own component first and then each child's
	/// subtree in order.
	/// </summary>
	public static List<T> GetComponents<T>(Transform aRoot) where T : Component
	{
		List<T> components = new List<T>();
		T component = aRoot.gameObject.GetComponent<T>();
		if (component != null)
		{
			components.Add(component);
		}
		for (int i = 0; i < aRoot.childCount; i++)
		{
			components.AddRange(MetroHelper.GetComponents<T>(aRoot.GetChild(i)));
		}
		return components;
	}
}
