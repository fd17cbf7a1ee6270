/// <summary>
/// Replays an enemy becoming alerted by calling its alerted visual on execute.
/// </summary>
public class RecEventEnemyAlerted : RecEvent
{
	public RecEventEnemyAlerted(EnemyCharacter ec)
	{
		startFrame = GameManager.m.currentRecordingFrame;
		myChar = ec;
	}

	public override void execute()
	{
		myChar.becomeAlertedVisual();
	}

	public EnemyCharacter myChar;
}
