/*
 * Fades a tire-mark mesh. Once done is set, a countdown from ControlScript.tireMarkTime runs, then
 * vertex alphas drop each frame until all reach zero and the object is destroyed.
 */
using UnityEngine;
public class TireMarkScript : MonoBehaviour {

	[System.NonSerialized]
	public bool done;
	float timer;
	float alph = 1;
	Color[] col;
	float delta;
	public bool isSmooth;
	public Texture2D smoothTexture;
	public Material rimMaterial;
	MeshFilter meshFil;

	void Start(){
		timer = ControlScript.tireMarkTime;
		meshFil = GetComponent<MeshFilter>();
		if(isSmooth){
			renderer.material.mainTexture = smoothTexture;
		}
	}

	void Update () {
		delta = ControlScript.delta;
	
		if(done){
			timer -= delta;
		}
	
		if(timer <= 0){
			alph = 0;
			col = meshFil.mesh.colors;
			for (int a=0; a<col.Length; a++) {
				// Alpha drops at least 0.002 per frame, and alph keeps the largest remaining
				// alpha.
				col[a].a -= Mathf.Max(0.002f, 0.001f*delta);
				if(col[a].a > alph){
					alph = col[a].a;
				}
			}
			meshFil.mesh.colors = col;
		}
	
		if(alph <= 0 && done){
			Destroy(gameObject);
		}
	}
}
