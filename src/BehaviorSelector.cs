/*
 * Picks an enemy's next AI by trying behaviors in the order they were added, after refreshing the
 * enemy's knowledge.
 */
using UnityEngine;
using System.Collections.Generic;

public class BehaviorSelector {
	
	public List<Behavior> behaviors;
	public EnemyCharacter enemy;

	public BehaviorSelector(EnemyCharacter _enemy){
		enemy = _enemy;
		behaviors = new List<Behavior>() ;
	}
	
	public void addBehavior(Behavior b){		
		behaviors.Add(b);
		
	}
	
	public CharacterAI selectAI(){
		// Knowledge is created on first use and refreshed before any check, since behaviors read
		// it in both areConditionsMet and aiToApply.
		if(enemy.behaviorKnowledge == null){
			enemy.behaviorKnowledge = new BehaviorKnowledge(enemy);
		}
		enemy.behaviorKnowledge.refreshKnowledge();
		// The first behavior whose conditions hold and which returns a non-null AI wins, so list
		// order is priority. If none does, myAI is left as it was and null is returned.
		foreach(Behavior b in behaviors){
			if(b.areConditionsMet()){
				CharacterAI ai = b.aiToApply();
				if(ai != null){
					enemy.myAI = ai;
					return ai;
				}
			}
		}
		return null;
	}
}
