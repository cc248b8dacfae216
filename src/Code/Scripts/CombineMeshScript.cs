using UnityEngine;


[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class CombineMeshScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		// Find all meshes included as children
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		
		
		// Create array ready for data
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		
		
		int i = 0;
		
		while(i < meshFilters.Length){
			
			combine[i].mesh = meshFilters[i].sharedMesh;
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			
			
			meshFilters[i].gameObject.SetActive(false); // Deactivates the other mesh parts.
			
			i++;
		}
		
		transform.GetComponent<MeshFilter>().mesh = new Mesh(); // Creates a new/empty mesh
		
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine); // Applies the mesh data to the (main) Mesh Filter
	
		transform.gameObject.SetActive(true); // Activates the "active mesh" GameObject
	
	}
	
}
