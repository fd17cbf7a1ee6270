/// <summary>
/// Captures the bomb's time left to defuse when recorded and copies it to the visual timer on
/// execute.
/// </summary>
public class RecEventBombTimeChange : RecEvent
{
	public RecEventBombTimeChange(Bomb _bomb)
	{
		startFrame = GameManager.m.currentRecordingFrame;
		bomb = _bomb;
		timeLeft = bomb.timeLeftToDefuse;
	}

	public override void execute()
	{
		bomb.visualTimeLeftToDefuse = timeLeft;
	}

	private Bomb bomb;

	public float timeLeft;
}
