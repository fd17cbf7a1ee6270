/*
 * Overwrites the first four UVs of this object's mesh once at Start, using uv1 to uv4 shifted by
 * bottomLeft. The defaults cover a one-third tile of the texture.
 */
using UnityEngine;

public class UVMagic : MonoBehaviour
{
	public Vector2 uv1 = new Vector2(0.0f, 0.33f);
	public Vector2 uv2 = new Vector2(0.33f, 0.0f);
	public Vector2 uv3 = new Vector2(0.0f, 0.0f);
	public Vector2 uv4 = new Vector2(0.33f, 0.33f);
	
	public Vector2 bottomLeft = new Vector2(0, 0);
	
	void Start () 
	{
	    Mesh mesh = GetComponent<MeshFilter>().mesh;

		//assign array with defined size to equal length to mesh.uv array
		Vector2[] newUVS = new Vector2[mesh.uv.Length];
	
	    newUVS[0] = uv1;
		newUVS[1] = uv2;
		newUVS[2] = uv3;
	    newUVS[3] = uv4;
	
		// For example, bottomLeft (0.33, 0) shifts uv1 to (0.33, 0.33), which selects the next
		// tile to the right.
		for (int i = 0; i < 4; ++i)
		{
		    newUVS[i] += bottomLeft;		
		}
		
		mesh.uv = newUVS;
	}

	void Update () 
	{
		
	}
	
	void OnDrawGizmos() 
	{
		
	}
}
