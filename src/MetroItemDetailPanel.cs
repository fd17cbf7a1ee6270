/*
 * Stores the list item that MetroItemDetailList hands to each panel it creates.
 */
using UnityEngine;

public class MetroItemDetailPanel : MonoBehaviour {
    private MetroListDataItem data;

	private void Start () {

	}

    public void SetData(MetroListDataItem aData) {
        data = aData;
    }
}
