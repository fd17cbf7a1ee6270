// Stands in for Unity Standard Assets' Water script: the water component, enabled or not; nothing is rendered.
using UnityEngine;

public class Water : MonoBehaviour {
}
