/*
 * Helmet gear holding a face material override, flags that hide hair, neck or accessories, and a
 * non-skinned mesh alternative.
 */
using UnityEngine;

public class Helmet : Gear
{
    public string faceMaterialOverride = string.Empty;

    public bool disableAccessories;
    public bool disableScalpHair;
    public bool disableFaceHair;
    public bool disableNeck;
    public bool disableFaceAccessories;

	public bool isSkinnedMesh;
	public GameObject nonSkinnedMeshObject;
}
