using UnityEngine;

public class EvtenoSpinningObstacle : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// 300 degrees per second around local up, a full turn every 1.2 seconds.
		transform.Rotate(Vector3.up  * 300f * Time.deltaTime);
	
	}
}
