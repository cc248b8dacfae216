using UnityEngine;

public class CrateParticle : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	// Resets the world rotation every frame, so the particles stay upright however the crate
	// turns.
	transform.eulerAngles = Vector3.zero;
		
	}
}
