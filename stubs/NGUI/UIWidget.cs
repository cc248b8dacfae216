// Stand-in for NGUI's widgets UIWidget, UILabel and UISprite (NGUI is not available here): a widget keeps its
// colour and alpha, a label its text. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
}
