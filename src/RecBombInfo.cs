/// <summary>
/// Snapshot of one bomb's defuse timer, state and hidden flag at turn start.
/// </summary>
public class RecBombInfo {
	public float timeLeftToDefuse;
	public Bomb.BombState bombState;
	public bool isHidden;

	public RecBombInfo(float timeLeft, Bomb.BombState bState, bool _isHidden) {
		timeLeftToDefuse = timeLeft;
		bombState = bState;
		isHidden = _isHidden;
	}
}
