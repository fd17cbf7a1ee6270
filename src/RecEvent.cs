/*
 * Base recorded event whose start frame and target indices default to -1, with an execute method
 * that does nothing.
 */
using UnityEngine;

public class RecEvent {
	public int startFrame=-1;
	public int targetPlayerCharacter=-1;
	public int targetEnemyCharacter=-1;
	
	public virtual void execute() {
	}
}
