// Stands in for the SkinnedMeshTools utility: copies an object's skinned meshes onto a rigged character, binding each to the character's bones of the same names.
using System.Collections.Generic;
using UnityEngine;

public class SkinnedMeshTools {
	// one new child of root for each SkinnedMeshRenderer under obj (named as its source); obj itself is left as it is
	public static List<GameObject> AddSkinnedMeshTo(GameObject obj, Transform root) {
		List<GameObject> result = new List<GameObject>();
		foreach (SkinnedMeshRenderer source in obj.GetComponentsInChildren<SkinnedMeshRenderer>()) {
			GameObject copy = new GameObject(source.gameObject.name);
			copy.layer = source.gameObject.layer;
			copy.transform.parent = root;
			copy.transform.localPosition = Vector3.zero;
			copy.transform.localRotation = Quaternion.identity;
			copy.transform.localScale = Vector3.one;
			SkinnedMeshRenderer smr = copy.AddComponent<SkinnedMeshRenderer>();
			smr.sharedMesh = source.sharedMesh;
			smr.sharedMaterials = source.sharedMaterials;
			smr.localBounds = source.localBounds;
			Transform[] bones = source.bones ?? new Transform[0];
			Transform[] mapped = new Transform[bones.Length];
			for (int i = 0; i < bones.Length; i++) {
				mapped[i] = bones[i] == null ? null : FindByName(root, bones[i].name);
			}
			smr.bones = mapped;
			result.Add(copy);
		}
		return result;
	}

	static Transform FindByName(Transform t, string name) {
		if (t.name == name) return t;
		for (int i = 0; i < t.childCount; i++) {
			Transform found = FindByName(t.GetChild(i), name);
			if (found != null) return found;
		}
		return null;
	}
}
