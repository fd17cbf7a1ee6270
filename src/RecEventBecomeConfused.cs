/// <summary>
/// Shows or hides an enemy's confused visual on execute, and sets isFlashed to match.
/// </summary>
public class RecEventBecomeConfused : RecEvent
{
	public RecEventBecomeConfused(EnemyCharacter _victim, bool _enable)
	{
		// This counter is bumped once for each event constructed, whether enable is true or false.
		AchievementManager.enemiesStunned(1);
		startFrame = GameManager.m.currentRecordingFrame;
		victim = _victim;
		enable = _enable;
	}

	public override void execute()
	{
		if (enable)
		{
			victim.showConfused();
			victim.isFlashed = true;
		}
		else
		{
			victim.unshowConfused();
			victim.isFlashed = false;
		}
	}

	private EnemyCharacter victim;

	private bool enable;
}
