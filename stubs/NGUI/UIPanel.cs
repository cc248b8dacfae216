// Stand-in for NGUI's UIPanel (NGUI is not available here): keeps its draw depth.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public int depth;
}
