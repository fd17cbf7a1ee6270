/*
 * Empty component with only an empty public constructor and no fields.
 */
using UnityEngine;

public class PCTutorialVideo : MonoBehaviour {

	public PCTutorialVideo()	{
	}
}
