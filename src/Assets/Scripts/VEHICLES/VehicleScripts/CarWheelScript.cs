/*
 * Finds the ground under one wheel and draws the wheel's skid marks. VehicleParent calls Cast on
 * every physics step, which fills grounded, contactPoint, normal and compress, and then sets
 * skidding; this script's own FixedUpdate reads those values to grow a strip mesh from the
 * TireMark prefab. Hitting something tagged Spikes pops the wheel: the cast radius shrinks to the
 * rim and a spark follows it until RandomMatchmaker.repairTires restores the tire.
 */
using UnityEngine;
using System.Collections.Generic;
public class CarWheelScript : MonoBehaviour {

	public float radius = 0.4f;
	public float reach = 0.4f;
	public float rimFactor = 0.6f;
	public float markWidth = 0.3f;
	public Transform sparkPrefab;

	[System.NonSerialized]
	public VehicleParent vp;
	[System.NonSerialized]
	public bool grounded, skidding, popped;
	[System.NonSerialized]
	public Vector3 contactPoint, normal = Vector3.up;
	[System.NonSerialized]
	public float compress;
	[System.NonSerialized]
	public Vector3 sparkPos;
	[System.NonSerialized]
	public Quaternion sparkRot;

	Transform spark;
	Transform mark;
	Mesh markMesh;
	List<Vector3> markVerts = new List<Vector3>();
	Vector3 lastMark;

	public void Cast(){
		Vector3 d = -vp.transform.up;
		Vector3 vel = vp.rigidbody.velocity;
		// The ray starts above the wheel, by 1 plus one step of vertical travel, so a fast fall
		// cannot start it below the ground. At vel.y -30 and a step of 0.02, lift is 1.6 and the
		// ray is 2.4 long; a hit at distance 1.8 gives compress 1.6 + 0.4 - 1.8 = 0.2.
		float lift = 1f + Mathf.Abs(vel.y) * Time.fixedDeltaTime;
		float r = popped ? radius * rimFactor : radius;
		RaycastHit hit;
		grounded = VehicleParent.Ray(vp.transform, transform.position - d * lift, d, lift + r + reach, out hit);
		if(grounded){
			contactPoint = hit.point;
			normal = hit.normal;
			compress = lift + r - hit.distance;
			if(hit.collider.gameObject.tag == "Spikes"){
				Pop();
			}
		}else{
			contactPoint = transform.position + d * r;
			normal = vp.transform.up;
		}
		sparkPos = contactPoint;
		sparkRot = Quaternion.LookRotation(vel.sqrMagnitude > 0.01f ? -vel : -vp.transform.forward, normal);
	}

	public void Pop(){
		if(popped){
			return;
		}
		popped = true;
		if(sparkPrefab){
			spark = Instantiate(sparkPrefab, transform.position, transform.rotation) as Transform;
			spark.GetComponent<SparkScript>().target = transform;
		}
	}

	void Update(){
		if(popped && RandomMatchmaker.repairTires){
			popped = false;
			if(spark){
				Destroy(spark.gameObject);
			}
		}
	}

	void FixedUpdate(){
		if(vp && grounded && ControlScript.tireMark && (skidding || popped && vp.velMag > 1f)){
			Vector3 p = contactPoint + normal * 0.02f;
			if(!mark){
				mark = Instantiate(ControlScript.tireMark, Vector3.zero, Quaternion.identity) as Transform;
				markMesh = new Mesh();
				mark.GetComponent<MeshFilter>().mesh = markMesh;
				TireMarkScript tm = mark.GetComponent<TireMarkScript>();
				if(popped && tm.rimMaterial){
					mark.renderer.material = tm.rimMaterial;
				}
				markVerts.Clear();
				AddMark(p);
			}else if((p - lastMark).magnitude >= 5f / Mathf.Max(1, ControlScript.tireMarkQuality)){
				AddMark(p);
			}
			if(markVerts.Count >= ControlScript.tireMarkLength * 2){
				EndMark();
			}
		}else if(mark){
			EndMark();
		}
	}

	void AddMark(Vector3 p){
		Vector3 side = vp.transform.right * markWidth * 0.5f;
		markVerts.Add(p - side);
		markVerts.Add(p + side);
		int n = markVerts.Count;
		Color[] cols = new Color[n];
		for(int i = 0; i < n; i++){
			// The first pair of vertices is transparent so the mark fades in. Each later pair
			// forms a quad with the pair before it, so 6 vertices give 2 quads and 12 triangle
			// indices.
			cols[i] = new Color(1f, 1f, 1f, i < 2 ? 0f : 1f);
		}
		int[] tris = new int[Mathf.Max(0, n - 2) * 3];
		for(int i = 0; i + 3 < n; i += 2){
			int t = i * 3;
			tris[t] = i;
			tris[t + 1] = i + 2;
			tris[t + 2] = i + 1;
			tris[t + 3] = i + 1;
			tris[t + 4] = i + 2;
			tris[t + 5] = i + 3;
		}
		markMesh.vertices = markVerts.ToArray();
		markMesh.colors = cols;
		markMesh.triangles = tris;
		lastMark = p;
	}

	void EndMark(){
		mark.GetComponent<TireMarkScript>().done = true;
		mark = null;
	}

	void OnDestroy(){
		if(mark){
			EndMark();
		}
		if(spark){
			Destroy(spark.gameObject);
		}
	}
}
