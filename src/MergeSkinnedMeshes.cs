/*
 * Rebuilds the skinned renderers for body parts on this hierarchy. MergeEm first removes the
 * SkinnedMeshRenderers on the current meshParents. Then, for each BodyPart, it finds the part's
 * parent and root transforms by name, adds a new renderer with the part's mesh and material, and
 * binds bones looked up by name under that root.
 */
using UnityEngine;

public class MergeSkinnedMeshes : MonoBehaviour {
	
	public SkinnedMeshRenderer baseMesh;
	public Mesh[] meshes;
	public Transform[] meshParents;
	public Transform[] meshRoots;
	public string[] meshRootNames;
	
	SkinnedMeshRenderer[] newSkinnedRenderers;

	
	public Material[] mats;
	
	public BodyPart[] bodyParts;
	
	public void MergeEm () {
		for (int a=0; a<meshes.Length; a++) {
			if (meshParents[a] && meshParents[a].GetComponent<SkinnedMeshRenderer>()) {
				// Removes the renderer at once, before a new one may be added to the same object
				// below.
				DestroyImmediate(meshParents[a].GetComponent<SkinnedMeshRenderer>());
			}
		}
	
		newSkinnedRenderers=new SkinnedMeshRenderer[bodyParts.Length];
		// Replaced with the transforms named by bodyParts, so the next MergeEm call clears the
		// renderers on these.
		meshParents=new Transform[bodyParts.Length];
		
		for (int a=0; a<bodyParts.Length; a++) {
			meshParents[a]=FindRecursively(transform, bodyParts[a].meshParent);
			ScDebug.Log(a+" "+meshParents[a]);
			Transform meshRoot=FindRecursively(transform, bodyParts[a].meshRoot);
			ScDebug.Log(a+" "+meshRoot);
			

			newSkinnedRenderers[a]=meshParents[a].gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
			newSkinnedRenderers[a].sharedMesh=bodyParts[a].mesh;
			ScDebug.Log(bodyParts[a].mesh.bindposes.Length);
			newSkinnedRenderers[a].sharedMaterial=bodyParts[a].mat;

			Transform[] skinnedBones = baseMesh.transform.GetComponentsInChildren<Transform>();
			// boneNames is comma-separated, and its order becomes the bones array order. For
			// example, "Hip,Spine" gives bones[0] Hip.
			newSkinnedRenderers[a].bones=GetBones(skinnedBones, meshRoot, bodyParts[a].boneNames.Split(','));
		}
	}
	
	private Transform[] GetBones (Transform[] bones, Transform root, string[] nodeNames) {
		// Each name maps to the first transform with that exact name under root, root included, in
		// GetComponentsInChildren order. A name with no match leaves a null entry.
		Transform[] newBones=new Transform[nodeNames.Length];
		ScDebug.Log(nodeNames.Length);
		for (int a=0; a<nodeNames.Length; a++) {
			Transform found=null;
			
			foreach (Transform t in root.GetComponentsInChildren(typeof(Transform))) {
				if (t.name == nodeNames[a]) {
					found=t;
					break;
				}
			}
			
			if (!found) {
				ScDebug.Log("error!! "+bones[a].name);
			}
			newBones[a]=found;
		}
		return newBones;
	}
	
	private Transform GetBoneInChildren(Transform bone, Transform root) {
		Transform retval=null;
		for (int a=0; a<root.childCount; a++) {
			if (root.GetChild(a) == bone) {
				retval=bone;
				break;
			}
			if (root.GetChild(a).childCount>0) {
				GetBoneInChildren(bone, root.GetChild(a));
			}
		}
		if (retval) {
			ScDebug.Log(retval.name);
		}
		return retval;
	}
	
	/// <summary>
	/// Searches depth-first, checking t before its children in index order, and returns the first
	/// match or null.
	/// </summary>
	public Transform FindRecursively (Transform t, string name) {
		if (t.name == name) {
			return t;
		}
		
		for (int a=0; a<t.GetChildCount(); a++) {
			Transform retval=FindRecursively(t.GetChild(a), name);
			if (retval) {
				return retval;
			}
		}
		return null;
	}
}
