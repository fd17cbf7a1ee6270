/*
 * One selectable squad portrait. MetroSquadSelect calls showSelected and showUnselected, which
 * move the portrait forward to z -100 or back to its original z. They also toggle its collider, so
 * the selected portrait can't be clicked again. Update eases a 0–1 blend toward the selection
 * state to brighten the tint and enlarge the scale. A click while the slider is idle asks
 * MetroSquadSelect to select this portrait.
 */
using UnityEngine;

public class SquadSelectGuy : MonoBehaviour
{
	public bool hideIfIAPsDisabled = false;
	
	public MetroSquadSelect squadSelect;
	
	public UITexture myTexture;
	
	public int mySquadID;
	
	public bool selected = false;
	
	float lerpy = 0.0f;
	
	private float oldZ;
	
	/// <summary>
	/// oldZ is captured by whichever of Awake, showSelected or showUnselected runs first, before
	/// any move to -100. MetroSquadSelect.Awake can call the show methods before this Awake has
	/// run.
	/// </summary>
	private bool initialized = false;
	
	private void Awake()
	{
		if (!initialized)
		{
			oldZ = transform.localPosition.z;
			
			initialized = true;
		}
	}
	
	public void showSelected()
	{
		
		if(!initialized)
		{
			initialized = true;
			
			oldZ = this.transform.localPosition.z;
		}
		
		selected = true;
		collider.enabled = false;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -100);
		
	}
	
	public void showUnselected()
	{
		
		if(!initialized)
		{
			initialized = true;
			
			oldZ = transform.localPosition.z;
		}
		
		selected = false;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, oldZ);
		collider.enabled = true;
	}
	
	
	void Update()
	{
		if (selected)
		{
			// Moves at 5 per second, so a full fade takes 0.2 s.
			lerpy = Mathf.MoveTowards(lerpy, 1.0f, Time.deltaTime*5);
		}
		else
		{
			lerpy = Mathf.MoveTowards(lerpy, 0.0f, Time.deltaTime*5);
		}
		
		myTexture.material.color = Color.Lerp(new Color(0.5f,0.5f,0.5f,0.5f),Color.white,lerpy);
		
		float minS = 360;
		float maxS = 380;
		
		// Squads 2, 6 and 7 scale from 380 to 400 instead of from 360 to 380.
		if (mySquadID == 2 || mySquadID == 6 || mySquadID == 7)
		{
			maxS = 400;
			minS = 380;
		}
		
		float s = Mathf.Lerp(minS,maxS,lerpy);
		
		transform.localScale = new Vector3(s,s,1.0f);
	}
	
	
    void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling())
			squadSelect.selectGuy(this);
	}   
}
