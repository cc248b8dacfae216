/*
 * Snaps the main camera to a fixed pose while a car's front collider is inside this trigger, with
 * its follow script turned off, and turns the follow script back on when the collider leaves.
 */
using UnityEngine;

public class CoinDropCamera : MonoBehaviour
{
	
	public Transform mainCam; // drag MainCamera here
	CameraScript camScript;
	public Transform camTarget;
	void OnTriggerEnter(Collider otherCollider)
	{
		if(otherCollider.name != "frontcol")
			return;
		
		// In multiplayer, only the car tagged PlayerCar, two parents above the collider, moves the
		// camera; in single player any car does.
		if(otherCollider.gameObject.transform.parent.transform.parent.gameObject.tag != "PlayerCar" &&ControlScript.Instance.multiPlayer)
			return;
		camScript = mainCam.GetComponent<CameraScript>();
		camScript.enabled = false;
		
		mainCam.position = camTarget.position;
		mainCam.rotation = camTarget.rotation;
		
		
	}
	
	void OnTriggerExit(Collider otherCollider)
	{
		if(otherCollider.name != "frontcol")
			return;
		
		if(otherCollider.gameObject.transform.parent.transform.parent.gameObject.tag != "PlayerCar" &&ControlScript.Instance.multiPlayer)
			return;
		camScript = mainCam.GetComponent<CameraScript>();
		camScript.enabled = true;
		
	}
}
