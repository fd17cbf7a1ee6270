/*
 * Shows a window into a material's texture on a quad fitted inside a sliced sprite's border. Awake
 * builds the child quad and its mesh, and ProcessUVs fills the UVs for both Awake and Update.
 * Recomputing them every frame lets scale and sourceCenter change live.
 */
using UnityEngine;

public class PCRenderCamReceiver : MonoBehaviour {
	UISlicedSprite slicedSprite;
	public float scale = 0.25f;
	public Vector2 sourceCenter;
	float aspectRatio;
	
	
	//renderer
	Renderer funRenderer;

	//MeshFilter
	MeshFilter funFilter;
	
	// Use this for initialization
	void Awake () 
	{
		slicedSprite = GetComponent<UISlicedSprite>();
		
		//Create a quad child, scale according to border
		GameObject funQuad = new GameObject("Yeah!");
		funQuad.transform.parent = this.transform;
		funQuad.AddComponent<MeshRenderer>();
		funQuad.AddComponent<MeshFilter>();
		
		funRenderer = funQuad.renderer;
		funFilter = funQuad.GetComponent<MeshFilter>();
		
		funQuad.transform.localPosition = new Vector3(0.5f, -0.5f, -0.5f);
		Vector4 border = slicedSprite.border;
		// Shrinks the quad by the border widths, e.g. sprite width 200 with 10 on each side gives
		// 180 / 200 = 0.9.
		funQuad.transform.localScale = new Vector3((this.transform.localScale.x - (border.x + border.z)) / this.transform.localScale.x , (this.transform.localScale.y - (border.y + border.w)) / this.transform.localScale.y, 1);
		
		// Width over height of the quad as it appears, so the UV window keeps that aspect and the
		// texture is not stretched.
		aspectRatio = (this.transform.localScale.x * funQuad.transform.localScale.x) / (this.transform.localScale.y *funQuad.transform.localScale.y);
		Mesh m = new Mesh();
		Vector3[] verts = new Vector3[4];
		Vector2[] uvs = new Vector2[4];
		int[] tris = new int[6];
		
		verts[0] = new Vector3(-0.5f,-0.5f,0);
		verts[1] = new Vector3(-0.5f,0.5f,0);
		verts[2] = new Vector3(0.5f,-0.5f,0);
		verts[3] = new Vector3(0.5f,0.5f,0);
		
		ProcessUVs (out uvs);
		
		// Two triangles, 0-1-2 and 1-3-2, cover the quad.
		tris[0] = 0;
		tris[1] = 1;
		tris[2] = 2;
		tris[3] = 1;
		tris[4] = 3;
		tris[5] = 2;
		
		m.vertices = verts;
		m.uv = uvs;
		m.triangles = tris;
		
		funFilter.sharedMesh = m;
		funRenderer.sharedMaterial = funMaterial;
		
		Debug.Log( this.name + " " + slicedSprite.border);
	}
	
	void Update()
	{
		Mesh m = funFilter.sharedMesh;
		Vector2[] uvs = new Vector2[4];
		
		ProcessUVs (out uvs);
		m.uv = uvs;
		
		funFilter.sharedMesh = m;
	}
	
	void ProcessUVs( out Vector2[] uvs )
	{
		// The UV window is scale tall and scale * aspectRatio wide around sourceCenter; e.g. scale
		// 0.25, aspect 2 and center (0.5, 0.5) span u 0.25 to 0.75 and v 0.375 to 0.625.
		Vector2 size = new Vector2(scale * aspectRatio, scale) * 0.5f;
		uvs = new Vector2[4];
		
		uvs[0] = new Vector2(sourceCenter.x - size.x, sourceCenter.y - size.y);
		uvs[1] = new Vector2(sourceCenter.x - size.x, sourceCenter.y + size.y);
		uvs[2] = new Vector2(sourceCenter.x + size.x, sourceCenter.y - size.y);
		uvs[3] = new Vector2(sourceCenter.x + size.x, sourceCenter.y + size.y);
	}
	
	public Material funMaterial;
}
