/*
 * Holds the tooltip header, body and icon sprite name that PCTooltip shows on hover.
 */
using UnityEngine;

public class PCTooltipObject : MonoBehaviour {

	public string iconId;
	public string headerText;
	public string bodyText;
	
	public bool inGameTip;
	public bool inAarTip;
}
