/*
 * Holds references to two UI sprites and a text mesh.
 */
using UnityEngine;

public class EntryOtherDoorButton : MonoBehaviour
{
	public UISprite circle;

	public UISprite extension;

	public TextMesh doorLetter;
}
