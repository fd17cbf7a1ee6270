/*
 * Draws an experience bar as two quads in one mesh. SetXpBar turns the old and new experience
 * totals into a level and a bar fraction with Statistics.barPoints. It then splits the bar into an
 * already-filled part and a newly gained part and calls Draw. Draw writes eight vertices, their
 * colors and twelve triangle indices into the MeshFilter's shared mesh. That mesh is created in
 * Start or on the first SetXpBar call, so Draw relies on one of them having run first.
 */
using UnityEngine;

public class AARFunBar : MonoBehaviour {
	
	private MeshFilter filter;
	public float percentageFilled;
	public float percentageLeveled;
	public Color leftFill;
	public Color rightFill;
	public Color levelFill;
	public float maxWidth = 163.6652f;
	public float height = 16;
	
	/// <summary>
	/// Stays at -1 until the first SetXpBar call, then keeps the highest level seen so each
	/// level-up is reported once.
	/// </summary>
	private int lastLevel = -1; //flag to make sure for level progress
	
	// Use this for initialization
	void Start () {
		if(!filter) {
			filter = GetComponent<MeshFilter>();
			filter.sharedMesh = new Mesh();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public bool SetXpBar(int prevExperience, int newExperience) {
		
		if(!filter) {
			filter = GetComponent<MeshFilter>();
			filter.sharedMesh = new Mesh();
		}
		bool didLevel = false;
		int currLevel;
		int nextLevel;
		float currBarProgress;
		float nextBarProgress;
		Statistics.barPoints(prevExperience, out currLevel, out currBarProgress);
		Statistics.barPoints(newExperience, out nextLevel, out nextBarProgress);
		//AARController handles the counting and leveling based on single points,
		  //but this class takes care of calculating the actual bar (through percentageFilled and percentageLeveled)
		  
		if(lastLevel == -1) {
			// The first call only records the level, so opening the bar at an existing level does
			// not count as leveling up.
			lastLevel = nextLevel;
		} else if(nextLevel > lastLevel) {
			lastLevel = nextLevel;
			didLevel = true;
		}
		
		// If barPoints gives level 3 at 0.4 before and level 3 at 0.7 after, the bar shows 0.4
		// filled plus 0.3 gained. If the level changed, the old progress is dropped and the whole
		// 0.7 shows as gained.
		if(currLevel == nextLevel) {
			percentageFilled = currBarProgress;
			percentageLeveled = nextBarProgress - currBarProgress;
		} else {
			percentageFilled = 0;
			percentageLeveled = nextBarProgress;
		}
		Draw();
		return didLevel;
	}
	
	public void Draw() {
		Vector3[] vertices = new Vector3[8];
		Vector2[] uv = new Vector2[8];
		Color[] colors = new Color[8];
		int[] faceIndex = new int[12];
		
		//Setup Fill Bar
		for(var i=0; i<8; i++) {
			// With every UV at zero, each vertex samples the same texel, so the look comes from
			// the vertex colors.
			uv[i] = Vector2.zero;
		}
		//Vertices
		vertices[0] = new Vector3(0, -height*0.5f, 0);
		vertices[1] = new Vector3(0, height*0.5f, 0);
		// The right edge is maxWidth times the fraction, so 0.5 gives 81.83. The quad is centred
		// vertically on the origin.
		vertices[2] = new Vector3(maxWidth*percentageFilled, height*0.5f, 0);
		vertices[3] = new Vector3(maxWidth*percentageFilled, -height*0.5f, 0);
		
		//Colors
		colors[4] = colors[5] = leftFill;
		colors[6] = colors[7] = rightFill;
		
		//Triangles
		faceIndex[0] = 0;
		faceIndex[1] = 1;
		faceIndex[2] = 2;
		faceIndex[3] = 0;
		faceIndex[4] = 2;
		faceIndex[5] = 3;
		
		
		//Setup Level Bar
		vertices[4] = new Vector3(maxWidth*percentageFilled, -height*0.5f, 0);
		vertices[5] = new Vector3(maxWidth*percentageFilled, height*0.5f, 0);
		vertices[6] = new Vector3(maxWidth*percentageFilled + maxWidth*percentageLeveled, height*0.5f, 0);
		vertices[7] = new Vector3(maxWidth*percentageFilled + maxWidth*percentageLeveled, -height*0.5f, 0);
		
		//Colors
		colors[0] = colors[1] = colors[2] = colors[3] = levelFill;
		
		//Triangles
		faceIndex[6] = 4;
		faceIndex[7] = 5;
		faceIndex[8] = 6;
		faceIndex[9] = 4;
		faceIndex[10] = 6;
		faceIndex[11] = 7;
		
		//Apply
		filter.sharedMesh.vertices = vertices;
		filter.sharedMesh.uv = uv;
		filter.sharedMesh.colors = colors;
		filter.sharedMesh.triangles = faceIndex;
	}
}
