// Stand-in for NGUI's UIInput (NGUI is not available here): holds the typed value and the default text, and shows
// the value (or, while it is empty, the default text) on the UILabel of its own object.
using UnityEngine;

public class UIInput : MonoBehaviour {
	string mValue = "", mDefault = "";

	public string value { get { return mValue; } set { mValue = value ?? ""; Show(); } }
	public string defaultText { get { return mDefault; } set { mDefault = value ?? ""; Show(); } }

	// What NGUI's UICamera sends the selected input when the player types (the host's `send <input> OnInput <text>`).
	void OnInput(string typed) { value = mValue + typed; }

	void Show() {
		UILabel label = GetComponent<UILabel>();
		if (label != null) label.text = mValue == "" ? mDefault : mValue;
	}
}
