/*
 * Pooled path-node visual that swaps between idle and active materials and shows or hides its
 * renderers. Each change applies to this object and to every PathNodeGraphic found beneath it, and
 * a Compass, if assigned, is ticked with rotation values.
 */
using UnityEngine;

public class PathNodeGraphic : PooledObject
{
	public enum NodeType
	{
		EndPoint,
		CornerPoint,
		StraightPath
	}

	public PathNodeGraphic.NodeType nodeType;

	public Material activeMaterial;

	public Material idleMaterial;

	public Compass rotationCompass;

	public int frameIndex = -1;

	public void SetActive(bool isActive)
	{
		if (renderer != null)
		{
			renderer.material = ((!isActive) ? idleMaterial : activeMaterial);
		}
		// GetComponentsInChildren also returns this component, so the object itself is visited
		// here as well as its children.
		PathNodeGraphic[] nodeGraphics = GetComponentsInChildren<PathNodeGraphic>();
		foreach (PathNodeGraphic pathNodeGraphic in nodeGraphics)
		{
			if (pathNodeGraphic.renderer != null)
			{
				pathNodeGraphic.renderer.material = ((!isActive) ? pathNodeGraphic.idleMaterial : pathNodeGraphic.activeMaterial);
			}
		}
	}

	public void SetEnabled(bool isEnabled)
	{
		if (renderer != null)
		{
			renderer.enabled = isEnabled;
		}
		PathNodeGraphic[] nodeGraphics = GetComponentsInChildren<PathNodeGraphic>();
		foreach (PathNodeGraphic pathNodeGraphic in nodeGraphics)
		{
			if (pathNodeGraphic.renderer != null)
			{
				pathNodeGraphic.renderer.enabled = isEnabled;
			}
		}
		// When shown, the compass is ticked once with zero rotation and zero previous rotation.
		if (isEnabled)
		{
			Tick();
		}
	}

	public void Tick()
	{
		// The bool cast is Unity's existence check, so an unassigned or destroyed compass is
		// skipped.
		if ((bool)rotationCompass)
		{
			rotationCompass.Tick(0f, 0f);
		}
	}

	public void Tick(float rot, float previousRot)
	{
		if ((bool)rotationCompass)
		{
			rotationCompass.Tick(rot, previousRot);
		}
	}
}
