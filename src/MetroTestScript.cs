/*
 * Starts from Awake and scrolls the shared slider through a fixed sequence of panels five seconds
 * apart, then loads the scene SCN_OFF_BLD_01.
 */
using UnityEngine;
using System.Collections;

public class MetroTestScript : MonoBehaviour {
	
	public void Awake()
	{
		Debug.Log("Started sliding");
		StartCoroutine(Slide());
	}
	
	/// <summary>
	/// Every step goes through MetroUISlider.Instance, so that instance must exist by the first
	/// scroll, five seconds after Awake, and each named panel must exist for its scroll to move
	/// anything.
	/// </summary>
	private IEnumerator Slide()
	{
		yield return new WaitForSeconds(5.0f);
		
		MetroUISlider.Instance.ScrollTo("MarketPanel");
		Debug.Log("Sliding MarketPanel");
		yield return new WaitForSeconds(5.0f);
		
		MetroUISlider.Instance.ScrollTo("MarketWeaponsPanel");
		yield return new WaitForSeconds(5.0f);
		
		MetroUISlider.Instance.ScrollTo("GunDetailsTabPanel0");
		yield return new WaitForSeconds(5.0f);
		
		MetroUISlider.Instance.ScrollTo("GunDetailsTabPanel11");
		yield return new WaitForSeconds(5.0f);
		
		MetroUISlider.Instance.ScrollTo("CampaignPanel");
		yield return new WaitForSeconds(5.0f);
		
		MetroUISlider.Instance.ScrollTo("KabulMissionsTabPanel1");
		yield return new WaitForSeconds(5.0f);
		
		Application.LoadLevel("SCN_OFF_BLD_01");
	}
	
}
