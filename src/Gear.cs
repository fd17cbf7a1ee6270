/*
 * Equipment piece that stores a health value and a list of mesh objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gear : EquipmentPiece 
{	
	public int health;
	
    public List<GameObject> meshes;
}
