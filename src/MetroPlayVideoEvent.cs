/*
 * On click, when the UI slider is not scrolling and videoId is set, logs two analytics events and
 * plays videoId plus ".mp4" full screen, fitted to its aspect ratio and stopped by any input.
 */
using System.Collections.Generic;
using UnityEngine;

public class MetroPlayVideoEvent : MonoBehaviour
{
	public string videoId;
	
	private void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling() && videoId != string.Empty)
		{
			Dictionary<string, object> sendData = new Dictionary<string, object>();
			sendData.Add("videoID", videoId);
			
			Apsalar.SendEvent(sendData, "tutorial_video_played");
			Apsalar.SendEvent("clk_tutorial_video_" + videoId);
			Handheld.PlayFullScreenMovie(videoId + ".mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		}
	}
}
