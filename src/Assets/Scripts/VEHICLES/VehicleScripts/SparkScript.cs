/*
 * Each frame, once the target's CarWheelScript is cached, moves this object to that wheel's spark
 * position and rotation.
 */
using UnityEngine;
public class SparkScript : MonoBehaviour {
	
	[System.NonSerialized]
	public Transform target;
	CarWheelScript wheelScript;

	void Update(){
		if(target){
			if(!wheelScript){
				wheelScript = target.GetComponent<CarWheelScript>();
			}else{
				transform.position = target.GetComponent<CarWheelScript>().sparkPos;
				transform.rotation = target.GetComponent<CarWheelScript>().sparkRot;
			}
		}
	}
}
