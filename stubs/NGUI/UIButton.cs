// Stand-in for NGUI's UIButton (NGUI is not available here): enabled while its object's collider is, and tints
// the widget on its own object with its colours.
using UnityEngine;

public class UIButton : MonoBehaviour {
	public Color defaultColor = Color.white;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	public bool isEnabled {
		get { Collider c = collider; return enabled && c != null && c.enabled; }
		set {
			Collider c = collider;
			if (c != null && c.enabled != value) { c.enabled = value; UpdateColor(true); }
		}
	}

	public void UpdateColor(bool instant) {
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = isEnabled ? defaultColor : disabledColor;
	}
}
