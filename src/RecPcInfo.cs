/// <summary>
/// Adds a player character's extracted flag and isDbno flag to the health record.
/// </summary>
public class RecPcInfo : RecCharInfo {
	public bool isExtracted;
	public bool isDbno;
	public RecPcInfo(int _health, bool _isExtracted, bool _isDbno) {
		health = _health;
		isExtracted = _isExtracted;
		isDbno = _isDbno;
	}
}
