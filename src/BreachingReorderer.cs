using UnityEngine;

//the order the squad stacks up at the doors: reversePortraitLocations[i] is the soldier whose portrait stands at place i
public class BreachingReorderer : MonoBehaviour {
	//true while a reordering is being settled; the door choice takes no buttons then
	public static bool resolving;

	public int[] reversePortraitLocations;

	public void Init() {
		resolving = false;
		reversePortraitLocations = new int[4];
		for (int i = 0; i < reversePortraitLocations.Length; i++) {
			reversePortraitLocations[i] = i;
		}
	}
}
