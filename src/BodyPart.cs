using UnityEngine;

//one skinned mesh that MergeSkinnedMeshes puts on a character's skeleton: what to draw, where, and on which bones
[System.Serializable]
public class BodyPart {
	public Mesh mesh;
	public Material mat;
	public string meshParent;
	public string meshRoot;
	public string boneNames;
}
