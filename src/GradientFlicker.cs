using UnityEngine;

public class GradientFlicker : MonoBehaviour {
	
	private Renderer r;
	
	public Color upperBound = new Color(.5f, .5f, .5f, .5f);
	public Color lowerBound = new Color(.5f, .5f, .5f, .2f);
	public float bounceTime = .1f;

	// Use this for initialization
	void Awake () {
		r = this.renderer;
	}
	
	// Update is called once per frame
	void Update () {
		if (r.enabled) {
			r.material.SetColor("_TintColor", Color.Lerp(upperBound, lowerBound, Mathf.PingPong(Time.time / bounceTime, 1)));
		}
	}
}
