using UnityEngine;

public class EvtenoPickup : MonoBehaviour {
	
	public bool capsule;
	public bool coin;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(capsule){
		
		// Capsules spin about world up; the others spin about local axes, all at 50 degrees per
		// second.
		transform.Rotate(Vector3.up  * 50f * Time.deltaTime, Space.World);
			
		}
		else if(coin){
		
		transform.Rotate(Vector3.forward  * 50f * Time.deltaTime);
			
		}
		else{
		
		transform.Rotate(Vector3.up  * 50f * Time.deltaTime);
			
		}	
		
	}
}
