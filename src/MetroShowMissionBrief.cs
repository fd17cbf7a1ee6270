using UnityEngine;

public class MetroShowMissionBrief : MonoBehaviour
{
	public bool showingBrief=false;
	public TweenColor[] fadeUp;
	public TweenColor[] fadeDown;
	public GameObject briefButton;
	public Collider briefCollider;
	
	public void fade()
	{
		if(showingBrief==true)
		{
			// Is all the way to the top, transition back down
			foreach(TweenColor tc in fadeUp)
			{
				tc.enabled=false;
			}
			foreach(TweenColor tc in fadeDown)
			{
				tc.enabled=true;
				tc.Reset();
				tc.Play(true);
			}
			briefCollider.enabled=false;
			briefButton.SetActive(true);
			showingBrief=false;
		}
		else
		{
			// Is all the way down, transition back to the top
			foreach(TweenColor tc in fadeDown)
			{
				tc.enabled=false;
			}
			foreach(TweenColor tc in fadeUp)
			{
				tc.enabled=true;
				tc.Reset();
				tc.Play(true);
			}
			briefCollider.enabled=true;
			briefButton.SetActive(false);
			showingBrief=true;
		}
	}
}
