/// <summary>
/// Base for recorded events spanning frames, with empty start and tick hooks and an end flag.
/// </summary>
public class RecTimerEvent {
	public int startFrame;
	public bool hasEnded;
	
	public virtual void start() {
	}
	
	public virtual void tick() {
	}
}
