/*
 * Drives an overlay bar from a character's visual health or, when no character is set, from a
 * bomb's remaining defuse time, and deactivates itself once that fraction reaches zero.
 */
using UnityEngine;

public class HealthBar : OverlayElement {
	
	public Bomb targetBomb;
	public Character targetCharacter;
	
	public UISprite bar;
	public UISprite background;
	
	public override void Tick () {
		float barPercent = 0f;
		
		if (targetCharacter != null) {
			barPercent = (float)targetCharacter.visualHealth / (float)targetCharacter.maxHealth;
		}
		else if (targetBomb != null) {
			barPercent = targetBomb.visualTimeLeftToDefuse / targetBomb.timeToDefuseTotal;
		}
		
		if (barPercent <= 0) { isActive = false; return; }
		
		// The bar's x scale is a percentage: 60 of 80 health gives 0.75, so a scale of 75.
		barPercent *= 100;

		if (bar.transform.localScale.x != barPercent) { bar.transform.localScale = new Vector3(barPercent, bar.transform.localScale.y, 1);}
		
		base.Tick ();
	}
	
	public void ToggleVisible(bool toggle) {
		bar.enabled = toggle;
		background.enabled = toggle;
	}
}
