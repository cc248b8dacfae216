using UnityEngine;

public class CrateParticle : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	transform.eulerAngles = new Vector3(0, 0, 0);
		
	}
}
