/*
 * On execute, logs the stored object after the playback time divided by 30.
 */
using UnityEngine;

public class RecEventConsolePrint : RecEvent
{
	public RecEventConsolePrint(object toPrint)
	{
		startFrame = GameManager.m.currentRecordingFrame;
		printMe = toPrint;
	}

	public override void execute()
	{
		Debug.Log(GameManager.m.gameRecording.currentPlaybackTime / 30f + " " + printMe);
	}

	public object printMe;
}
