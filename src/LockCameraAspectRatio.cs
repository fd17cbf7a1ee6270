/*
 * Resizes this camera's viewport rect to keep the targetWidth:targetHeight ratio, using bars on
 * the top and bottom or on the sides. Update recomputes it whenever the screen size changes.
 */
using UnityEngine;

public class LockCameraAspectRatio : MonoBehaviour {
	private Camera thisCam;
	private float targetaspect;
	private float screenWidth, screenHeight;
	public float targetWidth = 16;
	public float targetHeight = 9;
	// Use this for initialization
	void Start () {
		thisCam = this.GetComponent<Camera>();
		targetaspect = targetWidth/targetHeight;
		lockRatio();
	}
	
	// Update is called once per frame
	void Update () {
		if (screenHeight != Screen.height || screenWidth != Screen.width) {
			lockRatio();
		}
	}
	
	private void lockRatio() {
		screenHeight = Screen.height;
		screenWidth = Screen.width;
		float aspect = (float)Screen.width/(float)Screen.height;

		//scale height
		float scaleheight = aspect / targetaspect;
       
		// With a 16:9 target, a 4:3 screen gives 1.333/1.778 = 0.75, so the view fills 75% of the
		// height with 12.5% bars above and below. A wider screen takes the else branch and narrows
		// the width instead.
		if (scaleheight < 1.0f)
		{
			//re-position
			Rect rect = thisCam.rect;
			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;
			thisCam.rect = rect;
		}
		else
		{
			//scale width
			float scalewidth = 1.0f / scaleheight;

			Rect rect = thisCam.rect;
			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;
			thisCam.rect = rect;
		}


	}
}
