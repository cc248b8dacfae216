/*
 * Swings the object's local rotation by a sine of game time, at most 40.2 degrees either way. It
 * turns about the axis of the first true flag, in the order back, forward, left, right. With no
 * flag true, the rotation is left alone.
 */
using UnityEngine;

public class EvtenoPendulum : MonoBehaviour {

	public bool back;
	public bool forward;
	public bool left;
	public bool right;
	
	private float speed = 2;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	
	if(back){
		
		// With speed 2, the swing repeats every π seconds, about 3.1.
		transform.localRotation = Quaternion.AngleAxis(Mathf.Sin(Time.time * speed) * 40.2f, Vector3.back); 
		
	}
	else if(forward){
		
		transform.localRotation = Quaternion.AngleAxis(Mathf.Sin(Time.time * speed) * 40.2f, Vector3.forward);
		
	}
	else if(left){
		
		transform.localRotation = Quaternion.AngleAxis(Mathf.Sin(Time.time * speed) * 40.2f, Vector3.left);
		
	}
	else if(right){
		
		transform.localRotation = Quaternion.AngleAxis(Mathf.Sin(Time.time * speed) * 40.2f, Vector3.right);
		
	}
	
	}
}
