/*
 * Holds static end-of-game state and fills the PostActionPopup summary. PARValues zeroes the
 * counters, counts dead squad members as critically wounded and living injured ones as wounded,
 * then copies the silver reward.
 */
using UnityEngine;

public class GameEnd {

	public enum endType{victory,loss,inProgess}
	public static endType howEnded;

	public static int silverRewarded;

	public static float timeStarted;

	public static void PARValues(){
		PostActionPopup.wounded = 0;
		PostActionPopup.criticallyWounded = 0;
		PostActionPopup.consumablesUsed = 0;
		PostActionPopup.advmedpackUsed = 0;
		PostActionPopup.medpackUsed = 0;
		PostActionPopup.fragsUsed = 0;
		PostActionPopup.flashUsed = 0;
		PostActionPopup.energyUsed = 0;
		PostActionPopup.sniperUsed = 0;
		
		
		foreach(PlayerCharacter player in GameManager.m.playerSquad.characters){		
			if(!player.isAlive()){
				PostActionPopup.criticallyWounded++;
			}else if(player.isInjured()){
				PostActionPopup.wounded++;
			}
		}
			
		PostActionPopup.totalSilver = silverRewarded;
	}
}
