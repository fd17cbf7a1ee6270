/*
 * Plays an opening camera move and keeps a short history of directions. Start tweens position and
 * rotation to tweenHere and field of view from 60 to 25 over 1.25 seconds, with iTween calling
 * ZoomIn by name on each update. A three-slot buffer marks empty slots with an x of 10000.
 */
using UnityEngine;

 public class ZoomAndPinchCamera : MonoBehaviour{

    public Transform tweenHere;
    
    public Vector3 minimumPosition;
    public Vector3 maximumPosition;

    public float cameraZoomSpeed = 2;
    private Vector2 lastMousePosition; 
    public Vector2 worldUnitsPerMousePixel;
    
    private Vector2[] lastDirections = new Vector2[3];
    private Vector2 avgLastDirection = Vector2.zero;
    private bool lastFrameHadTwoTouches;
    private float lastDelta;
    private float touchdownDelta;
    private float magnitude;
	

	public float maxMagnitude = 60;

	public float flingDecayRate = 40;


    private bool downLastFrame;
    void Start(){
      
      // Marks all three slots empty before any direction is added.
      for (int i = 0; i < 3; i++) {
      	lastDirections[i] = new Vector2(10000,10000);
      }
        iTween.MoveTo(this.gameObject, tweenHere.position, 1.25f);
        iTween.RotateTo(this.gameObject, tweenHere.eulerAngles, 1.25f);
        iTween.ValueTo(this.gameObject, iTween.Hash("time", 1.25f,"from", 60, "to", 25, "onupdate", "ZoomIn", "easetype", iTween.EaseType.easeOutQuad));
    }

    void ZoomIn(float val) {
        camera.fov = val;
        ScDebug.Log(Time.time);
    }

    void Update(){
    }


    /// <summary>
    /// Fills the first empty slot; once all three are full, it shifts them down, dropping the
    /// oldest from slot 0 and putting the newest in slot 2.
    /// </summary>
    void AddLastDirection(Vector2 last) {
    	if (lastDirections[0].x == 10000) {
    		lastDirections[0] = last;
    	} else if (lastDirections[1].x == 10000) {
			lastDirections[1] = last;
		} else if (lastDirections[2].x == 10000) {
			lastDirections[2] = last;
		} else {
			lastDirections[0] = lastDirections[1];
			lastDirections[1] = lastDirections[2];
			lastDirections[2] = last;
		}
    }

    /// <summary>
    /// Averages only the filled slots: with (2,0) and (4,2) stored, it returns (3,1).
    /// </summary>
    Vector2 GetAverageLastDirection() {
    	Vector2 total = Vector2.zero;
    	int howMany = 0;
    	for (int i = 0; i < 3; i++) {
			if (lastDirections[i].x != 10000) {
				total += lastDirections[i];
				howMany ++;
			}
		}
		return total / (float) howMany;;

    }
}
