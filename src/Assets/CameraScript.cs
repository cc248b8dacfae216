/*
 * Keeps a chase or in-car camera on the `target` vehicle. In the chase view, four helper
 * transforms form a parent chain. The first sits at the vehicle's centre of mass and turns with
 * it, the second adds stick pitch and yaw, the third pushes back by `distance`, and the fourth
 * adds a second pitch. The camera then eases toward the last one. `Update` reads input and decides
 * the mode, zoom, field of view and look-back state. `FixedUpdate` turns that state into movement.
 * The two share `camAxis`, `lookForward`, `locked` and `lerpSpeed`. `Start` builds the chain only
 * if `target` is already set; with no target the camera just spins.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {

	private float delta;
	private float fixedDelta;

	public float distance = 9f;
	public float boostFOV = 80f;
	public float angle = 25f;
	public float angle2 = -15f;
	public float modeAngle = 135f;
	public float modeAngle2 = 40f;
	public float inCarAngle = 60f;
	public float autoLook = 1f;
	public Transform target;
	/// <summary>
	/// In the chase view, false means the stick picks an absolute orbit yaw; true means the stick
	/// adds offsets to the forward or back view.
	/// </summary>
	public bool mode;
	/// <summary>
	/// True while the helper chain follows the vehicle's heading. False while it aims along
	/// `unlockedDirection`, the smoothed travel direction.
	/// </summary>
	bool locked = true;
	/// <summary>
	/// 0 is the chase view driven by the helper chain; any other value parents the camera to the
	/// vehicle. The toggles only switch between 0 and 1.
	/// </summary>
	public int pos;
	float initialDistance;

	float initialFOV;

	Transform follower;
	GameObject tempFollow;
	Transform follower2;
	GameObject tempFollow2;
	Transform follower3;
	GameObject tempFollow3;
	Transform follower4;
	GameObject tempFollow4;

	Transform perspective;
	GameObject tempPerspective;

	/// <summary>
	/// Climbs from 0 toward 1 in `Update` and is reset to 0 on every lock change, so the unlocked
	/// rotation eases in instead of snapping.
	/// </summary>
	float lerpSpeed;
	Vector3 upDirection;
	/// <summary>
	/// Unsmoothed up vector, used for the ground raycast under the camera.
	/// </summary>
	Vector3 upDirectionLerpless;

	Vector3 unlockedDirection;

	float lockDirLerp;

	VehicleParent targetScript;
	float moveLerp = 1f;
	float moveLerp2 = 1f;
	/// <summary>
	/// `wantsLookForward` is the requested direction; `lookForward` applies it only while locked or
	/// in the in-car view.
	/// </summary>
	bool lookForward = true;
	bool wantsLookForward = true;

	Vector2 camAxis;
	bool lookBackButton;
	bool lookBackButtonDown;

	public void Start()
	{
		// Stored before any boost so the field of view can ease back to it.
		initialFOV = GetComponent<Camera>().fieldOfView;

		tempFollow = new GameObject ();
		follower = tempFollow.transform;

		tempFollow2 = new GameObject ();
		follower2 = tempFollow2.transform;

		tempFollow3 = new GameObject ();
		follower3 = tempFollow3.transform;

		tempFollow4 = new GameObject ();
		follower4 = tempFollow4.transform;

		tempPerspective = new GameObject ();
		perspective = tempPerspective.transform;

		if (target)
		{
			targetScript = target.GetComponent<VehicleParent> ();

			// Per-vehicle tweaks: `camAngleChange` moves `angle` and `angle2` apart by the same
			// amount, e.g. 5 gives 30 and -20 from the defaults.
			distance += targetScript.camZoom;
			angle += targetScript.camAngleChange;
			angle2 -= targetScript.camAngleChange;

			follower.localPosition = Vector3.zero;
			follower.localEulerAngles = Vector3.zero;

			follower2.parent = follower;
			follower2.localPosition = Vector3.zero;
			follower2.localEulerAngles = new Vector3 (angle, 0, 0);

			follower3.parent = follower2;
			// The third helper sits `distance` units behind the orbit pivot. `initialDistance` is
			// the rest value that `Update` returns to.
			follower3.localPosition = new Vector3 (0, 0, -distance);
			initialDistance = distance;
			follower3.localEulerAngles = Vector3.zero;

			follower4.parent = follower3;
			follower4.localPosition = Vector3.zero;
			follower4.localEulerAngles = new Vector3 (angle2, 0, 0);

			upDirection = target.up;
			upDirectionLerpless = upDirection;

			unlockedDirection = target.forward;
		}
	}

	void Update()
	{
		delta = ControlScript.delta;
		// Keeps the stick direction but caps its length at 1, e.g. (1,1) becomes about
		// (0.707,0.707) while (0.3,0) stays (0.3,0).
		camAxis = new Vector2(Input.GetAxis(ControlScript.camAxisXStatic), Input.GetAxis(ControlScript.camAxisYStatic)).normalized * 
			Mathf.Clamp01(new Vector2(Input.GetAxis(ControlScript.camAxisXStatic), Input.GetAxis(ControlScript.camAxisYStatic)).magnitude);
		lookBackButton = Input.GetButton (ControlScript.lookBackButtonStatic);
		lookBackButtonDown = Input.GetButtonDown (ControlScript.lookBackButtonStatic);

		if (target)
		{
			if (targetScript.hitSource)
			{
				// While the hit sound plays during a crash, the camera pulls in by 1 unit at rate
				// `delta`. Otherwise it drifts back to `initialDistance` at the slow rate
				// 0.01·`delta`.
				distance = Mathf.Lerp (distance, (targetScript.hitSource.isPlaying && targetScript.crashing) ? initialDistance - 1 : initialDistance, delta * (targetScript.hitSource.isPlaying ? 1 : 0.01f));
			}
			else
			{
				distance = initialDistance;
			}
			// Only this z offset moves the camera in or out, and it eases at 0.1·`delta`.
			follower3.localPosition = new Vector3 (0, 0, Mathf.Lerp (follower3.localPosition.z, -distance, delta * 0.1f));
		}

		lerpSpeed = Mathf.Min (1, lerpSpeed + delta * 0.005f);

		if (target)
		{
			if (Input.GetButtonDown (ControlScript.changeCamModeButtonStatic) && pos == 0)
			{
				mode = mode ? false : true;
			}

			GetComponent<Camera>().fieldOfView = Mathf.Lerp (GetComponent<Camera>().fieldOfView, targetScript.boosting ? boostFOV : initialFOV, 0.003f * delta);

			if (pos == 0)
			{
				// Volume scales with distance·0.2, clamped to [0.3,1]; e.g. 9 units gives 1 and 2
				// units gives 0.4.
				targetScript.volumeFactor = Mathf.Min (1f, Mathf.Max (0.3f, Vector3.Distance (transform.position, target.position) * 0.2f));

				Vector3 euAngles = follower2.localEulerAngles;
				Vector3 euAngles2 = follower4.localEulerAngles;

				if (!mode)
				{
					// Pulling back (y<0) flips the yaw to behind with x mirrored. Full sideways
					// reach shrinks from 90° to 45° as |y| rises. Example: x=0.6, y=0.8 gives
					// 0.6·(90−36)=32.4°; the same x with y=−0.8 gives 147.6°.
					euAngles.y = camAxis.y < 0 ? 180 + (-camAxis.x * (90f - 90f * Mathf.Abs (camAxis.y) * 0.5f)) : camAxis.x * (90f - 90f * Mathf.Abs (camAxis.y) * 0.5f);				
					euAngles.x = angle;
					euAngles2.x = angle2;
					follower2.localEulerAngles = euAngles;
					follower4.localEulerAngles = euAngles2;
				}
				else
				{
					// Mode view: vertical stick tilts both pitches, horizontal stick yaws up to
					// `modeAngle`, and 180 is subtracted when looking back.
					euAngles.x = angle + camAxis.y * 10;
					euAngles2.x = angle2 - camAxis.y * modeAngle2;

					euAngles.y = camAxis.x * modeAngle - ((lookForward && !lookBackButton) ? 0 : 180);


					follower2.localEulerAngles = euAngles;
					follower4.localEulerAngles = euAngles2;
				}
			}
			else
			{
				targetScript.volumeFactor = 0.35f;
			}

			// Look-back triggers are: holding the button in chase view, pressing it in car,
			// looking back with no horizontal input, or pulling the stick back in non-mode chase.
			// Only reversing faster than 1 actually sets the request. The yaw snaps to 180 (plus
			// the mode offset) only with no horizontal stick or in mode.
			if ((pos == 0 && lookBackButton) || (pos > 0 && lookBackButtonDown) || (!lookForward && camAxis.x == 0) || (camAxis.y < 0 && Mathf.Abs(camAxis.x) < 1 && !mode && pos == 0))
			{
				if (targetScript.forwardSpeed < -1)
				{
					wantsLookForward = false;
				}

				if (Mathf.Abs(camAxis.x) == 0 || mode)
				{
					follower2.localEulerAngles = new Vector3 (follower2.localEulerAngles.x, 180 + (mode ? camAxis.x * modeAngle : 0), follower2.localEulerAngles.z);
				}				
			}

			// Forward is requested by driving forward faster than 1, pushing the stick up in
			// non-mode chase, or pressing look-back again in car while already looking back.
			if (targetScript.forwardSpeed > 1 || (camAxis.y > 0 && !mode && pos == 0) || (pos > 0 && lookBackButtonDown && !lookForward))
			{
				wantsLookForward = true;
			}

			// An unlocked chase camera always faces forward, whatever was requested.
			if (locked || pos > 0)
			{
				lookForward = wantsLookForward;
			}
			else
			{
				lookForward = true;
			}

			if (Input.GetButtonDown (ControlScript.changeCamPosButtonStatic))
			{
				pos = (pos == 0) ? 1 : 0;
				// The in-car view uses a nearer clip plane (0.5) than the chase view (1).
				GetComponent<Camera>().nearClipPlane = pos > 0 ? 0.5f : 1f;
			}
		}
	}

	/// <summary>
	/// Same toggle as the button in `Update`, for callers outside this class.
	/// </summary>
	public void ChangeCamera()
	{
		pos = (pos == 0) ? 1 : 0;
		GetComponent<Camera>().nearClipPlane = pos > 0 ? 0.5f : 1f;
	}

	/// <summary>
	/// Unity refuses parent changes while this object or its parent is being deactivated, so the
	/// camera detaches only when both are still active.
	/// </summary>
	void OnDisable()
	{
		if (gameObject.activeSelf && transform.parent != null && transform.parent.gameObject.activeSelf)
		{
			transform.parent = null;
		}
	}

	void FixedUpdate()
	{
		fixedDelta = ControlScript.fixedDelta;

		if (target)
		{
			perspective.position = target.position;
			// The orientation helper follows the vehicle's position and slowly turns to `norm`'s
			// forward. It becomes the in-car parent for vehicles with at most one wheel.
			perspective.rotation = Quaternion.Lerp (perspective.rotation, Quaternion.LookRotation (targetScript.norm.transform.forward, target.up), 0.1f * fixedDelta);

			if (pos == 0)
			{
				transform.parent = null;

				// Locks when grounded; or when looking back out of water and not crashing; or when
				// airborne but stable (spin² < 1, up within about 37° of world up, |vy| < 30, dry,
				// not crashing); or when the stick is in use without crashing or spinning.
				// Otherwise it unlocks.
				if (targetScript.oneGrounded || (!lookForward && !targetScript.inWater && !targetScript.crashing 
					|| (!targetScript.oneGrounded && 
						(target.rigidbody.angularVelocity.sqrMagnitude < 1f && 
							Vector3.Dot (Vector3.up, target.up) > 0.8 && Mathf.Abs (target.rigidbody.velocity.y) < 30 
							&& !targetScript.inWater && !targetScript.crashing)) || 
					((camAxis.x != 0 || camAxis.y != 0) && !targetScript.crashing && target.rigidbody.angularVelocity.sqrMagnitude < 1f)))
				{
					if (!locked)
					{
						lerpSpeed = 0;
					}

					locked = true;
				}
				else
				{
					if (locked)
					{
						lerpSpeed = 0;
					}

					locked = false;
				}

				// Locked in the air with no input and facing within about 45° of the vehicle's
				// forward: slow the sideways follow and the rotation to 0.2.
				if (locked && !targetScript.oneGrounded && camAxis.x == 0 && camAxis.y == 0 && !lookBackButton && Vector3.Dot (target.forward, transform.forward) > 0.7f)
				{
					moveLerp2 = 0.2f;
				}
				else
				{
					moveLerp2 = 1;
				}

				// With `camRoll`, the camera's up follows the surface normal unless crashing
				// without `rollCrash`. Otherwise it uses world up, and the first helper turns only
				// with the vehicle's yaw.
				if (targetScript.camRoll && (targetScript.rollCrash || !targetScript.crashing))
				{
					upDirection = Vector3.Lerp (upDirection, targetScript.normalAverage, 0.01f * fixedDelta);
					upDirectionLerpless = targetScript.normalAverage;
					follower.rotation = Quaternion.Lerp (follower.rotation, targetScript.norm.transform.rotation, fixedDelta * 0.1f);	
					follower.position = target.TransformPoint (target.rigidbody.centerOfMass);
				}
				else
				{
					upDirection = Vector3.Lerp (upDirection, Vector3.up, 0.01f * fixedDelta);
					upDirectionLerpless = Vector3.up;
					follower.rotation = Quaternion.Lerp (follower.rotation, Quaternion.AngleAxis (target.eulerAngles.y, Vector3.up), fixedDelta * 0.1f);	
					follower.position = target.TransformPoint (target.rigidbody.centerOfMass);
				}

				// Direction tracking is fast (0.1) unless the velocity is mostly vertical and
				// still within about 78° of `unlockedDirection`; then it is slow (0.01).
				lockDirLerp = (Mathf.Abs(Vector3.Dot(target.rigidbody.velocity.normalized, Vector3.up)) < 0.7f || Vector3.Dot(unlockedDirection, target.rigidbody.velocity.normalized) < 0.2f) ? 0.1f : 0.01f;

				// Below 5 units/s the travel direction is too noisy, so the last direction is
				// kept.
				if (target.rigidbody.velocity.sqrMagnitude > 25f)
				{
					if (!locked)
					{
						unlockedDirection = Vector3.Lerp (unlockedDirection, target.rigidbody.velocity.normalized, lockDirLerp * fixedDelta);
					}
					else
					{
						unlockedDirection = target.forward;
					}
				}

				if (!locked)
				{
					follower.rotation = Quaternion.Lerp (follower.rotation, Quaternion.LookRotation (unlockedDirection, upDirection), lerpSpeed * fixedDelta);
				}

				// Sideways stick speeds up following, from 1 to 10; e.g. |x|=0.5 gives 5 and
				// |x|=0.05 clamps to 1.
				moveLerp = Mathf.Clamp (Mathf.Abs(camAxis.x) * 10f, 1f, 10f);


				if (targetScript.oneGrounded)
				{
					// Grounded shake: a 40 rad/s sine of up to 0.05° pitch, reaching full strength
					// at forward speed 80.
					follower2.localEulerAngles = new Vector3 (follower2.localEulerAngles.x + Mathf.Sin(Time.time * 40) * 0.05f * Mathf.Min(1f, Mathf.Abs(targetScript.forwardSpeed / 80f)), follower2.localEulerAngles.y, follower2.localEulerAngles.z);
				}

				RaycastHit hit;
				// Ground gap under the camera, up to 3, measured only while locked. A `Spikes` hit
				// counts as 3, so it adds no lift.
				float distHit = (Physics.Raycast(transform.position, -upDirectionLerpless, out hit, 3f) && locked) ? (hit.collider.tag != "Spikes" ? hit.distance : 3) : 3;

				// The camera is lifted by 3−gap along `normalAverage`, then each local axis is
				// eased toward the fourth helper's origin. The x rate is 0.001 and y and z are
				// 0.01, each times the follow factors and `velMag`, clamped to [0.1,1]. Example:
				// `velMag` 20 and step 1 give x rate 0.1 and y rate 0.2.
				transform.position = follower4.TransformPoint (new Vector3 (Mathf.Lerp (follower4.InverseTransformPoint (transform.position + targetScript.normalAverage * Mathf.Max (0, Mathf.Min (3, 3 - distHit))).x, follower4.localPosition.x, 
					Mathf.Max (0.1f, Mathf.Min (1f, 0.001f * moveLerp * moveLerp2 * targetScript.velMag * fixedDelta))),
					Mathf.Lerp (follower4.InverseTransformPoint (transform.position + targetScript.normalAverage * Mathf.Max (0, Mathf.Min (3, 3 - distHit))).y, follower4.localPosition.y, 
						Mathf.Max (0.1f, Mathf.Min (1f, 0.01f * moveLerp * moveLerp2 * targetScript.velMag * fixedDelta))),
					Mathf.Lerp (follower4.InverseTransformPoint (transform.position + targetScript.normalAverage * Mathf.Max (0, Mathf.Min (3, 3 - distHit))).z, follower4.localPosition.z, 
						Mathf.Max (0.1f, Mathf.Min (1f, 0.01f * moveLerp * targetScript.velMag * fixedDelta)))));

				// The look direction is the fourth helper's forward plus a pull toward the vehicle
				// that grows with the lift. The pull is dropped in mode while the stick is moved
				// vertically.
				transform.localRotation = Quaternion.Lerp (transform.rotation, Quaternion.LookRotation (follower4.forward + (target.position - transform.position) * Mathf.Max(0, Mathf.Min(3, 3 - distHit)) * (mode && camAxis.y != 0 ? 0f : 0.5f), upDirection), 
					moveLerp2 * Mathf.Max (0.1f, Mathf.Min (1f, 0.001f * targetScript.velMag * fixedDelta)));
			}
			else
			{
				follower.gameObject.SetActive (false);
				follower2.gameObject.SetActive (false);
				follower3.gameObject.SetActive (false);
				follower4.gameObject.SetActive (false);

				// Vehicles with more than one wheel carry the camera directly; others use the
				// smoothed orientation helper.
				transform.parent = (targetScript.wheels.Length > 1) ? target : perspective;

				if (pos == 1)
				{
					if (lookForward && !lookBackButton)
					{
						// `camForward` and `camBack` are local seats; only position 1 sets them.
						transform.localPosition = targetScript.camForward;
					}
					else
					{
						transform.localPosition = targetScript.camBack;
					}
				}

				// Stick and vehicle speeds offset pitch and yaw, plus 180 when looking back. The
				// rate is divided by `timeScale` and multiplied by its ceiling: 0.5 doubles the
				// rate, and 0 gives 0, freezing the view. The 0.0001 floor avoids dividing by
				// zero.
				transform.localRotation = Quaternion.Lerp (transform.localRotation, Quaternion.Euler (new Vector3 (camAxis.y * -inCarAngle - targetScript.upSpeed * autoLook, camAxis.x * inCarAngle + targetScript.sideSpeed * autoLook + ((lookForward && !lookBackButton) ? 0 : 180), 0)), 
					0.1f * fixedDelta / Mathf.Max (0.0001f, Time.timeScale) * Mathf.Ceil (Time.timeScale));
			}
		}
		else
		{
			// With no target, the camera slowly spins about world up.
			transform.RotateAround (Vector3.up, 0.0015f);
		}
	}

	void OnTriggerStay(Collider trig)
	{
		// Layer 4 is Unity's built-in Water layer and is ignored here.
		if (pos == 0 && target && trig.gameObject.layer != 4)
		{
			Ray ray = new Ray ();
			ray.origin = target.position;
			ray.direction = transform.position - target.position;
			RaycastHit hit;
			// The ray runs from the vehicle to the camera against this trigger only. Anything not
			// part of the vehicle pulls the camera in front of it, so the view is never blocked.
			if (trig.Raycast (ray, out hit, Vector3.Distance (transform.position, target.position)))
			{
				if (!hit.collider.transform.IsChildOf (target))
				{
					transform.position = hit.point;
				}
			}
		}
	}
}
