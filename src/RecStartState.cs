/*
 * Holds player and enemy start records. The constructor leaves both lists null.
 */
using System.Collections.Generic;

public class RecStartState {
	public List<RecPcInfo> playerCharacters;
	public List<RecEnemyInfo> enemyCharacters;

	public RecStartState() {

	}
}
