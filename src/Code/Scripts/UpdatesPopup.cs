using UnityEngine;

public class UpdatesPopup : MonoBehaviour {
	
	public static UpdatesPopup Instance; // Reference to script (set when the popup first shows)
	
	void Awake () {
	
		Instance = this;
	
	}
	
	public void ClosePopup () // Close button and Escape (ControlScript)
	{
		gameObject.SetActive(false);
	}
}
