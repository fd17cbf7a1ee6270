using UnityEngine;

public class EnableRendererOnPC : MonoBehaviour {
	
	public Renderer rend;
	public Water water;
	
	// Use this for initialization
	void Awake () {
#if UNITY_IPHONE || UNITY_ANDROID
		if (rend == null) {
			rend = this.renderer;
		}
		rend.enabled = false;
		if (water != null) {
			water.enabled = false;
		}
#endif		
	}
}
