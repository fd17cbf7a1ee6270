using UnityEngine;

//a piece of the level that bullets hit: it names the particle effect a missed shot makes on it
public class EnvironmentObject : MonoBehaviour {
	public string impactEffect = "default";

	public string myImpactEffect() {
		return impactEffect;
	}
}
