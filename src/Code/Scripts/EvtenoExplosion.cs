using UnityEngine;

public class EvtenoExplosion : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	if(gameObject.particleSystem){
	// Duration plus start lifetime lets the last emitted particle finish. Without a particle
	// system the object is never destroyed.
	Destroy(gameObject, (gameObject.particleSystem.duration + gameObject.particleSystem.startLifetime)); // Destroy this after the particle system is over
	}
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
