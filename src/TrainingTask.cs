/*
 * Base task that is never complete; subclasses override isTaskComplete.
 */
using UnityEngine;

[System.Serializable]
public class TrainingTask  {
	public string goalDescription;

	public string[] allowedOptions;

	public virtual bool isTaskComplete() {
		return false;
	}
}
