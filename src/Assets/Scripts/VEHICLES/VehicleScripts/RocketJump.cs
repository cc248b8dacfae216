/*
 * Launches a vehicle that drives into this trigger. When a collider named "frontcol" enters, a
 * coroutine waits briefly, pushes that collider's grandparent rigidbody with an explosion impulse
 * sized by the current vehicle index, then marks the target's VehicleParent as crashing. The _in
 * flag, cleared on trigger exit, blocks new jumps once it is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class RocketJump : MonoBehaviour {

	/// <summary>
	/// Set 0.2 s after entry, not at entry, so entries within that delay still pass the check.
	/// </summary>
	private bool _in;
	public Transform target;
	private VehicleParent targetScript;
public ControlScript controlScript;
	void OnTriggerEnter(Collider otherCollider){
	
		if((_in==false) && otherCollider.name == "frontcol") { 
			StartCoroutine(TriggerJump(otherCollider));
				}
		}

	IEnumerator TriggerJump(Collider otherCollider){
		yield return new WaitForSeconds(0.2f);
		_in = true;
		Debug.Log("Jumping Vehicle is: "+ControlScript.currentVehicleStatic);
		
		// The branches differ only in force and upwards modifier; unlisted indices (such as 1 or
		// 4) apply no force but still reach the crashing step below.
		if(ControlScript.currentVehicleStatic == 0){
			// Expects frontcol two levels below the rigidbody; radius 10 around the collider's
			// position.
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(60000f, otherCollider.transform.position, 10f, 50000f, ForceMode.Impulse);}
		else if(ControlScript.currentVehicleStatic == 2){
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(25000f, otherCollider.transform.position, 10f, 50000f, ForceMode.Impulse);}
		else if(ControlScript.currentVehicleStatic == 3){
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(12000f, otherCollider.transform.position, 10f, 50000f, ForceMode.Impulse);}
		else if(ControlScript.currentVehicleStatic == 5){
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(85000f, otherCollider.transform.position, 10f, 50000f, ForceMode.Impulse);}
		else if(ControlScript.currentVehicleStatic == 6){
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(45000f, otherCollider.transform.position, 10f, 50000f, ForceMode.Impulse);}
		else if(ControlScript.currentVehicleStatic == 7){
			// Vehicles 7 and 11 use the largest forces (225000, 600000) but different upwards
			// modifiers (60000, 25000).
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(225000f, otherCollider.transform.position, 10f, 60000f, ForceMode.Impulse);}
		else if(ControlScript.currentVehicleStatic == 11){
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(600000f, otherCollider.transform.position, 10f, 25000f, ForceMode.Impulse);}
		else if(ControlScript.currentVehicleStatic == 13){
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(45000f, otherCollider.transform.position, 10f, 50000f, ForceMode.Impulse);}
		else if(ControlScript.currentVehicleStatic == 14){
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(50000f, otherCollider.transform.position, 10f, 50000f, ForceMode.Impulse);}
		else if(ControlScript.currentVehicleStatic == 16){
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(90000f, otherCollider.transform.position, 10f, 25000f, ForceMode.Impulse);}
		else if(ControlScript.currentVehicleStatic == 17){
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(60000f, otherCollider.transform.position, 10f, 50000f, ForceMode.Impulse);}
		
	
		yield return new WaitForSeconds(0.2f);

		// Crashing goes to target, not necessarily the launched vehicle, and target must be
		// assigned or this throws.
		targetScript = target.GetComponent<VehicleParent>();
		targetScript.crashing = true;
	}

	void OnTriggerExit(){
		_in = false;
	}
}
