using UnityEngine;

public class CargoPlane : MonoBehaviour {

    private Vector3 DropZone;
	private float FlightY;
	
	private bool CrateDropped;
	
	public GameObject Crate;
	
	// Use this for initialization
	void Start () {
		
	 GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("DropLabel").gameObject.SetActive(true);
		
	 if(PhotonNetwork.isMasterClient){
		
	
			
		if(ControlScript.Instance.ClassicMap.activeSelf){
			
	 	  // If neither map is active, DropZone stays at the origin.
	 	  DropZone = new Vector3(Random.Range(-1120, 700), 175f, Random.Range(-620, 290));
		
		}else if(ControlScript.Instance.BlockMap.activeSelf)
		{
		 DropZone = new Vector3(Random.Range(-50, 290), 100, Random.Range(515, 875));
		}	
		
		// Rotation
		FlightY = Random.Range(0, 360);
	
		// Set Position and Rotation
		transform.position = DropZone;
		transform.rotation = Quaternion.AngleAxis(FlightY, Vector3.up);
		// Push back
		transform.Translate(-Vector3.forward * 1500f);
		
		// Send off Data
		RandomMatchmaker.Instance.SetSpawnPlane(DropZone, FlightY);
		
		
	  }	
	}
	
	public void PhotonInit(Vector3 newDropZone, float newFlightY){
		
		
		
		DropZone = newDropZone;
		FlightY = newFlightY;
		
		// Set Position and Rotation
		transform.position = DropZone;
		transform.rotation = Quaternion.AngleAxis(FlightY, Vector3.up);
		// Push back
		transform.Translate(-Vector3.forward * 1450f);
		
	}
		
	// Update is called once per frame
	void Update () {
	
		transform.Translate(Vector3.forward * Time.deltaTime * 100); // Move Forward
		
		
		if(PhotonNetwork.isMasterClient){  // If master client
		  // Within 25 units of the zone; CrateDropped makes the spawn happen once per plane.
		  if(Vector3.Distance(transform.position, DropZone) < 25f && !CrateDropped){ // If close to drop zone
			  
			CrateDropped = true;
			RandomMatchmaker.Instance.SpawnBonusCrate(DropZone.x, DropZone.z, transform.rotation);
			Debug.Log("Drop Crate");  // Drop box
		  }	
		}
		
		
		// Destroyed once either horizontal coordinate leaves the range -3000 to 3000.
		if(transform.position.z > 3000 || transform.position.z < -3000 || transform.position.x > 3000 || transform.position.x < -3000){ // If the plane goes off the map
			
			Destroy(gameObject); // Disappear
			
		}
	
	}
	
	
	
}
