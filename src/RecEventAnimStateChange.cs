/// <summary>
/// Stores animator parameter values at the current recording frame and applies them on execute. A
/// value of -1 leaves that parameter unchanged.
/// </summary>
public class RecEventAnimStateChange : RecEvent
{
	public RecEventAnimStateChange(Character character, int _overrideMode, int _crouchMode)
	{
		startFrame = GameManager.m.currentRecordingFrame;
		overrideMode = _overrideMode;
		crouchMode = _crouchMode;
		myChar = character;
	}

	public override void execute()
	{
		// If overrideMode is already between 1 and 4, the whole event is skipped and neither
		// parameter changes.
		if (myChar.mecanimAnimator.GetInteger("overrideMode") >= 1 && myChar.mecanimAnimator.GetInteger("overrideMode") <= 4)
		{
			return;
		}
		if (overrideMode != -1)
		{
			myChar.mecanimAnimator.SetInteger("overrideMode", overrideMode);
		}
		if (crouchMode != -1)
		{
			myChar.mecanimAnimator.SetInteger("crouchMode", crouchMode);
		}
	}

	public int overrideMode;

	public int crouchMode;

	public Character myChar;
}
