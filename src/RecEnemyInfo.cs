/// <summary>
/// Adds an enemy's hidden and flashed flags to the health record.
/// </summary>
public class RecEnemyInfo : RecCharInfo {
	public bool isHidden;
	public bool isFlashed;
	public RecEnemyInfo(int _health, bool _hidden, bool _isFlashed) {
		health = _health;
		isHidden = _hidden;
		isFlashed = _isFlashed;
	}
}
