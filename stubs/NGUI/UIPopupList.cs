// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIPopupList, a choice among `items` shown in textLabel;
// a click opens it, the arrow keys then move the selection, Return, Escape or another click close it. Changes go to
// onSelectionChange and eventReceiver's functionName(string).
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour {
	public delegate void OnSelectionChange(string item);

	public static UIPopupList current;

	public UIAtlas atlas;
	public UIFont font;
	public UILabel textLabel;
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	public OnSelectionChange onSelectionChange;
	[SerializeField] protected string mSelectedItem;

	/// <summary>
	/// Here this is only a flag. Unlike NGUI, opening builds and shows no list of item labels.
	/// </summary>
	bool mOpen = false;

	public bool isOpen { get { return mOpen; } }

	public string selection {
		get { return mSelectedItem; }
		set {
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = value;
			current = this;
			if (onSelectionChange != null) onSelectionChange(mSelectedItem);
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
			current = null;
		}
	}

	protected void Start() {
		if (string.IsNullOrEmpty(mSelectedItem)) { if (items.Count > 0) selection = items[0]; }
		else { string s = mSelectedItem; mSelectedItem = null; selection = s; }
	}

	void OnClick() { if (enabled) mOpen = !mOpen; }

	void OnSelect(bool isSelected) { if (!isSelected) mOpen = false; }

	void OnKey(KeyCode key) {
		if (!enabled || !mOpen || items.Count == 0) return;
		int index = items.IndexOf(mSelectedItem);
		if (key == KeyCode.UpArrow && index > 0) selection = items[index - 1];
		else if (key == KeyCode.DownArrow && index + 1 < items.Count) selection = items[index + 1];
		else if (key == KeyCode.Escape || key == KeyCode.Return) mOpen = false;
	}
}
