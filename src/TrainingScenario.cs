using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TrainingScenario : MonoBehaviour {
	public List<TrainingTask> tasks;
	public bool isGuidePhase=true;
	public int taskIndex;
	public bool isComplete;

	public virtual TrainingTask currTask {
		get {
			return tasks[taskIndex];
		}
	}

	// Use this for initialization
	void Start () {
		taskIndex=0;
		isGuidePhase=true;
		isComplete=false;
	}
	
	// Update is called once per frame
	void Update () {
		if(isComplete) {
			return;
		}
		executingScenario();
	}

	public void startNewTask() {

	}

	public bool executingScenario() {
		if(isGuidePhase) {//If in guiding through task
			if(currTask.isTaskComplete()) {//and if currTask completed
				taskIndex ++;//inc task
				
				if(taskIndex < tasks.Count) {//and if there's another task
					startNewTask();//start new task
				} else {//else
					isGuidePhase=false;//practice!!!
					taskIndex = 0;
				}
			}
		} else {//else did the task so allow user to do the training.
			if(currTask.isTaskComplete()) {
				taskIndex ++;
				if(taskIndex < tasks.Count) {
					startNewTask();
				} else {//trainging is complete!
					isComplete = true;//so that the callback will pop open the training complete screen.
					return true;
				}
			}
		}
		return false;
	}
}
