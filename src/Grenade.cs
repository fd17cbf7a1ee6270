/*
 * Grenade data: frag or flashbang behavior, inner and outer effect radii, outer damage, and a line
 * renderer.
 */
using UnityEngine;

public class Grenade : EquipmentPiece 
{
	public enum GrenadeBehavior
	{
		Frag,
		Flashbang,
	}

	public GrenadeBehavior behavior;
	
	public bool isFrozenSynapse;
	
	//Stats
	public int outerEffectRadius = 6;
	public int innerEffectRadius = 3;
	public int outerBaseDamage = 25;
	
	public LineRenderer lineRenderer;
}
