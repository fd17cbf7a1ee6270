using UnityEngine;
//Allows you to treat a path as a curve
//curve has its own coordinate system, cells transforms to curve coords
public class GridPathCurve : MonoBehaviour {
	public AnimationCurve curve;//curve has its own coordinate system, cells transforms to curve coords
	public Vector2[] cells;
	public int leftX;//left and right bounds of the curve, curve will extend past these points
	public int rightX;
	[System.NonSerialized] public float pointOnCurve;//current position from 0(left side of curve) to 1(right side of curve)
	public int nodesToDraw = 10;

	void OnDrawGizmosSelected () {
		if (curve.keys.Length < 2) {//curve has no nodes
			return;
		}
		Gizmos.color = Color.red;
		nodesToDraw = Mathf.Clamp(nodesToDraw, 2, 500);
		float[] pts = new float[nodesToDraw];
		float stepSize = ((float)rightX-leftX)/nodesToDraw;
		Gizmos.DrawLine(KeyframeToWorld(new Keyframe(leftX, curve.Evaluate(leftX))), KeyframeToWorld(new Keyframe(leftX+stepSize, curve.Evaluate(leftX+stepSize))));
		for (int i=1;i<nodesToDraw-1;i++) {
			int next = i+1;
			Gizmos.DrawLine(KeyframeToWorld(new Keyframe(leftX+stepSize*i, curve.Evaluate(leftX+stepSize*i))), KeyframeToWorld(new Keyframe(leftX+stepSize*next, curve.Evaluate(leftX+stepSize*next))));
		}
		
		float viewingArea = (float)rightX-leftX;//length of curve
		float point = pointOnCurve*viewingArea;//pointOnCurve is 0.0 to 1.0
		Gizmos.DrawWireSphere(KeyframeToWorld(new Keyframe(leftX+point, curve.Evaluate(leftX+point))), 1f);
	}
	
	
	private Vector3 KeyframeToWorld (Keyframe keyframe) {
		return new Vector3(keyframe.time, .6f, keyframe.value);
	}
		
	public void RebuildCurve () {
		curve=new AnimationCurve();
		foreach (Vector2 c in cells) {
			curve.AddKey((float)Mathf.RoundToInt(c.x), (float)Mathf.RoundToInt(c.y));
		}
		leftX=(int)curve.keys[0].time;
		rightX=(int)curve.keys[curve.keys.Length-1].time;
	}
}
