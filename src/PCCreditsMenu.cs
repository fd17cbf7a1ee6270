/*
 * Scrolls the credits text upward at 50 units per second from y = -300 and restarts once it passes
 * 6444. One pass takes about 135 seconds.
 */
using UnityEngine;

public class PCCreditsMenu : PCMenu 
{
	public Transform creditsText;
	
	void OnEnable()
	{
		creditsText.transform.localPosition = new Vector3( -690, -300, 92 );
	}
	void Update()
	{
		// The movement is scaled by Time.deltaTime, so the speed does not depend on frame rate.
		creditsText.transform.localPosition = new Vector3( -690, creditsText.transform.localPosition.y + Time.deltaTime * 50, 92 );
		
		if ( creditsText.transform.localPosition.y > 6444 )
			creditsText.transform.localPosition = new Vector3( -690, -300, 92 );
	}
}
