using UnityEngine;

public class MenuBackgroundScroll : MonoBehaviour 
{
	// Update is called once per frame
	void Update ()
	{
		Vector3 p = transform.localScale;
		p = p + new Vector3(80,60,0.0f)*Time.deltaTime;
		
		if (p.x>4330)
		{
			p = p - new Vector3(330,247.5f,0.0f)*0.77777f;
		}
		
		
		transform.localScale = p;
	}
}
