using UnityEngine;

public class EvtenoFan : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// 200 degrees per second around local up, independent of frame rate.
		transform.Rotate(Vector3.up  * 200f * Time.deltaTime);
	
	}
	
}
