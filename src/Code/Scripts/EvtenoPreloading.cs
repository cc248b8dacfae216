/*
 * Starts loading scene index 1 in the background and meanwhile steps a loading label through timed
 * messages, one per second. The messages follow elapsed time, not load progress.
 */
using UnityEngine;
using System.Collections;

public class EvtenoPreloading : MonoBehaviour {

	
	private float loadingTimer;
	
	// Use this for initialization
	IEnumerator Start () {
	
		AsyncOperation async = Application.LoadLevelAsync(1);
		yield return async;
		Debug.Log("Loading complete");
	
	}
	
	// Update is called once per frame
	void Update () {
		
		loadingTimer += Time.deltaTime;
		
		UILabel loadName = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").transform.Find("LoadingText").GetComponent<UILabel>();
	
		// Later checks overwrite earlier ones in the same frame: at 3.5 seconds the first three
		// pass and Loading Obstacles is what shows.
		if(loadingTimer >= 1){
			
			 loadName.text = "Loading Textures";
		}
		
		if(loadingTimer >= 2){
			
			 loadName.text = "Loading Vehicles";
		}
		
		if(loadingTimer >= 3){
			
			 loadName.text = "Loading Obstacles";
		}
		
		if(loadingTimer >= 4){
			
			 loadName.text = "Loading Items";
		}
		
		if(loadingTimer >= 5){
			
			 loadName.text = "Final Loading";
		}
	
	}
	
}
