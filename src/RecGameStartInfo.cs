/*
 * Holds lists of characters, loadouts and start waypoints for both sides. The constructor leaves
 * every list null.
 */
using System.Collections.Generic;

public class RecGameStartInfo {
	public List<CharacterInfo> playerCharacters;
	public List<Loadout> playerLoadouts;
	public List<RecWaypoint> playerStartWaypoints;

	public List<CharacterInfo> enemyCharacters;
	public List<RecWaypoint> enemyStartWaypoints;
 
	public RecGameStartInfo() {

	}
}
