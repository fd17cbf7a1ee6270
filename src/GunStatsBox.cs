/*
 * Shows a gun's stats as horizontal bars whose x scale is a clamped fraction of each stat times a
 * base width. Init records that base width from the accuracy bar, so it must run before Animate.
 * Animate collapses every bar, tweens five of them to their targets with staggered delays, and
 * after 1.2 seconds turns on live updating. From then on, Update keeps those five bars easing each
 * frame toward the current values of gunToAnimate.
 */
using UnityEngine;
using System.Collections;
using System;

public class GunStatsBox : MonoBehaviour {
	
	public Transform accuracyBar;
	public Transform noiseBar;
	public Transform rofBar;
	public Transform clipSizeBar;
	public Transform weightBar;
	public Transform damageBar;
	public Transform reactionTimeBar;
	public Gun gunToAnimate;
	/// <summary>
	/// Full-width x scale taken from accuracyBar in Init; every bar target is a 0–1 fraction of it.
	/// </summary>
	private float barScaleX;

	public bool isLiveUpdating = false;

	public void Init() {
		barScaleX = accuracyBar.localScale.x;
	}

	void Update() {
		if (!isLiveUpdating) return;
		// Each stat is divided by its own maximum and clamped to 0.001–1, so a bar never vanishes
		// fully; for example a ModifiedNoise of 10 gives 10/20 = 0.5, half of barScaleX.
		iTween.ScaleUpdate(accuracyBar.gameObject, new Vector3(Mathf.Clamp(gunToAnimate.ModifiedAccuracy / 1f,0.001f,1f)*barScaleX, accuracyBar.transform.localScale.y, 1), 1);
		iTween.ScaleUpdate(noiseBar.gameObject, new Vector3(Mathf.Clamp(gunToAnimate.ModifiedNoise / 20f,0.001f,1f)*barScaleX, noiseBar.transform.localScale.y, 1), 1f);
		// Rate of fire is the reciprocal of the time between shots: 0.1 s between shots is 10
		// shots per second, and 10/20 = 0.5.
		iTween.ScaleUpdate(rofBar.gameObject, new Vector3(Mathf.Clamp(1f/gunToAnimate.ModifiedTimeBetweenShots / 20f, 0.001f,1f)*barScaleX, rofBar.transform.localScale.y, 1), 1);
		iTween.ScaleUpdate(weightBar.gameObject, new Vector3(Mathf.Clamp(gunToAnimate.ModifiedWeight / 25f,0.001f,1)*barScaleX, weightBar.transform.localScale.y, 1), 1);
		iTween.ScaleUpdate(damageBar.gameObject, new Vector3(Mathf.Clamp(gunToAnimate.ModifiedPower/ 20f,0.001f,1f)*barScaleX, damageBar.transform.localScale.y, 1), 1);
	}
	
	public void Animate(Gun _gunToAnimate, float avgDelay) {
		gunToAnimate = _gunToAnimate;
		// Bars start from a near-zero width so the tweens grow them out again on every call to
		// Animate.
		accuracyBar.transform.localScale = new Vector3(0.001f, accuracyBar.transform.localScale.y, 1);
		noiseBar.transform.localScale = new Vector3(0.001f, noiseBar.transform.localScale.y, 1);
		rofBar.transform.localScale = new Vector3(0.001f, rofBar.transform.localScale.y, 1);
		clipSizeBar.transform.localScale = new Vector3(0.001f, clipSizeBar.transform.localScale.y, 1);
		weightBar.transform.localScale = new Vector3(0.001f, weightBar.transform.localScale.y, 1);
		damageBar.transform.localScale = new Vector3(0.001f, damageBar.transform.localScale.y, 1);
		reactionTimeBar.transform.localScale = new Vector3(0.001f, damageBar.transform.localScale.y, 1);
	
		Hashtable hash = new Hashtable();
		hash.Add("time",0.3f);
		// Each bar gets avgDelay plus its own random 0–0.3 s extra delay, so the bars start
		// growing one after another rather than all at once.
		hash.Add("delay",(avgDelay + UnityEngine.Random.Range(0f,0.3f)));
		hash.Add("easetype", iTween.EaseType.easeInOutCubic);
		hash.Add("scale", new Vector3(Mathf.Clamp(gunToAnimate.ModifiedAccuracy / 1f,0.001f,1f)*barScaleX, accuracyBar.transform.localScale.y, 1));
		iTween.ScaleTo(accuracyBar.gameObject, hash);
		
		hash["scale"] = new Vector3(Mathf.Clamp(gunToAnimate.ModifiedNoise / 20f,0.001f,1f)*barScaleX, noiseBar.transform.localScale.y, 1);
		hash["delay"] = (avgDelay + UnityEngine.Random.Range(0f,0.3f));
		iTween.ScaleTo(noiseBar.gameObject, hash);
		
		hash["scale"] = new Vector3(Mathf.Clamp(1f/gunToAnimate.ModifiedTimeBetweenShots / 20f, 0.001f,1f)*barScaleX, rofBar.transform.localScale.y, 1);
		hash["delay"] = (avgDelay + UnityEngine.Random.Range(0f,0.3f));
		iTween.ScaleTo(rofBar.gameObject, hash);
		
		hash["scale"] = new Vector3(Mathf.Clamp(gunToAnimate.ModifiedWeight / 25f,0.001f,1)*barScaleX, weightBar.transform.localScale.y, 1);
		hash["delay"] = (avgDelay + UnityEngine.Random.Range(0f,0.3f));
		iTween.ScaleTo(weightBar.gameObject, hash);
		
		hash["scale"] = new Vector3(Mathf.Clamp(gunToAnimate.ModifiedPower/ 20f,0.001f,1f)*barScaleX, damageBar.transform.localScale.y, 1);
		hash["delay"] = (avgDelay + UnityEngine.Random.Range(0f,0.3f));
		iTween.ScaleTo(damageBar.gameObject, hash);
	
		// Live updating is switched on only after a fixed 1.2 s, so the ScaleUpdate calls in
		// Update do not drive the bars before then.
		Invoke ("AllowLiveUpdating",1.2f);
	}

	public void AllowLiveUpdating() {
		isLiveUpdating = true;
	}

}
