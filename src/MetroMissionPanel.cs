// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class MetroMissionPanel : MonoBehaviour {

	public void SetData(MetroListDataItem data) {
	}
}
