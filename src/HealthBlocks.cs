/*
 * Shows a unit's health and armor as rows of block objects, each standing for an equal share of
 * its maximum, plus an optional selection ring with class and name text. The first setHealth or
 * setArmor call goes through the immediate variant, which sets blocks at once and sets a flag.
 * Later calls act only when the value changes, and they use the blocks' animated reactivate and
 * deactivate. LateUpdate spins the object while deathBlocks is set and recolors the ring mesh each
 * frame.
 */
using UnityEngine;

public class HealthBlocks : MonoBehaviour {

	public float maxHealth = 350;
	public float maxArmor = 250;

	/// <summary>
	/// -1 means no value yet; setHealth and setArmor compare each new value against these fields.
	/// </summary>
	public float currentArmor = -1;
	public float currentHealth = -1;

	public bool deathBlocks = false;

	public HealthBlock[] healthBlocks;
	public HealthBlock[] armorBlocks;

	/// <summary>
	/// Until these are set, the first value skips animation and goes through the immediate path.
	/// </summary>
	private bool hasSetHealth = false;
	private bool hasSetArmor = false;


	public GameObject pizzaCircle;
	public GameObject redRing;
	public MeshFilter pizzaMesh;
	public CurvedTextRenderer className;
	public CurvedTextRenderer classNameT;
	public CurvedTextRenderer manName;
	public CurvedTextRenderer manNameT;
	public bool selectedMan = false;
	public Color unselectedColor;
	public bool isUnselectedColor = false;


	public void LateUpdate() {
		if (deathBlocks) {
			transform.Rotate(0,35 * GarnotixTimer.deltaTime,0, Space.Self);
		}
		else {
			// Setting world angles to zero every frame keeps the bar upright whatever its parent's
			// rotation.
			transform.eulerAngles = Vector3.zero;
		}



		if (!pizzaCircle) return;

		if (selectedMan) {
			Color[] newColors = new Color[pizzaMesh.mesh.colors.Length];
			// PingPong on unscaled real time swings the factor between 0 and 0.6 and back, so the
			// color pulses from unselectedColor part way to white even when time is paused.
			for (int i =0; i < newColors.Length; ++i) newColors[i] = Color.Lerp(unselectedColor, Color.white,Mathf.PingPong(Time.realtimeSinceStartup, 0.6f));
			pizzaMesh.mesh.colors = newColors;
		}
		else {
			// This writes the plain color once; the flag is set only when the mesh has vertex
			// colors, so an empty mesh is retried next frame.
			if (!isUnselectedColor) {
				Color[] newColors = new Color[pizzaMesh.mesh.colors.Length];
				if (newColors.Length > 0) {
					isUnselectedColor = true;
					for (int i =0; i < newColors.Length; ++i) newColors[i] = unselectedColor;
					pizzaMesh.mesh.colors = newColors;
				}
			}
		}
	}

	public void togglePizzaCircle(bool enable, Character c) {
		if (!pizzaCircle) return;
		if (enable) {
			pizzaCircle.SetActive(true);

			className.text = classNameT.text = c.myInfo.mySpecializationString().ToUpper();
			manName.text = manNameT.text = c.myInfo.lastName.ToUpper();
		}
		else {
			pizzaCircle.SetActive(false);
		}
	}

	public void setHealth(float health) {
		if (pizzaCircle != null) {
			if (health <= 0) {
				pizzaCircle.SetActive(false);
			}
			else {
				pizzaCircle.SetActive(true);
			}
		}

		if (redRing != null) {
			if (health <= 0) {
				redRing.SetActive(false);
			}
			else {
				redRing.SetActive (true);
			}
		}

		if (!hasSetHealth) {
			setHealthImmediate(health);
		}

		else if (health != currentHealth) {
			currentHealth = health;
			
			// A block is lit when health exceeds its lower bound. With 350 over 7 blocks each
			// block is 50, so health 120 lights blocks 0 to 2 (0, 50, 100). Health 100 lights only
			// two, and 0 lights none.
			float singleBlockHealth = maxHealth / healthBlocks.Length;

			for (int i = 0; i < healthBlocks.Length; ++i) {
				if (currentHealth > i*singleBlockHealth) {
					// A block still animating out counts as missing, so a quick heal brings it
					// back.
					if (!healthBlocks[i].gameObject.activeSelf || healthBlocks[i].isDeactivating) {
						healthBlocks[i].gameObject.SetActive(true);

						healthBlocks[i].reactivate();
					}
				}
				else {
					if (healthBlocks[i].gameObject.activeSelf) {

						healthBlocks[i].deactivate();
					}
				}
			}
		}
	}


	public void setHealthImmediate(float health) {
		
		if (pizzaCircle != null) {
			if (health <= 0) {
				pizzaCircle.SetActive(false);
			}
			else {
				pizzaCircle.SetActive(true);
			}
		}

		if (redRing != null) {
			if (health <= 0) {
				redRing.SetActive(false);
			}
			else {
				redRing.SetActive (true);
			}
		}

		hasSetHealth = true;
		
		currentHealth = health;
		
		float singleBlockHealth = maxHealth / healthBlocks.Length;
		
		for (int i = 0; i < healthBlocks.Length; ++i) {
			if (currentHealth > i*singleBlockHealth) {
				// Unlike the animated path, this checks only activeSelf and not isDeactivating.
				if (!healthBlocks[i].gameObject.activeSelf) {
					healthBlocks[i].immediateReactivate();
					healthBlocks[i].gameObject.SetActive(true);
				}
			}
			else {
				if (healthBlocks[i].gameObject.activeSelf) {

					healthBlocks[i].immediateDeactivate();
				}
			}
		}
	}

	public void setArmorImmediate(float armor) {
		hasSetArmor = true;

		currentArmor = armor;
		
		// With the default 250 armor over 5 blocks, each block covers 50 points, using the same
		// strict greater-than rule as health.
		float singleBlockArmor = maxArmor / armorBlocks.Length;

		for (int i = 0; i < armorBlocks.Length; ++i) {

			if (currentArmor > i*singleBlockArmor) {

				if (!armorBlocks[i].gameObject.activeSelf) {

					armorBlocks[i].immediateReactivate();

					armorBlocks[i].gameObject.SetActive(true);
				}

			}
			else {
				if (armorBlocks[i].gameObject.activeSelf) {
					armorBlocks[i].immediateDeactivate();

				}
			}
		}
	}

	/// <summary>
	/// This mirrors setHealth but leaves the ring objects alone.
	/// </summary>
	public void setArmor(float armor) {
		if (!hasSetArmor) {
			setArmorImmediate(armor);
		}
		else if (armor != currentArmor) {
			currentArmor = armor;
			
			float singleBlockArmor = maxArmor / armorBlocks.Length;

			for (int i = 0; i < armorBlocks.Length; ++i) {

				if (currentArmor > i*singleBlockArmor) {

					if (!armorBlocks[i].gameObject.activeSelf || armorBlocks[i].isDeactivating) {

						armorBlocks[i].gameObject.SetActive(true);
						armorBlocks[i].reactivate();
					}
					
				}
				else {
					if (armorBlocks[i].gameObject.activeSelf) {

						armorBlocks[i].deactivate();
					}
				}
			}
		}

	}
}
