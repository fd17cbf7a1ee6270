/*
 * Equipment piece tied to a parent gun, holding hand-grip and muzzle-flash transforms, colour
 * options with a default, a fire-sound override, a local offset and accuracy, noise, power and
 * fire-rate modifiers.
 */
using UnityEngine;

public class GunAttachment : EquipmentPiece
{
	public Gun gunParent;
	
	public Transform leftHandGrip;
	public Transform muzzleFlashPos;
	
	public Color[] colorOptions;
	public string fireSoundOverride;
	public Vector3 localOffset = Vector3.zero;
	
	public int accuracyModifier = 1;
	public float noiseModifier = 1f;
	public float powerModifier = 1f;
	public float timeBetweenShotsModifier = 1f;
	
	public Color defaultColor;
	public string defaultSwatchIcon;
}
