/*
 * Holds inspector-assigned references to a UI table and a text mesh.
 */
using UnityEngine;

public class DoorEntryBar : MonoBehaviour
{
	public UITable uiTable;

	public TextMesh doorName;
}
