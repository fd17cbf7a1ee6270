/*
 * Logs an analytics event for the click, then calls methodToCall on the fullscreen view through
 * Invoke, only if the view is active.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/FullScreen Button")]
public class MetroFullScreenButton : MonoBehaviour
{
	public string methodToCall;

	public MetroFullscreenView fullScreenView;

	private void OnClick()
	{
		// A click passes while the slider is still, or at any time once the view is fullscreen.
		if (MetroUISlider.Instance.NotScrolling() || this.fullScreenView.isFullscreen)
		{
			Apsalar.SendEvent("clk_fullscreen_button_" + this.methodToCall);
			if (this.fullScreenView.gameObject.activeSelf)
			{
				this.fullScreenView.Invoke(this.methodToCall, 0f);
			}
		}
	}
}
