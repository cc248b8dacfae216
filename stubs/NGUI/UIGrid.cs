// Stand-in for NGUI's UIGrid (NGUI is not available here): lays its active children out in columns of cellHeight
// steps (maxPerLine children a column, 0 = one column), the columns cellWidth apart, in child order.
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;
	bool mReposition;

	// Lays out now and again next frame, when children destroyed this frame are gone.
	public void RepositionNow() { Reposition(); mReposition = true; }

	void Update() { if (mReposition) { mReposition = false; Reposition(); } }

	public void Reposition() {
		int n = 0;
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			int x = maxPerLine > 0 ? n / maxPerLine : 0, y = maxPerLine > 0 ? n % maxPerLine : n;
			t.localPosition = new Vector3(cellWidth * x, 0f - cellHeight * y, t.localPosition.z);
			n++;
		}
	}
}
