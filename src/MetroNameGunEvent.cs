/*
 * Lets the player rename a custom gun with the on-screen keyboard that a click opens. Update polls
 * the keyboard every frame, cleans up the text and shows it on the label. When input ends, it
 * writes the name to the workbench's gun and saves all data. The UI slider cannot slide while the
 * keyboard is open.
 */
using System;
using UnityEngine;

public class MetroNameGunEvent : MonoBehaviour {
	private TouchScreenKeyboard keyboard;
	private UILabel nameLabel;
	private string oldName;
	private string gunName;
	public MetroWorkbenchDetailsPanel workbench;
	private bool activated;
	private bool waitingToDelete;
	private float timeDeleteDown;
	private float finishedTime = -666f;
	private float timeToTriggerDelete = 0.15f;

	private void Start() {
		this.nameLabel = base.GetComponent<UILabel>();
		this.gunName = this.nameLabel.text;
	}

	private void OnClick() {
		// The keyboard opens only when the slider reports that it is not scrolling.
		if(MetroUISlider.Instance.NotScrolling()) {
			Apsalar.SendEvent("clk_name_gun");

			// oldName is kept so that an emptied name can be put back when input finishes.
			this.oldName = this.nameLabel.text;
			this.gunName = this.oldName;

			this.keyboard = new TouchScreenKeyboard(
				this.gunName, 
				TouchScreenKeyboardType.NamePhonePad, 
				false, 
				false, 
				false, 
				false, 
				"Name your gun!");

			MetroUISlider.Instance.enableSliding = false;
			this.activated = true;
		}
	}

	private void Update() {
		if(this.keyboard != null) {
			// These fixes run every frame, so they settle over frames: the filter turns "#abc"
			// into "abc" on one frame, and it becomes "Abc" on the next.
			if(this.keyboard.text.Length > 0 && char.IsLower(this.keyboard.text[0])) {
				this.keyboard.text = char.ToUpper(this.keyboard.text[0]) + this.keyboard.text.Substring(1);
			}
			if(this.keyboard.text.Length > 22) {
				this.keyboard.text = this.keyboard.text.Substring(0, 22);
			}

			for(int i = 0; i < this.keyboard.text.Length; ++i) {
				if(!MetroSquadCreationManager.alphabetAndAccentsAndNumbers.Contains(
					this.keyboard.text.Substring(i, 1))) {
					this.keyboard.text = this.keyboard.text.Remove(i, 1);
					// Setting i to -1 makes the scan restart at 0 after ++i, because removing a
					// character shifts the later ones left.
					i = -1;
				}
			}

			this.gunName = this.keyboard.text;

			// Each of these exact names sets its own PlayerPrefs flag to 1 and plays a sound, but
			// only the first time.
			if(this.gunName == "I Love Pluto Nash" && 
				PlayerPrefs.GetInt("MuricaCheat", 0) != 1) {

				PlayerPrefs.SetInt("MuricaCheat", 1);
				AudioController.Play("MuricaEagleScreech");
			}

			if(this.gunName == "Ryan Gosling is Ugly" && 
				PlayerPrefs.GetInt("GoldM4", 0) != 1) {

				PlayerPrefs.SetInt("GoldM4", 1);
				AudioController.Play("MuricaEagleScreech");
			}

			if(this.gunName == "Spooky Gourd Helmet" && 
				PlayerPrefs.GetInt("Pumpy", 0) != 1) {

				PlayerPrefs.SetInt("Pumpy", 1);
				AudioController.Play("MuricaEagleScreech");
			}

			this.nameLabel.text = this.keyboard.text;
			
			// Finishing, cancelling or losing the keyboard all commit the current text; empty text
			// falls back to oldName.
			if(this.keyboard.done || this.keyboard.wasCanceled || !this.keyboard.active) {
				if(this.keyboard.text == string.Empty) {
					this.nameLabel.text = this.oldName;
					this.gunName = this.oldName;
				}
				this.workbench.customGun.customName = this.gunName;
				this.nameLabel.text = this.gunName;
				MetroData.Instance.SaveAll();

				this.keyboard = null;
				MetroUISlider.Instance.enableSliding = true;
			}
		} else if (this.keyboard == null && this.activated) {
			this.activated = false;
			MetroUISlider.Instance.enableSliding = true;
		}
	}

	private void FinishKeyboardInput() {
		// Strips every '|' from the label and commits it like Update's finish path, but without
		// saving, then records finishedTime.
		this.nameLabel.text = this.nameLabel.text.Replace("|", string.Empty);
		if(this.nameLabel.text == string.Empty) {
			this.nameLabel.text = this.oldName;
			this.gunName = this.oldName;
		}
		this.workbench.customGun.customName = this.nameLabel.text;
		MetroUISlider.Instance.enableSliding = true;
		this.activated = false;
		this.finishedTime = Time.time;
	}
}
