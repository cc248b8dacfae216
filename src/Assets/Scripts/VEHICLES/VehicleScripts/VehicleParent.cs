/*
 * Drives a car arcade-style by setting the rigidbody's velocity directly on each physics step
 * instead of applying forces. Update merges the touch pedals, which the On/Off messages set, with
 * the input names ControlScript holds. FixedUpdate has each wheel cast, averages the grounded
 * wheels' normals and compression, then snaps the body to the ground and steers, accelerates,
 * brakes, slides and scores. Drifting and airtime build tempScore, which Bank adds to score on a
 * clean finish and Crash throws away. Network copies tagged EnemyCar skip input, driving and
 * collision handling.
 */
using UnityEngine;
public class VehicleParent : MonoBehaviour {

	public float camZoom;
	public float camAngleChange;
	public bool camRoll = true;
	public bool rollCrash;
	public Vector3 camForward = new Vector3(0, 1, 0.5f);
	public Vector3 camBack = new Vector3(0, 1, -0.5f);
	public Transform norm;
	public CarWheelScript[] wheels;
	public bool hasEngine;
	public AudioSource engine;
	public AudioSource hitSource;
	public float minPitch = 0.5f;
	public float maxPitch = 2f;
	public float boostBurnRate = 1f;
	public float boostPower = 1f;
	public bool autoShift = true;
	public int boostType;
	public float topSpeed = 40f;
	public float accel = 12f;
	public float brakeForce = 25f;
	public float reverseSpeed = 12f;
	public float steerRate = 100f;
	public float grip = 6f;
	public float gravity = 20f;
	public float bodyHeight = 0.5f;
	public int gears = 5;
	public float fuelRate = 0.02f;

	[System.NonSerialized]
	public float volumeFactor = 1f;
	[System.NonSerialized]
	public bool crashing, boosting, oneGrounded, inWater, drifting;
	[System.NonSerialized]
	public float forwardSpeed, sideSpeed, upSpeed, velMag;
	[System.NonSerialized]
	public Vector3 normalAverage = Vector3.up;
	[System.NonSerialized]
	public int gear, boostChain;
	[System.NonSerialized]
	public float boost = 1f;
	[System.NonSerialized]
	public float tempBoost, driftDist, airDistance, airHeight, score, tempScore, damage, survivalTime;
	[System.NonSerialized]
	public float fuel = 1f;

	bool gasPedal, brakePedal, leftPedal, rightPedal, boostPedal, ebrake, boostIn, wasAir;
	float gas, brake, steer, flip, roll, airTime, takeoffY, crashTimer, chainTimer;

	void Awake(){
		if(!norm){
			norm = new GameObject("Norm").transform;
			norm.parent = transform;
		}
		norm.position = transform.position;
		norm.rotation = transform.rotation;
		foreach(CarWheelScript w in wheels){
			if(w){
				w.vp = this;
			}
		}
	}

	/// <summary>
	/// An empty input name reads as zero or not pressed, so unmapped controls are ignored; Button
	/// also counts a positive axis as pressed.
	/// </summary>
	static float Axis(string n){ return string.IsNullOrEmpty(n) ? 0f : Input.GetAxis(n); }
	static bool Button(string n){ return !string.IsNullOrEmpty(n) && (Input.GetButton(n) || Input.GetAxis(n) > 0); }
	static bool ButtonDown(string n){ return !string.IsNullOrEmpty(n) && Input.GetButtonDown(n); }

	void Update(){
		if(gameObject.tag == "EnemyCar"){
			return;
		}
		float accelAxis = Axis(ControlScript.accelAxisStatic);
		// A positive accel axis counts as gas and a negative one as brake: with accel at -0.6 and
		// no pedals, gas is 0 and brake is 0.6.
		gas = Mathf.Clamp01(Mathf.Max(gasPedal ? 1f : 0f, Mathf.Max(Axis(ControlScript.gasAxisStatic), accelAxis)));
		brake = Mathf.Clamp01(Mathf.Max(brakePedal ? 1f : 0f, Mathf.Max(Axis(ControlScript.brakeAxisStatic), -accelAxis)));
		steer = Mathf.Clamp(Axis(ControlScript.steerAxisStatic) + (rightPedal ? 1f : 0f) - (leftPedal ? 1f : 0f), -1f, 1f);
		flip = Axis(ControlScript.flipAxisStatic);
		roll = Axis(ControlScript.rollAxisStatic);
		boostIn = boostPedal || Button(ControlScript.boostButtonStatic);
		ebrake = Button(ControlScript.ebrakeButtonStatic);
		if(!autoShift){
			if(ButtonDown(ControlScript.upShiftButtonStatic)){
				gear = Mathf.Min(gear + 1, gears);
			}
			if(ButtonDown(ControlScript.downShiftButtonStatic)){
				gear = Mathf.Max(gear - 1, -1);
			}
		}
		if(ButtonDown(ControlScript.resetButtonStatic)){
			Vector3 f = transform.forward;
			f.y = 0;
			// Reset lifts the car 2 units and faces it along its flattened forward, falling back
			// to world forward when the car points straight up or down.
			Place(transform.position + Vector3.up * 2f, Quaternion.LookRotation(f.sqrMagnitude < 0.01f ? Vector3.forward : f, Vector3.up));
		}
		if(ButtonDown(ControlScript.respawnButtonStatic)){
			Place(ControlScript.spawnPoint, Quaternion.LookRotation(ControlScript.spawnRot, Vector3.up));
		}
	}

	void Place(Vector3 pos, Quaternion rot){
		transform.position = pos;
		transform.rotation = rot;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		wasAir = false;
		airTime = 0;
	}

	void FixedUpdate(){
		if(gameObject.tag == "EnemyCar"){
			return;
		}
		float dt = Time.fixedDeltaTime;
		Vector3 v = rigidbody.velocity;
		int n = 0, popped = 0;
		float comp = 0;
		Vector3 nsum = Vector3.zero;
		foreach(CarWheelScript w in wheels){
			if(w){
				w.Cast();
				if(w.grounded){
					n++;
					nsum += w.normal;
					comp += w.compress;
				}
				if(w.popped){
					popped++;
				}
			}
		}
		oneGrounded = n > 0;
		normalAverage = oneGrounded ? nsum.normalized : Vector3.up;
		bool upright = Vector3.Dot(transform.up, Vector3.up) > 0.5f;
		bool landed = oneGrounded;
		if(oneGrounded){
			float vn = Vector3.Dot(v, normalAverage);
			if(vn < 2f){
				// Only when the car is not leaving the surface at 2 or more: the body is pushed
				// out by the mean wheel compression, and any velocity into the ground is removed,
				// so the wheels hold the car up without springs.
				transform.position += normalAverage * (comp / n);
				if(vn < 0){
					v -= normalAverage * vn;
				}
			}
			Vector3 f = transform.forward - normalAverage * Vector3.Dot(transform.forward, normalAverage);
			if(f.sqrMagnitude > 0.001f){
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(f, normalAverage), 0.2f);
			}
		}else{
			RaycastHit hit;
			float lift = 1f + Mathf.Abs(v.y) * dt;
			// With no wheel down, a short ray from the body catches a car lying on its roof or
			// side, so it counts as landed and rests instead of falling through.
			if(Ray(transform, transform.position + Vector3.up * lift, Vector3.down, lift + bodyHeight, out hit)){
				landed = true;
				transform.position += Vector3.up * (lift + bodyHeight - hit.distance);
				v.y = Mathf.Max(0, v.y);
			}
		}

		bool canDrive = !(ControlScript.challengeMode && (fuel <= 0 || damage >= 1f));
		float g = canDrive ? gas : 0;
		boosting = boostIn && canDrive && boost > 0;
		if(boosting){
			// Boost drains at 0.1 × boostBurnRate per second and refills at 0.1 per second
			// otherwise, so a full boost lasts 10 s at burn rate 1.
			boost = Mathf.Max(0, boost - boostBurnRate * 0.1f * dt);
			v += transform.forward * boostPower * 10f * dt;
		}else{
			boost = Mathf.Min(1f, boost + 0.1f * dt);
		}
		if(ControlScript.challengeMode && canDrive){
			// Fuel burns at 20% of fuelRate at idle, rising to the full rate at full gas.
			fuel = Mathf.Max(0, fuel - Mathf.Lerp(0.2f, 1f, g) * fuelRate * dt);
			survivalTime += dt;
		}

		bool drive = oneGrounded && upright && !inWater;
		if(drive){
			// Turning scales with forward speed up to 5 and reverses direction when backing up; a
			// stationary car does not turn.
			transform.rotation = transform.rotation * Quaternion.Euler(0, steer * steerRate * Mathf.Clamp(Vector3.Dot(v, transform.forward) / 5f, -1f, 1f) * dt, 0);
		}
		forwardSpeed = Vector3.Dot(v, transform.forward);
		sideSpeed = Vector3.Dot(v, transform.right);
		upSpeed = Vector3.Dot(v, transform.up);
		if(drive){
			float f = forwardSpeed;
			// Each popped wheel costs a share of 30% of top speed: 2 popped of 4 gives 40 × 0.85 =
			// 34, and boosting adds 15 × boostPower.
			float top = topSpeed * (1f - 0.3f * popped / Mathf.Max(1, wheels.Length)) + (boosting ? 15f * boostPower : 0);
			int dir = autoShift ? 1 : (gear == 0 ? 0 : (gear < 0 ? -1 : 1));
			if(!autoShift && gear > 0){
				top *= (float)gear / gears;
			}
			if(g > 0 && dir > 0){
				// Above top speed, for example after a boost ends, speed eases back at accel
				// instead of being cut at once.
				f = f < top ? Mathf.Min(top, f + accel * g * dt) : Mathf.MoveTowards(f, top, accel * dt);
			}else if(g > 0 && dir < 0){
				f = Mathf.MoveTowards(f, -reverseSpeed, accel * g * dt);
			}
			if(brake > 0){
				// Brakes slow the car while it moves forward faster than 0.5; with automatic
				// gears, holding brake below that backs the car up to -reverseSpeed.
				f = f > 0.5f || !autoShift ? Mathf.MoveTowards(f, 0, brakeForce * brake * dt) : Mathf.Max(-reverseSpeed, f - accel * 0.5f * brake * dt);
			}
			if(g == 0 && brake == 0 || ebrake){
				f = Mathf.MoveTowards(f, 0, (ebrake ? brakeForce * 0.5f : 2f) * dt);
			}
			// Each step keeps 1 - grip × dt of the sideways speed: at grip 6 and dt 0.02 that is
			// 88%. The e-brake sets the rate to 1 and popped tires halve their share of it, so the
			// car slides more.
			float s = sideSpeed * (1f - Mathf.Min(1f, (ebrake ? 1f : grip) * (1f - 0.5f * popped / Mathf.Max(1, wheels.Length)) * dt));
			v = transform.forward * f + transform.right * s + transform.up * upSpeed;
			forwardSpeed = f;
			sideSpeed = s;
		}else if(!landed){
			v += Vector3.down * gravity * dt;
			transform.rotation = transform.rotation * Quaternion.Euler(flip * 180f * dt, steer * steerRate * 0.5f * dt, -roll * 180f * dt);
		}else{
			// When resting off its wheels, horizontal speed bleeds away at 8 per second.
			v = Vector3.MoveTowards(v, new Vector3(0, v.y, 0), 8f * dt);
		}
		if(inWater){
			v *= 0.97f;
		}
		rigidbody.velocity = v;
		velMag = v.magnitude;

		drifting = oneGrounded && !crashing && Mathf.Abs(sideSpeed) > 4f && velMag > 5f;
		foreach(CarWheelScript w in wheels){
			if(w){
				w.skidding = drifting || ebrake && velMag > 2f || brake > 0.5f && forwardSpeed > 5f;
			}
		}
		if(drifting){
			driftDist += velMag * dt;
			// A drift scores 5 per unit travelled; it is banked as soon as the drift stops.
			tempScore = Mathf.Round(driftDist * 5f);
		}else if(driftDist > 0){
			Bank();
		}

		if(!landed){
			if(!wasAir){
				wasAir = true;
				airTime = airDistance = airHeight = 0;
				takeoffY = transform.position.y;
			}
			airTime += dt;
			airDistance += new Vector2(v.x, v.z).magnitude * dt;
			airHeight = Mathf.Max(airHeight, transform.position.y - takeoffY);
			// Air scores 10 per unit of horizontal distance plus 20 per unit of height: 12 across
			// and 3 up gives 180. Crashing or water zeroes it.
			tempScore = crashing || inWater ? 0 : Mathf.Round(airDistance * 10f + airHeight * 20f);
		}else if(wasAir){
			wasAir = false;
			if(oneGrounded && upright){
				// Landing upright banks the jump only after more than 0.3 s in the air; landing
				// any other way is a crash.
				if(airTime > 0.3f && !crashing){
					Bank();
				}
				tempScore = 0;
			}else{
				Crash();
			}
			airDistance = airHeight = 0;
		}
		// The pending score also fills the temporary boost at 1 per 1000 points, capped at 1.
		tempBoost = Mathf.Min(1f, tempScore * 0.001f);

		if(crashing && oneGrounded && upright){
			crashTimer += dt;
			// A crash ends only after more than 1 s upright with a wheel down.
			if(crashTimer > 1f){
				crashing = false;
			}
		}else{
			crashTimer = 0;
		}
		// The chain resets after 3 s on the ground without drifting.
		chainTimer = landed && !drifting ? chainTimer + dt : 0;
		if(chainTimer > 3f){
			boostChain = 0;
		}

		float spd = Mathf.Abs(forwardSpeed);
		float band = topSpeed / gears;
		if(autoShift){
			// With automatic gears, each gear covers topSpeed / gears: at 40 and 5 gears the band
			// is 8, so speed 20 gives gear 3 and rpm 20/8 - 2 = 0.5.
			gear = forwardSpeed < -0.5f ? -1 : (spd < 0.5f && gas == 0 ? 0 : Mathf.Clamp(1 + (int)(spd / band), 1, gears));
		}
		float rpm = gear == 0 ? gas : Mathf.Clamp01(spd / band - Mathf.Max(0, gear - 1));
		if(hasEngine && engine){
			engine.pitch = Mathf.Lerp(minPitch, maxPitch, rpm) * Time.timeScale;
		}

		Vector3 nf = transform.forward - normalAverage * Vector3.Dot(transform.forward, normalAverage);
		norm.position = transform.position;
		if(nf.sqrMagnitude > 0.001f){
			norm.rotation = Quaternion.LookRotation(nf, normalAverage);
		}
	}

	void Bank(){
		if(tempScore > 0){
			// Boost types 1 and 3 multiply the banked score by the current chain, counting a chain
			// of 0 as 1.
			score += tempScore * (boostType == 1 || boostType == 3 ? Mathf.Max(1, boostChain) : 1);
			boostChain++;
			boost = Mathf.Min(1f, boost + tempBoost);
			chainTimer = 0;
		}
		tempScore = 0;
		driftDist = 0;
	}

	void Crash(){
		crashing = true;
		tempScore = 0;
		driftDist = 0;
		boostChain = 0;
		if(hitSource){
			hitSource.Play();
		}
	}

	void OnCollisionEnter(Collision col){
		if(gameObject.tag == "EnemyCar"){
			return;
		}
		Transform t = col.collider.transform;
		// Walks up from the collider hit to find an EnemyCar root, so hitting any part of another
		// car counts.
		while(t && t.gameObject.tag != "EnemyCar"){
			t = t.parent;
		}
		if(t && gameObject.tag == "PlayerCar" && RandomMatchmaker.Instance){
			object status = PhotonNetwork.player.customProperties["InfectedStatus"];
			if(status != null && (status.ToString() == "Zombie" || status.ToString() == "HostZombie")){
				RandomMatchmaker.Instance.PlayerCrashedInto(t.GetComponent<PhotonView>().owner.ID);
			}
		}
		float impact = col.relativeVelocity.magnitude;
		if(impact > 5f){
			if(hitSource){
				hitSource.Play();
			}
			if(ControlScript.challengeMode){
				// In challenge mode, damage grows 0.02 per unit of impact above 5: an impact of 15
				// adds 0.2, and damage 1 stops driving.
				damage = Mathf.Min(1f, damage + (impact - 5f) * 0.02f);
			}
			if(impact > 20f){
				Crash();
				rigidbody.velocity *= 0.5f;
			}
		}
	}

	void OnTriggerEnter(Collider trig){
		// Layer 4 is Unity's built-in Water layer.
		if(trig.gameObject.layer == 4){
			inWater = true;
		}
		if(trig.gameObject.tag == "Spikes"){
			foreach(CarWheelScript w in wheels){
				if(w){
					w.Pop();
				}
			}
		}
	}

	void OnTriggerExit(Collider trig){
		if(trig.gameObject.layer == 4){
			inWater = false;
		}
	}

	public static bool Ray(Transform root, Vector3 o, Vector3 d, float len, out RaycastHit hit){
		// Switches off the car's own colliders for the cast so the ray cannot hit the car itself,
		// then restores each collider's previous enabled state.
		Collider[] own = root.GetComponentsInChildren<Collider>();
		bool[] was = new bool[own.Length];
		for(int i = 0; i < own.Length; i++){
			was[i] = own[i].enabled;
			own[i].enabled = false;
		}
		bool got = Physics.Raycast(o, d, out hit, len);
		for(int i = 0; i < own.Length; i++){
			own[i].enabled = was[i];
		}
		return got;
	}

	public void GasPedalOn(){ gasPedal = true; }
	public void GasPedalOff(){ gasPedal = false; }
	public void BrakePedalOn(){ brakePedal = true; }
	public void BrakePedalOff(){ brakePedal = false; }
	public void LeftOn(){ leftPedal = true; }
	public void LeftOff(){ leftPedal = false; }
	public void RightOn(){ rightPedal = true; }
	public void RightOff(){ rightPedal = false; }
	public void BoostOn(){ boostPedal = true; }
	public void BoostOff(){ boostPedal = false; }
}
