// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

[System.Serializable]
public class BodyPart {
	public Mesh mesh;
	public Material mat;
	public string meshParent;
	public string meshRoot;
	public string boneNames;
}
