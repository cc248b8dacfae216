/*
 * Turns this object to face the main camera after every frame's Update calls.
 */
using UnityEngine;

public class EnemyInfo : MonoBehaviour {


	void LateUpdate(){
	
		transform.LookAt(Camera.main.transform);
	
	}
	
}
