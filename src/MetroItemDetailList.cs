/*
 * Creates one detail panel per data item when enabled and destroys them all when disabled. Each
 * panel is parented under this object, laid out in a horizontal row and given its matching item.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetroItemDetailList : MonoBehaviour {
    public GameObject detailPanelPrefab;
    public List<MetroListDataItem> data = new List<MetroListDataItem>();
    private GameObject[] objects;

    private void OnEnable() {
        objects = new GameObject[data.Count];
        for (int i = 0; i < data.Count; i++) {
            objects[i] = (GameObject) Instantiate(detailPanelPrefab);
            objects[i].name = name + "Panel" + i;
            objects[i].transform.parent = transform;
            // Panels sit 957 units apart starting at x = 15, so the third panel (i = 2) lands at x
            // = 1929.
            objects[i].transform.localPosition = new Vector3(15 + i * 957, 0, 0);
            objects[i].transform.localScale = new Vector3(1, 1, 1);
            MetroItemDetailPanel panelScript = objects[i].AddComponent<MetroItemDetailPanel>();
            panelScript.SetData(data[i]);
        }
    }

    private void OnDisable() {
        // Relies on data.Count still matching the array built in OnEnable.
        for (int i = 0; i < data.Count; i++) {
            Destroy(objects[i]);
        }
        objects = null;
    }
}
