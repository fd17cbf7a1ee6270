/*
 * Draws a ribbon between two transforms as they move. Initialize replaces any earlier ribbon
 * object and records the first pair of positions. Each Update then adds the current pair and
 * rebuilds a strip of quads from all pairs so far. Growth stops after timeToRun seconds, and the
 * last mesh stays.
 */
using UnityEngine;
using System.Collections.Generic;

public class DuctTape : MonoBehaviour {
	public Material material;
	[System.NonSerialized] public MeshFilter meshFilter;
	
	public Transform topPoint;
	public Transform bottomPoint;
	
	public float timeToRun=0.5f;
		
	[System.NonSerialized] public bool initialized=false;
		
	private float startTime;
	private List<Vector3> topPoints;
	private List<Vector3> bottomPoints;
		
	public void Initialize() {
		// Calling Initialize again destroys the previous ribbon object, so only one exists.
		if (meshFilter) {
			Destroy(meshFilter.gameObject);
		}
		
		initialized=true;
		startTime=Time.time;
		topPoints=new List<Vector3>();
		bottomPoints=new List<Vector3>();
		
		topPoints.Add(topPoint.position);
		bottomPoints.Add(bottomPoint.position);
		
		GameObject go=new GameObject("aaaa");
		go.layer=10;
		go.AddComponent( typeof( MeshFilter ) );
		meshFilter=go.GetComponent<MeshFilter>();
		meshFilter.mesh=new Mesh();
		go.AddComponent( typeof( MeshRenderer ) );
		go.renderer.material=material;
	}

	public void Update() {
		if (!initialized) {
			return;
		}
				
		meshFilter.mesh.Clear();
		Mesh m=new Mesh();
		
		topPoints.Add(topPoint.position);
		bottomPoints.Add(bottomPoint.position);
		
		Vector3[] verts=new Vector3[topPoints.Count*2];
		Vector2[] uv=new Vector2[topPoints.Count*2];
		// With n pairs there are n-1 quads of two triangles each, so 3 pairs give 12 indices.
		int[] tri=new int[(topPoints.Count-1)*6];
		
		int next=0;
		for (int a=0; a<topPoints.Count*2; a+=2) {
			uv[a]=new Vector2(0, next);
			uv[a+1]=new Vector2(1, next);
			
			verts[a]=topPoints[a/2];
			verts[a+1]=bottomPoints[a/2];
			
			// V alternates 0,1,0, so the texture repeats once per segment.
			next=(next==0) ? 1 : 0;
		}
		
		int v=0;
		// Vertex v is a top point and v+1 its bottom point; each quad joins pair v/2 to the next
		// pair.
		for (int a=0; a<tri.Length; a+=6) {
			tri[a]=v;
			tri[a+1]=v+1;
			tri[a+2]=v+3;
			
			tri[a+3]=v;
			tri[a+4]=v+3;
			tri[a+5]=v+2;
			v+=2;
		}
		
		m.vertices=verts;
		m.uv=uv;
		m.triangles=tri;
		
		m.RecalculateNormals();
		meshFilter.mesh=m;
		
		if (Time.time-startTime > timeToRun) {
			initialized=false;
		}
	}
	
	public void OnDrawGizmosSelected () {
		Gizmos.color=Color.magenta;
		if (topPoint && bottomPoint) {
			Gizmos.DrawLine(topPoint.position, bottomPoint.position);
		}
	}
}
