/*
 * At round start, reveals every hidden enemy occupant of the room. In bomb-defusal games it also
 * reveals any hidden bomb whose first grid cell lies in that room.
 */
using UnityEngine;
using System.Collections.Generic;

public class RevealRoomAI : CharacterAI {

	public Room room;
	public Character man;

	public RevealRoomAI (Character dude, Room _room)
	{
		man = dude;
		room = _room;
	}

	public override void beginRound ()
	{
		List<Character> enemies = room.getAllOccupants();

		foreach(Character e in enemies)
		{
			if(e.myAlignment == Character.alignment.enemy && e.isHidden)
			{
				e.showMe();
			}
		}

		if(GameManager.m.doingBombDefusal())
		{
			foreach(Bomb b in GameManager.m.bombs)
			{
				if(b.isHidden)
				{
					GridCell bc = b.myGridCells[0];
					if(bc.MyRoom() == room)
					{
						b.showMe();
					}
				}
			}
		}

		// The count covers every occupant, not just those revealed.
		ScDebug.Log("found "+enemies.Count +" occupants!");
	}

}
