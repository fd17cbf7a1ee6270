/*
 * Shows a gun's accuracy, fire rate, weight and damage as four bars, each with an X scale that is
 * a fraction of a full length. Animate first shrinks the bars to a sliver. It then tweens each bar
 * to its value with iTween after a staggered delay, and 1.2 seconds later turns on live updating.
 * From then on, Update eases the bars toward the gun's current modified stats every frame. Init
 * captures the full lengths, so it has to run before the bars are sized; Animate calls it on first
 * use.
 */
using UnityEngine;
using System.Collections;

public class MainMenu_GunStatsBox : MonoBehaviour
{	public Transform accuracyBar;
	public Transform rofBar;
	public Transform weightBar;
	public Transform damageBar;
	
	public Gun gunToAnimate;
	
	/// <summary>
	/// Full bar length, read from the accuracy bar's starting X scale and also used for the fire
	/// rate and weight bars.
	/// </summary>
	private float barScaleX = 0;
	
	private float dmgScale = 0;
	
	public bool isLiveUpdating = false;
	
	private bool initialized = false;
	
	public void Init()
	{	barScaleX = accuracyBar.localScale.x;
		dmgScale = damageBar.localScale.x;
		initialized = true;
	}
	
	void Update()
	{	if(!isLiveUpdating) return;
		
		iTween.ScaleUpdate(accuracyBar.gameObject,new Vector3(Mathf.Clamp(gunToAnimate.ModifiedAccuracy/1f,0.001f,1f)*barScaleX,accuracyBar.transform.localScale.y,1f),1f);
		// Fire rate is shots per second over 20: 0.1 seconds between shots gives 10 / 20 = 0.5 of
		// full length.
		iTween.ScaleUpdate(rofBar.gameObject,new Vector3(Mathf.Clamp(1f/gunToAnimate.ModifiedTimeBetweenShots/20f,0.001f,1f)*barScaleX,rofBar.transform.localScale.y,1f),1f);
		iTween.ScaleUpdate(weightBar.gameObject,new Vector3(Mathf.Clamp(gunToAnimate.ModifiedWeight/25f,0.001f,1f)*barScaleX,weightBar.transform.localScale.y,1f),1f);
		iTween.ScaleUpdate(damageBar.gameObject,new Vector3(Mathf.Clamp(gunToAnimate.ModifiedPower/20f,0.001f,1f)*dmgScale,damageBar.transform.localScale.y,1f),1f);
	}
	
	public void Animate(Gun _gunToAnimate,float avgDelay)
	{	if(!initialized) Init();
		gunToAnimate = _gunToAnimate;
		accuracyBar.transform.localScale = new Vector3(0.001f,accuracyBar.transform.localScale.y,1f);
		rofBar.transform.localScale = new Vector3(0.001f,rofBar.transform.localScale.y,1f);
		weightBar.transform.localScale = new Vector3(0.001f,weightBar.transform.localScale.y,1f);
		damageBar.transform.localScale = new Vector3(0.001f,damageBar.transform.localScale.y,1f);
		Hashtable ht = new Hashtable();
		ht.Add("time",0.3f);
		
		// Each bar starts after avgDelay plus a random 0 to 0.3 seconds, so the four bars don't
		// move in step. The same table is reused below, with scale and delay replaced for each
		// bar.
		ht.Add("delay",avgDelay+Random.Range(0,0.3f));
		
		ht.Add("easetype",iTween.EaseType.easeInOutCubic);
		ht.Add("scale",new Vector3(Mathf.Clamp(gunToAnimate.ModifiedAccuracy/1f,0.001f,1f)*barScaleX,accuracyBar.transform.localScale.y,1f));
		iTween.ScaleTo(accuracyBar.gameObject,ht);
		ht["scale"] = new Vector3(Mathf.Clamp(1f/gunToAnimate.ModifiedTimeBetweenShots/20f,0.001f,1f)*barScaleX,rofBar.transform.localScale.y,1f);
		ht["delay"] = avgDelay+Random.Range(0,0.3f);
		iTween.ScaleTo(rofBar.gameObject,ht);
		ht["scale"] = new Vector3(Mathf.Clamp(gunToAnimate.ModifiedWeight/25f,0.001f,1f)*barScaleX,weightBar.transform.localScale.y,1f);
		ht["delay"] = avgDelay+Random.Range(0,0.3f);
		iTween.ScaleTo(weightBar.gameObject,ht);
		ht["scale"] = new Vector3(Mathf.Clamp(gunToAnimate.ModifiedPower/20f,0.001f,1f)*dmgScale,damageBar.transform.localScale.y,1f);
		ht["delay"] = avgDelay+Random.Range(0,0.3f);
		iTween.ScaleTo(damageBar.gameObject,ht);
		
		this.Invoke("AllowLiveUpdating",1.2f);
	}
	
	public void AllowLiveUpdating()
	{	isLiveUpdating = true;
	}
}
