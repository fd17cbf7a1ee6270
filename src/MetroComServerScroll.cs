/*
 * Scrolls a UILabel rightward and cycles it through lines downloaded once from a region-specific
 * text file. Update moves it by scrollSpeed per second and, past minimumX, resets it to initX and
 * shows the next line, wrapping after the last.
 */
using UnityEngine;
using System.Collections;

public class MetroComServerScroll : MonoBehaviour {

	public string sourceUrl;
	public int minimumX = 300;
	public float scrollSpeed = 100;
	public int initX = -666;
	
	private string[] remoteStrings;
	private int stringIndex;
	private UILabel label;
	private bool offScreen = true;
	
	
	void Start () {
		label = GetComponent<UILabel>();
		StartCoroutine(LoadRemoteString());
	}
	
	IEnumerator LoadRemoteString() {
		// Appends a random query number from 0 to 665,665, so each request URL differs.
		WWW www = new WWW(sourceUrl + "_" + LocStrings.region + ".txt?" + UnityEngine.Random.Range(0,666666).ToString());
		yield return www;
		remoteStrings = www.text.Split('\n');
		label.text = remoteStrings[0];
		transform.localPosition = new Vector3(initX, -103.1462f, -174.8918f);
		yield return 0;
	}
	
	void OnEnable() {
		transform.localPosition = new Vector3(initX, -103.1462f, -174.8918f);;
	}
	
	void Update () {
		transform.localPosition = transform.localPosition + new Vector3(scrollSpeed*Time.deltaTime, 0, 0);
		if ( transform.localPosition.x > minimumX ) {
			transform.localPosition = new Vector3(initX, -103.1462f, -174.8918f);
			// Before the download finishes the label still scrolls, but its text stays unchanged.
			if ( remoteStrings != null ) {
				stringIndex++;
				if ( stringIndex == remoteStrings.Length ) {
					stringIndex = 0;
				}
				label.text = remoteStrings[stringIndex];
			}
		}
	}
}
