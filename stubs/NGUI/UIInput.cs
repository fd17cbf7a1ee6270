// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIInput, a text field. Once selected (clicked) it starts
// empty and takes the typed characters (Input.inputString) into its label, shown with a caret from its next Update (the
// caret isn't the field's text: the click that selects it still reads the old label); Return (typed, or the submit
// key) sends functionName(text) to eventReceiver (its own object when none) and ends the selection.
using UnityEngine;

public class UIInput : MonoBehaviour {
	public static UIInput current;

	public UILabel label;
	public int maxChars = 0;
	public string caratChar = "|";
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	string mText = "";
	string mOldText = "";
	bool mSelected = false;

	public string text {
		get { return mSelected ? mText : (label != null ? label.text : mText); }
		set { mText = value == null ? "" : value; UpdateLabel(); }
	}

	public bool selected {
		get { return UICamera.selectedObject == gameObject; }
		set {
			if (value) UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
		}
	}

	void OnSelect(bool isSelected) {
		if (label == null || !enabled) return;
		if (isSelected) {
			mOldText = label.text;
			mText = "";
			mSelected = true;
		} else if (mSelected) {
			// left without Return: what was typed stays shown, or the old text when nothing was
			mSelected = false;
			if (mText == "") mText = mOldText;
			UpdateLabel();
		}
	}

	void Update() {
		if (!mSelected) return;
		string typed = Input.inputString;
		foreach (char c in typed) {
			if (c == '\b') {
				if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1);
			} else if (c == '\n' || c == '\r') {
				Submit();
				return;
			} else if (c >= ' ' && (maxChars <= 0 || mText.Length < maxChars)) {
				mText += c;
			}
		}
		UpdateLabel();
	}

	void OnKey(KeyCode key) {
		if (mSelected && key == KeyCode.Return) Submit();
	}

	// the receiver gets the text while the label still shows the caret; the label then stays as the receiver left it
	void Submit() {
		UpdateLabel();
		mSelected = false;
		current = this;
		GameObject target = eventReceiver != null ? eventReceiver : gameObject;
		target.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
		current = null;
		selected = false;
	}

	void UpdateLabel() {
		if (label != null) label.text = mSelected ? mText + caratChar : mText;
	}
}
