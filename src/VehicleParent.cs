/*
 * Simulates a wheel-collider vehicle, car, bike or unicycle, on one rigidbody. Update turns player
 * or touch input into drive, steer angle, gear changes, engine and boost audio, lean targets and
 * air and drift scoring. FixedUpdate turns those values into motor and brake torque, per-wheel
 * friction curves and assist forces and torques. The two loops share grounding flags,
 * normalAverage, otherVelocity and forwardSpeed/sideSpeed, each reading what the other wrote last,
 * so the order of writes inside them matters. OnCollisionEnter flags hard impacts that LateUpdate
 * judges for gameOver, and Main must create norm, crabby and fricMat before Start and the update
 * loops use them.
 */
using System;
using UnityEngine;

[System.Serializable]
public class VehicleParent : MonoBehaviour
{
	public virtual void Start()
	{
		// Holds the rear-light update back for the first LateUpdate.
		isFirstFrame = true;
		// GetInt returns 0 for a missing key, and a sensitivity of 0 makes tilt steering produce
		// no steer at all.
		tiltSensitivity = PlayerPrefs.GetInt("TiltSensitivity");
		gameOver = false;
		collidedWithCars = false;
		collidedWithCity = false;
		// Only Android counts as touch; this routes driving input through the screen zones in
		// Update and through InputOverride.
		isTouchDevice = Application.platform == RuntimePlatform.Android;
		// wantsToBeOn keeps the requested ignition state so sinking can force ignition off in
		// Update and restore it once the density drops again.
		wantsToBeOn = ignition;
		// Capped at 3 because FixedUpdate sets drag to exactly 3 to settle the body in the air and
		// restores this value otherwise; the camRoll test reads drag >= 3.
		initialAngularDrag = Mathf.Min(3, rigidbody.angularDrag);
		camFollow = ControlScript.cam;
		// Example with the defaults maxDrive 60, maxGears 6, gearLength 1: 60 * 0.1 * 0.6 * 20 * 1
		// = 72 top speed.
		maxSpeed = maxDrive * 0.1F * (maxGears * 0.1F) * 20 * gearLength;
		if (forceMaxSpeed > 0)
			maxSpeed = forceMaxSpeed;
		// Clamped to 1.5 so the sinking floor in Update can never sit above the 1.5 threshold that
		// kills the ignition.
		initialDensity = Mathf.Clamp(density, 0, 1.5F);
		// tempMaxSpeed keeps the unboosted top speed; Update and FixedUpdate rebuild maxSpeed from
		// it every step.
		tempMaxSpeed = maxSpeed;
		// Divided only after maxSpeed is built, so a longer gearLength raises top speed and lowers
		// the drive cap; gearLength 2 turns maxDrive 60 into 30.
		maxDrive /= gearLength;
		// Every audio block below checks hasEngine, so all four engine sources must be assigned
		// for any engine sound or boosting.
		hasEngine = engine != null && engineIdle != null && engineOpen != null && engineIdleOpen != null;

		// Without the boost sounds or an engine, boosting is switched off and boostPower 0 also
		// disables the boostPower > 0 branches in Update.
		if (boostStartSource == null || boostSnd == null || !hasEngine)
		{
			canBoost = false;
			boostPower = 0;
		}

		// These caches are parallel to wheels, so index i always refers to the same wheel in every
		// loop of the class.
		wheelColliders = new WheelCollider[wheels.Length];
		carWheelColScripts = new CarWheelColScript[wheels.Length];
		for (int i = 0; i < wheels.Length; i++)
		{
			wheelColliders[i] = wheels[i].GetComponent<WheelCollider>();
			carWheelColScripts[i] = wheels[i].GetComponent<CarWheelColScript>();
		}

		// Each wheel's suspension distance is averaged with the running value, so later wheels
		// weigh more: distances 0.2, 0.2, 0.5 give 0.2, then 0.2, then 0.35.
		if (susCenterOfMass)
		{
			Vector3 susCenter = startCenterOfMass;
			for (int i = 0; i < wheels.Length; i++)
			{
				susMax = Mathf.Max(susMax, wheelColliders[i].suspensionDistance);
				if (i == 0)
					susCenter.y = wheelColliders[i].suspensionDistance;
				else
					susCenter.y = (susCenter.y + wheelColliders[i].suspensionDistance) * 0.5F;
			}
			averageSusDistance = susCenter.y;
			// Negated so the grounded centre of mass sits below the origin by the averaged
			// suspension travel, then lowered again by centerOfMassOffset.
			susCenter.y = susCenter.y * -1;
			groundedCenterOfMass = susCenter;
			groundedCenterOfMass.y = groundedCenterOfMass.y - centerOfMassOffset;
		}

		// All friction colliders share one fricMat, so FixedUpdate's friction changes for crashing
		// reach every one of them at once.
		foreach (Collider fricCol in frictionColliders)
			fricCol.material = fricMat;

		// Same running pairwise average as the suspension loop, applied to wheel radius.
		for (int i = 0; i < wheels.Length; i++)
		{
			if (i == 0)
				averageWheelRadius = wheelColliders[i].radius;
			else
				averageWheelRadius = (averageWheelRadius + wheelColliders[i].radius) * 0.5F;
			// A wheel facing against the body gets invert, which FixedUpdate uses to flip its
			// motor torque sign and its rpm direction tests.
			if (Vector3.Dot(wheels[i].forward, transform.forward) < 0)
				carWheelColScripts[i].invert = true;
		}

		RecalculateDriveFactor();

		if (shadow != null)
		{
			initialShadowPos = shadow.transform.localPosition;
			groundedShadowNearClip = shadow.nearClipPlane;
			groundedShadowFarClip = shadow.farClipPlane;
			initialShadowAspect = shadow.aspectRatio;
		}

		// boostType indexes ControlScript.boostMaterials, so it must lie within that array.
		foreach (ParticleSystem flame in boostFlames)
			flame.renderer.material = ControlScript.boostMaterials[boostType];

		// boostType 3 starts empty and is filled only by drifting in Update.
		if (boostType == 3)
		{
			boost = 0;
			tempBoost = 0;
		}
		// Base value for the boostType 3 chain bonus and the value boostType 0 returns to when a
		// boost ends.
		initialBoostPower = boostPower;

		// Doppler is turned off for the vehicle the camera follows.
		if (camFollow != null && camFollow.GetComponent<CamSmoothFollow>().target == transform)
			SetDoppler(0);
	}

	/// <summary>
	/// Rewrites the freshly read inputs: once gameOver is set every driving input is zeroed, and on
	/// touch devices the isRevving, isBraking and isHandBraking flags and tilt or on-screen
	/// steering replace the axes. Update and FixedUpdate call it after reading the axes, so its
	/// values win.
	/// </summary>
	public virtual void InputOverride()
	{
		if (gameOver)
		{
			ebrakeInput = 0;
			ebrakeButton = false;
			ebrakeButtonDown = false;
			brakeInput = 0;
			accelInput = 0;
			steerInput = 0;
		}
		else if (isTouchDevice)
		{
			ebrakeInput = 0;
			ebrakeButton = false;
			ebrakeButtonDown = false;
			brakeInput = 0;
			accelInput = 0;
			bool movingForward = false;
			// The sign of the cross product against up gives velocityAngle a side; movingForward
			// needs the velocity within 90 degrees of forward and a speed above 1 (sqrMagnitude >
			// 1).
			float velocityAngle = Vector3.Angle(rigidbody.velocity, transform.forward);
			if (Vector3.Angle(transform.up, Vector3.Cross(rigidbody.velocity, transform.forward)) > 90)
				velocityAngle = -velocityAngle;
			if (Mathf.Abs(velocityAngle) < 90 && rigidbody.velocity.sqrMagnitude > 1)
				movingForward = true;
			// Order matters: braking after revving overrides accelInput to -1, and brakeInput is
			// only set while moving forward, so at rest the -1 acts as reverse throttle.
			if (isRevving)
				accelInput = 1;
			if (isBraking)
			{
				accelInput = -1;
				if (movingForward)
					brakeInput = 1;
			}
			// Handbrake while rolling forward gives full throttle plus the ebrake for a drift;
			// otherwise it simply brakes.
			if (isHandBraking)
			{
				if (movingForward)
				{
					accelInput = 1;
					ebrakeInput = 1;
					ebrakeButton = true;
					// ebrakeButton was just set, so this reduces to a rising-edge test against
					// prevEbrakeButton, which is stored at the end of the branch.
					if (ebrakeButton && !prevEbrakeButton)
						ebrakeButtonDown = true;
				}
				else
				{
					accelInput = 0;
					brakeInput = 1;
				}
			}
			// Example: tilt 0.5 with sensitivity 2 gives 0.5 * 0.8 * 2 = 0.8; the clamp below
			// keeps larger tilts within ±1.
			if (isTiltControl)
				steerInput = Input.acceleration.x * 0.8F * tiltSensitivity;
			else
				steerInput = touchSteeringInput;
			steerInput = Mathf.Clamp(steerInput, -1, 1);
			prevEbrakeButton = ebrakeButton;
		}
	}

	/// <summary>
	/// Judges impacts flagged by OnCollisionEnter, accumulates distance, time and drift statistics,
	/// places the shadow plane and drives the rear lights.
	/// </summary>
	public virtual void LateUpdate()
	{
		shakeFactor = 0;
		// prevSpeed comes from the previous LateUpdate and currentSpeed from this frame's update
		// loops. Example: 20 down to 10 gives 400 - 100 = 300, not above 300, so no gameOver;
		// shake is 20 * 10 * 0.003 = 0.6.
		if (collidedWithCars)
		{
			collidedWithCars = false;
			if (prevSpeed * prevSpeed - currentSpeed * currentSpeed > 300 && prevSpeed > 10)
				gameOver = true;
			shakeFactor = Mathf.Clamp(prevSpeed * (prevSpeed - currentSpeed) * 0.003F, 0.1F, 0.6F);
		}
		else if (collidedWithCity)
		{
			collidedWithCity = false;
			if (prevSpeed * prevSpeed - currentSpeed * currentSpeed > 400 && prevSpeed > 15)
				gameOver = true;
			shakeFactor = Mathf.Clamp(prevSpeed * (prevSpeed - currentSpeed) * 0.003F, 0.1F, 0.6F);
		}

		// After gameOver prevSpeed freezes and no statistics accumulate.
		if (!gameOver)
		{
			prevSpeed = rigidbody.velocity.magnitude;
			distanceTravelled += prevSpeed * Time.deltaTime;
			raceTime += Time.deltaTime;
			averageSpeed = distanceTravelled / raceTime;
			// Needs Update's drifting flag, more than 5 speed, and half a second since the last
			// counted collision.
			vehicleDrifting = drifting && prevSpeed > 5 && Time.time > lastCollisionTime + 0.5F;
			if (vehicleDrifting)
			{
				driftingDistance += prevSpeed * Time.deltaTime;
				currentdrifDistance += prevSpeed * Time.deltaTime;
			}
			else
				currentdrifDistance = 0;
			// newStunt is raised on the rising edge of vehicleDrifting; nothing in this class
			// clears it.
			if (vehicleDrifting && !driftingBefore)
				newStunt = true;
			driftingBefore = vehicleDrifting;
		}

		// Casts 3 units down from the body against cityLayer; the plane sits 0.1 above the hit,
		// faces the car's heading and lies on the hit normal.
		if (Physics.Raycast(carBody.position, -carBody.up, out hitInfo, 3, cityLayer.value))
		{
			shadowPlane.position = hitInfo.point + carBody.up * 0.1F;
			shadowPlane.rotation = Quaternion.LookRotation(transform.forward, hitInfo.normal);
			shadowPlaneRenderer.enabled = true;
		}
		else
			shadowPlaneRenderer.enabled = false;

		// The lights follow isBraking, which on touch devices comes from the brake screen zone.
		if (!isFirstFrame)
		{
			rearLight1.enabled = isBraking;
			rearLight2.enabled = isBraking;
		}
		isFirstFrame = false;
	}

	/// <summary>
	/// Applies the vehicle physics: reads inputs, updates timers and gear, applies flip, balance
	/// and downforce torques, recomputes grounding and ground data, then sets motor, brake and
	/// friction for each wheel and adds steering and drift assists.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if (ai)
		{
			// AI code sets only held states, so the pressed and released edges are derived here
			// from the previous step.
			ebrakeButtonDown = ebrakeButton && !ebrakePrev;
			boostButtonDown = boostButton && !boostButtonPrev;
			boostButtonUp = !boostButton && boostButtonPrev;
			boostButtonPrev = boostButton;
			ebrakePrev = ebrakeButton;
		}
		else
		{
			if (!isTouchDevice)
				accelInput = Input.GetAxis(ControlScript.accelAxisStatic);
			gasInput = Input.GetAxis(ControlScript.gasAxisStatic);
			brakeInput = Input.GetAxis(ControlScript.brakeAxisStatic);
			// Axis assist: when neither name reports a held button and a wheel is grounded, each
			// axis is boosted by the other's size; steer 0.5 with flip 1 becomes 1.0.
			if (!Input.GetButton(ControlScript.steerAxisStatic) && !Input.GetButton(ControlScript.flipAxisStatic) && axisAssist && oneGrounded)
			{
				if (!isTouchDevice)
					steerInput = Input.GetAxis(ControlScript.steerAxisStatic) * (1 + Mathf.Abs(Input.GetAxis(ControlScript.flipAxisStatic)));
				verticalInput = Input.GetAxis(ControlScript.flipAxisStatic) * (1 + Mathf.Abs(Input.GetAxis(ControlScript.steerAxisStatic)));
			}
			else
			{
				if (!isTouchDevice)
					steerInput = Input.GetAxis(ControlScript.steerAxisStatic);
				verticalInput = Input.GetAxis(ControlScript.flipAxisStatic);
			}
			boostButton = Input.GetButton(ControlScript.boostButtonStatic);
			boostButtonDown = Input.GetButtonDown(ControlScript.boostButtonStatic);
			boostButtonUp = Input.GetButtonUp(ControlScript.boostButtonStatic);
			if (!isTouchDevice)
			{
				ebrakeInput = Input.GetAxis(ControlScript.ebrakeButtonStatic);
				ebrakeButton = Input.GetButton(ControlScript.ebrakeButtonStatic);
				ebrakeButtonDown = Input.GetButtonDown(ControlScript.ebrakeButtonStatic);
			}
			InputOverride();
		}

		velMag = rigidbody.velocity.magnitude;
		currentSpeed = velMag;
		angVel = transform.InverseTransformDirection(rigidbody.angularVelocity);
		// With autoShift one signed axis serves both throttle and brake; manual uses gas and
		// negated brake, so brakeConstant < 0 always means braking.
		accelConstant = autoShift ? accelInput : gasInput;
		brakeConstant = autoShift ? accelInput : -brakeInput;
		// Example: tempMaxSpeed 72 with boostPower 0.3 gives 72 + 2.16 = 74.16; boostType 2
		// doubles the bonus to 76.32.
		maxSpeed = tempMaxSpeed + (boosting ? tempMaxSpeed * boostPower * 0.1F * (boostType == 2 ? 2 : 1) : 0);
		fixedDelta = ControlScript.fixedDelta;
		// Cosines against world up; normalDot is near 1 on flat ground and near 0 on a wall.
		normalDot = Vector3.Dot(normalAverage, Vector3.up);
		upDot = Vector3.Dot(transform.up, Vector3.up);
		rightDot = Vector3.Dot(transform.right, Vector3.up);
		forwardDot = Vector3.Dot(transform.forward, Vector3.up);
		spawnTime += fixedDelta;

		// Acos gives a tilt of 0 to 180 degrees; more than 75 degrees or a body below y = -2 ends
		// the game.
		float tiltAngle = Mathf.Acos(upDot) * Mathf.Rad2Deg;
		if (Mathf.Abs(tiltAngle) > 75 || bodyTransform.position.y < -2)
			gameOver = true;

		if (!ignition)
			accelConstant = 0;

		// norm keeps the car's heading but takes the slope pitch from normalAverage, only while
		// grounded and while norm still points within about 60 degrees of the body; otherwise it
		// snaps to the body rotation.
		if (oneGrounded && Vector3.Dot(norm.forward, transform.forward) > 0.5F)
			norm.rotation = Quaternion.LookRotation(new Vector3(transform.forward.x, (Quaternion.AngleAxis(90, norm.right) * normalAverage).y, transform.forward.z), normalAverage);
		else
			norm.rotation = transform.rotation;

		// Crab steering needs at least three wheels.
		if (wheels.Length < 3)
			crabSteer = false;

		// Timers run in fixedDelta units; ebrakeTimer clears once forward speed falls under 1 so a
		// stopped car is not held by the handbrake.
		ebrakeTimer = Mathf.Max(0, ebrakeTimer - fixedDelta);
		groundedTimer += fixedDelta;
		colTime = Mathf.Max(0, colTime - fixedDelta);
		if (shifting)
			shiftTimer -= fixedDelta;
		if (Mathf.Abs(forwardSpeed) < 1)
			ebrakeTimer = 0;

		// Only for vehicles the camera does not follow: distance * 0.2 clamped to 0.3..1, so 2
		// units gives 0.4 and 10 units or more gives 1.
		if (camFollow != null && camFollow.GetComponent<CamSmoothFollow>().target != transform)
			volumeFactor = Mathf.Min(1, Mathf.Max(0.3F, Vector3.Distance(transform.position, camFollow.position) * 0.2F));

		// Applies a pending shift once its timer runs out; gear 0 is skipped, so shifting down
		// from 1 lands on -1 and up from -1 lands on 1.
		if (shiftTimer <= 0 && shifting)
		{
			gear = Mathf.Clamp(gear + shiftDir, -1, maxGears);
			gear = gear != 0 ? gear : shiftDir;
			shifting = false;
			shiftDir = 0;
			shiftTimer = 0;
		}

		// Crashing raises friction on the shared fricMat so a tumbling body stops sliding.
		if (crashing)
		{
			fricMat.dynamicFriction = 0.2F;
			fricMat.staticFriction = 0.3F;
		}
		else
		{
			fricMat.dynamicFriction = 0.01F;
			fricMat.staticFriction = 0.02F;
		}

		// The lowered centre of mass applies only while grounded, and for one or two wheels only
		// with avoidRollOver.
		if (susCenterOfMass && oneGrounded && (wheels.Length > 2 || avoidRollOver))
			rigidbody.centerOfMass = groundedCenterOfMass;
		else
			rigidbody.centerOfMass = startCenterOfMass;

		// Downforce grows with local forward speed: 20 speed with factor 1 gives 10 units of
		// downward acceleration.
		if (oneGrounded && (wheels.Length > 2 || wheels.Length == 2 && allGrounded && Mathf.Abs(verticalInput) < 0.5F))
		{
			downForce = Mathf.Abs(transform.InverseTransformDirection(rigidbody.velocity).z) * 0.5F * downForceFactor;
			rigidbody.AddRelativeForce(new Vector3(0, -downForce, 0), ForceMode.Acceleration);
			rigidbody.AddRelativeTorque(new Vector3(Mathf.Min(0, downForce) * transform.InverseTransformDirection(rigidbody.velocity).z, 0, 0), ForceMode.Acceleration);
		}

		// AI vehicles get no flip input.
		if (ai)
		{
			horFlipAxis = 0;
			vertFlipAxis = 0;
			rollFlipAxis = 0;
		}
		else
		{
			horFlipAxis = steerInput;
			vertFlipAxis = verticalInput;
			rollFlipAxis = Input.GetAxis(ControlScript.rollAxisStatic);
		}

		// Input pitches the body only while the spin is below maxFlipSpeed; with the default 0
		// this branch cannot fire. Otherwise, upright and not against input, existing spin is
		// damped with power 1.5: spin 2 gives about -28 * upDot.
		if (vertFlipAxis != 0 && Mathf.Abs(angVel.x) < maxFlipSpeed)
			flip.x = vertFlipAxis * 10 * fixedDelta;
		else if (upDot > 0.8F && Mathf.Abs(rightDot) < 0.5F && Math.Sign(vertFlipAxis) != Math.Sign(angVel.x) && !crashing && stopFlip)
			flip.x = -Mathf.Sign(angVel.x) * Mathf.Pow(Mathf.Abs(angVel.x), 1.5F) * 10 * upDot;
		else
			flip.x = 0;

		Vector3 flatVelocity = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z);
		// Yaw damping needs the heading within about 25 degrees of the flat velocity and a flat
		// speed above 5.
		if (horFlipAxis != 0 && Mathf.Abs(angVel.y) < maxFlipSpeed)
			flip.y = horFlipAxis * 10 * fixedDelta;
		else if (Vector3.Dot(transform.forward, flatVelocity.normalized) > 0.9F && Mathf.Abs(upDot) > 0.5F && flatVelocity.sqrMagnitude > 25 && Math.Sign(horFlipAxis) != Math.Sign(angVel.y) && !crashing && stopFlip)
			flip.y = -Mathf.Sign(angVel.y) * Mathf.Pow(Mathf.Abs(angVel.y), 1.5F) * 10 * Vector3.Dot(new Vector3(transform.forward.x, 0, transform.forward.z).normalized, flatVelocity.normalized);
		else
			flip.y = 0;

		// Roll damping also needs the nose not pointing steeply up or down (|forwardDot| < 0.7).
		if (rollFlipAxis != 0 && Mathf.Abs(angVel.z) < maxFlipSpeed)
			flip.z = rollFlipAxis * 10 * fixedDelta;
		else if (upDot > 0.8F && Mathf.Abs(forwardDot) < 0.7F && Mathf.Abs(rightDot) < 0.5F && Math.Sign(rollFlipAxis) != Math.Sign(angVel.z) && !crashing && stopFlip)
			flip.z = -Mathf.Sign(angVel.z) * Mathf.Pow(Mathf.Abs(angVel.z), 1.5F) * 10 * upDot;
		else
			flip.z = 0;

		// With avoidRollOver on the ground, flip torque is discarded; vehicles with fewer than
		// three wheels get balance control instead.
		if (oneGrounded && avoidRollOver)
		{
			flip = Vector3.zero;
			if (wheels.Length < 3)
			{
				// Presses the vehicle into the ground in proportion to speed, at least 10:
				// forwardSpeed 30 gives 15 * fixedDelta.
				rigidbody.AddForce(normalAverage * (-Mathf.Max(10, Mathf.Abs(forwardSpeed)) * 0.5F) * fixedDelta, ForceMode.Acceleration);
				// targetLean is built in Update; here it is taken into local space to get pitch
				// and roll errors.
				Vector3 leanLocal = transform.InverseTransformDirection(targetLean);
				if (wheels.Length == 2)
				{
					// Two wheels: pitch correction is capped at 0.1 and roll correction at max(1,
					// velMag * 0.05).
					float pitchAssist = Mathf.Abs(verticalInput - angVel.x) * Mathf.Max(0.1F, Mathf.Abs(verticalInput));
					float pitchTerm = (leanLocal - Vector3.up).z * (Math.Sign(pitchAssist) * Mathf.Min(1, Mathf.Abs(pitchAssist)));
					float rollTerm = (Vector3.up - leanLocal * 10).x - angVel.z;
					rigidbody.AddRelativeTorque(new Vector3(
						Mathf.Min(0.1F, Mathf.Abs(pitchTerm)) * Math.Sign(pitchTerm),
						0,
						0.5F * Mathf.Min(Mathf.Max(1, velMag * 0.05F), Mathf.Abs(rollTerm)) * Math.Sign(rollTerm)) * 2 * fixedDelta, ForceMode.VelocityChange);
				}
				else
				{
					// One wheel: with no steer or yaw above 5 the yaw rate is damped; otherwise
					// the turn rate falls as forward speed rises.
					if (steerInput == 0 || Mathf.Abs(angVel.y) > 5)
						turnVar = -angVel.y * 0.05F * steerSpeed;
					else
						turnVar = steerInput * Mathf.Abs(maxSpeed * 0.1F / Mathf.Max(1, Mathf.Abs(forwardSpeed)) * 0.01F) * 10 * steerSpeed;
					float pitchError = (Vector3.up + leanLocal * 10).z - angVel.x;
					float rollError = (Vector3.up - leanLocal * 10).x - angVel.z;
					// The angle is in degrees capped at 1, so any tilt of 1 degree or more gives
					// full correction and smaller tilts fade it out.
					float leanAngleFactor = Mathf.Min(1, Vector3.Angle(transform.up, targetLean));
					rigidbody.AddRelativeTorque(new Vector3(
						Mathf.Min(3F, Mathf.Max(1, velMag * 0.1F), Mathf.Abs(pitchError)) * Math.Sign(pitchError) * leanAngleFactor * 0.5F,
						turnVar * 2 * (steerInput == 0 ? 1 : Mathf.Abs(steerInput)),
						Mathf.Min(3F, Mathf.Max(1, velMag * 0.1F), Mathf.Abs(rollError)) * Math.Sign(rollError) * leanAngleFactor * 0.1F) * 2 * fixedDelta, ForceMode.VelocityChange);
				}

				// bikeTurn eases toward 1 while steering and back toward 0 ten times slower.
				if (steerInput != 0)
					bikeTurn = Mathf.Lerp(bikeTurn, 1, 0.01F * fixedDelta);
				else
					bikeTurn = Mathf.Lerp(bikeTurn, 0, 0.001F * fixedDelta);

				// A bike rolling straight gets forward push under throttle or above 30 speed, plus
				// a lean-scaled side force at wheels[0] that grows with speed up to 70.
				if (forwardSpeed > 0 && Mathf.Abs(sideSpeed) < 1 && wheels.Length == 2)
				{
					if (Mathf.Abs(accelConstant) > 0 || forwardSpeed > 30)
						rigidbody.AddForce(norm.forward + norm.right * (steer * 0.2F) * Mathf.Abs(forwardSpeed) * fixedDelta, ForceMode.Acceleration);
					rigidbody.AddForceAtPosition(bikeTurn * (norm.right * steerInput * Vector3.Angle(transform.up, normalAverage) * 0.5F * Mathf.Min(1, Mathf.Abs(forwardSpeed) / 70)) * fixedDelta, wheels[0].position, ForceMode.Acceleration);
				}

				// Ground-normal yaw for a bike with both wheels down, capped at 0.5 before
				// scaling.
				if (allGrounded && Mathf.Abs(sideSpeed) < 1 && wheels.Length == 2)
					rigidbody.AddTorque(normalAverage * Mathf.Min(0.5F, Mathf.Abs(steerInput * Mathf.Min(0.7F, Mathf.Abs(forwardSpeed * 0.005F / 0.2F)) + Mathf.Min(10, Mathf.Abs(sideSpeed)) * 0.1F * -Mathf.Sign(sideSpeed))) * Mathf.Sign(steerInput) * Mathf.Sign(forwardSpeed) * 10 * fixedDelta, ForceMode.Acceleration);
			}
		}
		else
		{
			// Flip torque is applied when the balance branch is not taken.
			rigidbody.AddRelativeTorque(flip, ForceMode.Acceleration);
			turnVar = 0;
		}

		// In the air, upright and barely spinning, drag 3 settles the body; the camRoll test
		// further down relies on this value.
		if (!oneGrounded && rigidbody.angularVelocity.sqrMagnitude < 1 && Vector3.Dot(Vector3.up, transform.up) > 0.8F && !inWater && !crashing)
			rigidbody.angularDrag = 3;
		else
			rigidbody.angularDrag = initialAngularDrag;

		// Physics.gravity is not normalised here, so with default gravity the dot ranges to about
		// 9.81 and 0.9 is passed at a small sideways tilt.
		float sideGravityDot = Vector3.Dot(transform.right, -Physics.gravity);
		if (wheels.Length > 2 && Mathf.Abs(sideGravityDot) > 0.9F && rigidbody.velocity.sqrMagnitude < 20 && colliding)
			rigidbody.AddRelativeTorque(new Vector3(0, 0, Mathf.Max(sideGravityDot, Vector3.Dot(-transform.right, -Physics.gravity)) * -Mathf.Sign(sideGravityDot) * 0.5F) * flipOverFactor * fixedDelta, ForceMode.Acceleration);

		// stopBrake starts only with the ebrake held while nearly still against the ground, no
		// throttle and a non-vertical surface, then stays on while the other conditions hold.
		if ((rigidbody.velocity - otherVelocity).sqrMagnitude < 1 && accelConstant == 0 && (!stopBrake && ebrakeButton || stopBrake) && Mathf.Abs(normalDot) > 0.01F)
			stopBrake = true;
		else
			stopBrake = false;

		// Records the previous step's grounding before it is recomputed below; Update also writes
		// inAirPrev.
		if (!oneGrounded)
			inAirPrev = true;
		else
			inAirPrev = false;

		// Grounding flags are reset and rebuilt from the wheel colliders; Update repeats this scan
		// without steerGrounded.
		allGrounded = true;
		allDrivenGrounded = true;
		oneDrivenGrounded = false;
		oneGrounded = false;
		onlyOneGrounded = false;
		oneEBrakeGrounded = false;
		steerGrounded = false;
		allWheelsPopped = true;

		CarWheelColScript wheelScript = null;
		WheelCollider wheelCol = null;
		for (int i = 0; i < wheels.Length; i++)
		{
			wheelScript = carWheelColScripts[i];
			wheelCol = wheelColliders[i];
			if (!wheelCol.isGrounded)
			{
				allGrounded = false;
				if (wheelScript.driven)
					allDrivenGrounded = false;
			}
			else
			{
				// onlyOneGrounded is true after the first grounded wheel and false once a second
				// is found.
				if (!oneGrounded)
					onlyOneGrounded = true;
				else
					onlyOneGrounded = false;
				if (wheelScript.driven)
					oneDrivenGrounded = true;
				oneGrounded = true;
				// Any grounded wheel resets groundedTimer and ends crashing.
				groundedTimer = 0;
				crashing = false;
				if (wheelScript.ebrake)
					oneEBrakeGrounded = true;
				if (wheelScript.steered)
					steerGrounded = true;
			}
		}

		balanceGrounded = false;
		normalAverage = Vector3.zero;
		WheelHit groundHit;
		Vector3 normalSum = Vector3.zero;
		float surfaceFriction = 1;
		otherVelocity = Vector3.zero;

		// camRoll survives while grounded, is cleared by the settling drag in the air, and below
		// any wheel on ground not tagged "Roll Camera" clears it.
		if (oneGrounded)
			camRoll = true;
		else if (rigidbody.angularDrag >= 3)
			camRoll = false;

		for (int i = 0; i < wheels.Length; i++)
		{
			wheelScript = carWheelColScripts[i];
			wheelCol = wheelColliders[i];
			// Crab steering steers every wheel in the same direction; otherwise each wheel's
			// initial settings are restored every step.
			wheelScript.steered = crabSteer ? true : wheelScript.initialSteered;
			wheelScript.inverseSteer = crabSteer ? false : wheelScript.initialInverseSteer;

			if (wheelCol.GetGroundHit(out groundHit))
			{
				if (groundHit.collider.tag != "Roll Camera")
					camRoll = false;

				// Terrain and colliders use dynamic friction doubled (0.6 gives 1.2); another
				// wheel gives its average grip. A wheel with no hit keeps the previous wheel's
				// value.
				if (groundHit.collider.GetType() == typeof(TerrainCollider))
				{
					Terrain terrain = groundHit.collider.GetComponent<Terrain>();
					if (terrain.terrainData.physicMaterial != null)
						surfaceFriction = terrain.terrainData.physicMaterial.dynamicFriction * 2;
					else
						surfaceFriction = 1;
				}
				else if (groundHit.collider.GetType() == typeof(WheelCollider))
				{
					CarWheelColScript otherWheel = groundHit.collider.GetComponent<CarWheelColScript>();
					surfaceFriction = (otherWheel.grip + otherWheel.sideGrip) * 0.5F;
				}
				else
					surfaceFriction = groundHit.collider.material.dynamicFriction * 2;

				// Ground velocity under moving rigidbodies: directions are summed and normalised
				// and magnitudes averaged, so (5,0,0) and (0,0,5) give about (3.54,0,3.54).
				if (groundHit.collider.rigidbody != null)
				{
					Vector3 pointVelocity = groundHit.collider.rigidbody.GetRelativePointVelocity(groundHit.collider.transform.InverseTransformPoint(groundHit.point));
					if (i == 0)
						otherVelocity = pointVelocity;
					else
					{
						float previousMagnitude = otherVelocity.magnitude;
						float pointMagnitude = pointVelocity.magnitude;
						otherVelocity += pointVelocity;
						otherVelocity.Normalize();
						otherVelocity *= (previousMagnitude + pointMagnitude) * 0.5F;
					}
				}

				// Normals are combined as a running normalised sum; a wheel without a hit keeps
				// the running value, and a first wheel without a hit starts from zero.
				if (i == 0)
				{
					normalAverage = groundHit.normal;
					normalAverage.Normalize();
					normalSum = normalAverage;
				}
				else
				{
					normalAverage = groundHit.normal + normalSum;
					normalAverage.Normalize();
					normalSum = normalAverage;
				}
			}
			else if (i == 0)
			{
				normalAverage = Vector3.zero;
				normalSum = Vector3.zero;
			}
			else
			{
				normalAverage = normalSum;
				normalAverage.Normalize();
				normalSum = normalAverage;
			}

			// Marks balanceGrounded when a lifted wheel of a partly grounded vehicle with three or
			// more wheels finds ground within min(2, susMax * 4).
			if (oneGrounded && !allGrounded && wheels.Length > 2 && !wheelCol.isGrounded && Physics.Raycast(wheels[i].position, -wheels[i].up, Mathf.Min(2, susMax * 4)))
				balanceGrounded = true;

			// invert flips motor torque and rpm tests; inverseSteer flips the steer angle.
			int invertFactor = wheelScript.invert ? -1 : 1;
			int steerFactor = wheelScript.inverseSteer ? -1 : 1;

			// Driven wheels with ignition get motor torque or coast braking; other wheels brake
			// when throttle opposes the direction of travel, or coast-brake.
			if (wheelScript.driven && ignition)
			{
				// For gears 1 and up the inner signs cancel and the limit is maxSpeed; for gear -1
				// they give -2, so reverse is limited to 30 percent of maxSpeed.
				float gearSpeedLimit = maxSpeed - maxSpeed * Mathf.Abs(Math.Sign(Math.Sign(gear) - Mathf.Abs(Mathf.Min(1, Mathf.Abs(gear))))) * 0.7F;
				// Motor torque also needs this wheel grounded, unless more than one wheel is down.
				if (((Mathf.Abs(forwardSpeed) < gearSpeedLimit * Mathf.Abs(accelConstant) || gear == -1 && !autoShift && forwardSpeed > 0) && wheels.Length > 1
					|| Mathf.Abs(forwardSpeed) < maxSpeed * Mathf.Abs(accelConstant) && wheels.Length == 1)
					&& (wheelCol.isGrounded || !onlyOneGrounded))
				{
					// Torque is scaled by 0.44 / radius, so a 0.44 wheel gets it unchanged and a
					// 0.33 wheel about 1.33 times as much.
					wheelCol.motorTorque = wheelTorque * invertFactor * Mathf.Abs(accelConstant) * driveFactor * (0.44F / wheelCol.radius);
				}
				else
				{
					wheelCol.motorTorque = 0;
					// Coast brake is 10 * max(1, 10 - |speed|): 100 at rest, 10 at speeds of 9 or
					// more.
					wheelCol.brakeTorque = 10 * Mathf.Max(1, 10 - Mathf.Abs(forwardSpeed)) * (0.44F / wheelCol.radius);
				}
			}
			else if (forwardSpeed < 0 && accelInput > 0 && autoShift || !autoShift && gasInput > 0 && Mathf.Sign(forwardSpeed) != Mathf.Sign(gear) && Mathf.Abs(forwardSpeed) > 0)
				wheelCol.brakeTorque = 70 * brake * (0.44F / wheelCol.radius);
			else
				wheelCol.brakeTorque = 10 * Mathf.Max(1, 10 - Mathf.Abs(forwardSpeed)) * (0.44F / wheelCol.radius);

			if (!ignition)
				wheelCol.motorTorque = 0;
			if (wheelScript.steered)
				wheelCol.steerAngle = steer * steerFactor;

			// opposingDrive means the wheel spins against the requested direction; with autoShift,
			// positive rpm and accelInput -1 the wheel brakes until it stops before reversing.
			bool bikeOneWheel = onlyOneGrounded && !allDrivenGrounded && wheels.Length == 2;
			bool opposingDrive = (wheelCol.rpm * invertFactor > 0 || bikeOneWheel) && brakeConstant < 0
				|| (wheelCol.rpm * invertFactor < 0 || bikeOneWheel) && (accelConstant > 0 && autoShift || brakeConstant < 0 && !autoShift);

			// Ebrake wheels skip this braking while the handbrake has just been pressed or its
			// timer runs.
			if (opposingDrive && (!wheelScript.ebrake || !ebrakeButtonDown && ebrakeTimer <= 0) || !ignition && brakeConstant < 0)
			{
				wheelCol.motorTorque = 0;
				// Only the low-speed term is scaled by 0.44 / radius; the pedal term is
				// |brakeConstant| * 70 * brake.
				wheelCol.brakeTorque = Mathf.Abs(brakeConstant) * 70 * brake + Mathf.Max(0, 10 - forwardSpeed) * (0.44F / wheelCol.radius);
			}
			else
				wheelCol.brakeTorque = 0;

			// Holding the ebrake keeps ebrakeTimer at 30, and FixedUpdate then counts it down by
			// fixedDelta.
			if (ebrakeButton || ebrakeTimer > 0 || stopBrake)
			{
				if (ebrakeButton)
					ebrakeTimer = 30;
				if (wheelScript.ebrake)
				{
					wheelCol.motorTorque = 0;
					// A grounded ebrake wheel on a car gets (120 + 30) * 0.5 = 75 before radius
					// scaling; a bike rolling backward gets 60; an airborne one is locked with
					// 10000.
					if (wheelCol.isGrounded)
						wheelCol.brakeTorque = (120 + 30 * Mathf.Max(wheels.Length < 3 ? 0 : 1, Mathf.Clamp01(Mathf.Sign(forwardSpeed)))) * 0.5F * (0.44F / wheelCol.radius);
					else
						wheelCol.brakeTorque = 10000;
				}
				else if (!oneEBrakeGrounded && wheels.Length > 1 && oneGrounded)
				{
					// Without any grounded ebrake wheel, the other wheels brake instead while the
					// handbrake is active.
					wheelCol.motorTorque = 0;
					wheelCol.brakeTorque = 70 * brake * (0.44F / wheelCol.radius);
				}
			}

			// Side grip: a bike sliding faster than 10 regains grip linearly up to 12, fewer than
			// three wheels double it, and a driven wheel under drive scales by 70 / maxDrive.
			float sideGripFactor = (wheels.Length == 2 && Mathf.Abs(sideSpeed) > 10 ? Mathf.Min(1, (Mathf.Abs(sideSpeed) - 10) * 0.5F) : 1)
				* (wheels.Length >= 3 ? 1 : 2)
				* (wheelScript.driven && Mathf.Abs(drive) > 0 ? 70 / maxDrive : 1)
				* wheelScript.sideGrip * wheelScript.wideFric;

			bool ebrakeHeld = wheelScript.ebrake && (ebrakeButton || ebrakeTimer > 0);
			float accelSign = Mathf.Sign(autoShift ? accelInput : gasInput);
			float sideFrictionFactor;
			// Three regimes: nearly still (sqrMagnitude < 5), handbrake or launch at low speed,
			// and normal rolling below.
			if (rigidbody.velocity.sqrMagnitude < 5 || ebrakeHeld || Mathf.Abs(forwardSpeed) < 13 * (wheelTorque / 70) * driveFactor * accelConstant && accelConstant != 0 && wheelScript.driven && accelSign == Mathf.Sign(forwardSpeed))
			{
				// Near standstill side friction is 1000 / speed squared, so speed squared 2 gives
				// 500.
				if (rigidbody.velocity.sqrMagnitude < 5)
					sideFrictionFactor = 1000 / Mathf.Max(0.01F, rigidbody.velocity.sqrMagnitude);
				else if (ebrakeHeld || Mathf.Abs(forwardSpeed) < 13 * (wheelTorque / 70) * driveFactor * (Mathf.Abs(accelConstant) <= Mathf.Abs(steerInput) ? Mathf.Abs(steerInput) * Mathf.Sign(forwardSpeed) : accelConstant) && accelConstant != 0 && wheelScript.driven && accelSign == Mathf.Sign(forwardSpeed))
					sideFrictionFactor = 100 / (velMag * 0.5F) * Mathf.Pow(fixedDelta, 2);
				else
					sideFrictionFactor = 0;
			}
			else
			{
				// Steered wheels measure slide from a velocity tilted down by the steer angle;
				// others use sideSpeed directly.
				float slideSpeed = wheelScript.steered
					? Mathf.Abs((transform.InverseTransformDirection(rigidbody.velocity.normalized + new Vector3(0, -Mathf.Abs(steer) * (wheels.Length > 2 && Mathf.Abs(sideSpeed) < 3 ? 1 : 0), 0).normalized) * velMag).x)
					: Mathf.Abs(sideSpeed);
				// Side friction falls as slide grows: 0.1 / slide clamped to 0.005..1, halved
				// slide under handbrake.
				sideFrictionFactor = (wheelScript.steered ? 1000 : wheels.Length <= 1 ? 2000 : 1000)
					* Mathf.Min(1, Mathf.Max(0.005F, 0.1F / (slideSpeed * (ebrakeButton ? 0.5F : 1))) * Mathf.Pow(fixedDelta, 2));
			}

			// Only extremumValue of the curve is changed; the rest of the wheel's curve stays as
			// set on the collider.
			float sideFriction = sideGripFactor * (surfaceFriction * sideFrictionFactor);
			WheelFrictionCurve sideCurve = wheelCol.sidewaysFriction;
			sideCurve.extremumValue = sideFriction;
			wheelCol.sidewaysFriction = sideCurve;

			// forFricConstant: 0 locked ebrake wheel, 1 braking or other wheels under handbrake, 2
			// driving, -1 for other wheels while an ebrake wheel is grounded.
			if (ebrakeButton || ebrakeTimer > 0)
				forFricConstant = wheelScript.ebrake ? 0 : (!oneEBrakeGrounded && wheels.Length > 1 ? 1 : -1);
			else if (opposingDrive && (!wheelScript.ebrake || !ebrakeButton && ebrakeTimer <= 0))
				forFricConstant = 1;
			else
				forFricConstant = 2;

			float frictionCap;
			float frictionFloor;
			float frictionScale;
			float frictionRatio;
			// Each case clamps frictionScale * frictionRatio between floor and cap; case -1 gives
			// 0, leaving those wheels no forward grip while the handbrake acts.
			switch (forFricConstant)
			{
				case 0:
					frictionCap = 6000;
					frictionFloor = 100;
					frictionScale = 4000;
					// A locked wheel's ratio grows with brake torque over rpm, between 1 and 100.
					frictionRatio = Mathf.Min(100, Mathf.Max(4 * Mathf.Abs(wheelCol.brakeTorque) / (Mathf.Abs(wheelCol.rpm) / 4), 1));
					break;
				case 1:
					frictionCap = 2000;
					frictionFloor = 1000;
					frictionScale = 3000;
					frictionRatio = Mathf.Sqrt(Mathf.Abs(wheelCol.rpm) * 4) / Mathf.Max(Mathf.Abs(wheelCol.brakeTorque), 1);
					break;
				case 2:
					frictionCap = 3000;
					frictionFloor = 1500;
					frictionScale = 5000;
					frictionRatio = Mathf.Sqrt(Mathf.Abs(wheelCol.rpm) * (maxDrive / 4)) / Mathf.Max(Mathf.Abs(wheelCol.motorTorque), 1);
					break;
				default:
					frictionCap = 0;
					frictionFloor = 0;
					frictionScale = 0;
					frictionRatio = 0;
					break;
			}

			// Forward grip combines a slope term, extra grip on tilted ground for three or more
			// wheels, a drive scale, a low-gear launch term and the wheel's grip and wideFric.
			float forwardFrictionValue = Mathf.Max(1, Mathf.Max(0, forwardDot * Mathf.Sign(gear)) * (4 - Mathf.Abs(forwardSpeed)) * Mathf.Max(1, 2 * Mathf.Abs(1 / wheelScript.grip)))
				* (wheels.Length >= 3 ? 1 + (2 - 2 * Mathf.Abs(normalDot)) : 1)
				* (wheelScript.driven && Mathf.Abs(drive) > 0 ? 70 / maxDrive : 1)
				* (accelConstant != 0 && wheelScript.driven && gear < 2 ? Mathf.Pow(maxDrive / (Mathf.Abs(wheelTorque * accelConstant) + 5), 2) : 1)
				* wheelScript.grip * wheelScript.wideFric
				* (surfaceFriction * Mathf.Min(frictionCap, Mathf.Max(frictionFloor, frictionScale * frictionRatio)));
			WheelFrictionCurve forwardCurve = wheelCol.forwardFriction;
			forwardCurve.extremumValue = forwardFrictionValue;
			wheelCol.forwardFriction = forwardCurve;

			// Near standstill or with stopBrake the side curve is replaced with a very high value
			// to hold the vehicle in place.
			if ((rigidbody.velocity.sqrMagnitude < 5 || stopBrake) && Mathf.Abs(normalDot) > 0.01F)
			{
				float stillSideFriction = wheelScript.sideGrip * wheelScript.wideFric * (surfaceFriction * (1000 / Mathf.Max(0.01F, rigidbody.velocity.sqrMagnitude)));
				WheelFrictionCurve stillSideCurve = wheelCol.sidewaysFriction;
				stillSideCurve.extremumValue = stillSideFriction;
				wheelCol.sidewaysFriction = stillSideCurve;
			}

			// Nearly stopped without throttle, or braking forward, forward grip becomes 10000 /
			// speed squared to stop creeping.
			if (rigidbody.velocity.sqrMagnitude < 1 && (accelConstant == 0 || brakeConstant < 0 && forwardSpeed > 0) && Mathf.Abs(normalDot) > 0.01F || stopBrake)
			{
				float stillForwardFriction = wheelScript.grip * wheelScript.wideFric * (surfaceFriction * (10000 / Mathf.Max(0.01F, rigidbody.velocity.sqrMagnitude)));
				WheelFrictionCurve stillForwardCurve = wheelCol.forwardFriction;
				stillForwardCurve.extremumValue = stillForwardFriction;
				wheelCol.forwardFriction = stillForwardCurve;
			}
		}

		// lastNormal keeps the last non-zero ground normal.
		if (normalAverage != Vector3.zero)
			lastNormal = normalAverage;

		// Drift yaw needs sliding with more than 5 forward speed, throttle with the motion or a
		// slide above 5, and a grounded steered wheel.
		if (Mathf.Abs(sideSpeed) > 1 && Mathf.Abs(forwardSpeed) > 5
			&& ((autoShift ? Math.Sign(accelConstant) : Math.Sign(accelConstant) * Math.Sign(gear)) == Math.Sign(forwardSpeed) || Mathf.Abs(sideSpeed) > 5)
			&& steerGrounded && !crabSteer)
		{
			// Chooses the sign that turns the drift the way the player steers, accounting for
			// reversing and manual gears.
			float driveDirection = (forwardSpeed >= 0 ? Mathf.Sign(forwardSpeed) : autoShift ? Mathf.Sign(accelConstant) : Mathf.Sign(accelConstant) * -Mathf.Sign(gear)) * (autoShift ? 1 : Mathf.Sign(forwardSpeed));
			// Torque rises to at least 8 when counter-steering against the spin, else 3, plus an
			// ebrake term, eased in at steerSpeed.
			driftTorque = Mathf.Lerp(driftTorque,
				(steerInput * driveDirection * (Math.Sign(angVel.y) != Math.Sign(steerInput) * Mathf.Sign(forwardSpeed) ? Mathf.Max(8, Mathf.Abs(angVel.y) * 10) : 3)
				+ Math.Sign(steerInput) * (ebrakeInput * Mathf.Sign(forwardSpeed) * steerSpeed) * 10) * Mathf.Max(1, steerSpeed),
				Mathf.Clamp01(steerSpeed) * fixedDelta);
			rigidbody.AddRelativeTorque(new Vector3(0, driftTorque, 0) * fixedDelta, ForceMode.Acceleration);
		}
		else
			driftTorque = Mathf.Lerp(driftTorque, 0, Mathf.Clamp01(steerSpeed) * fixedDelta);

		// Strong spin damping while grounded and angular speed squared is above 10.
		if (rigidbody.angularVelocity.sqrMagnitude > 10 && oneGrounded)
			rigidbody.AddTorque(-rigidbody.angularVelocity * 40 * fixedDelta, ForceMode.Acceleration);

		// Rolls a fast three-or-more-wheel vehicle back toward the ground normal while a lifted
		// wheel still sees ground.
		if (oneGrounded && wheels.Length > 2 && Mathf.Abs(Vector3.Dot(transform.right, normalAverage)) > 0.1F && rigidbody.velocity.sqrMagnitude > 50 && balanceGrounded && avoidRollOver)
			rigidbody.AddRelativeTorque(new Vector3(0, 0, -Vector3.Dot(transform.right, normalAverage) * 2).normalized * 40 * fixedDelta, ForceMode.Acceleration);

		// The normalised vector is (0,1,0) on any slope and zero on perfectly flat ground, so this
		// yaw assist works only off the flat.
		if (Mathf.Abs(sideSpeed) <= 1 && wheels.Length > 2 && rigidbody.velocity.sqrMagnitude > 2 && steerGrounded && !crabSteer)
			rigidbody.AddRelativeTorque(new Vector3(0, 1 - Mathf.Abs(Vector3.Dot(Vector3.up, normalAverage)), 0).normalized * steerInput * Mathf.Sign(forwardSpeed) * 4 * fixedDelta, ForceMode.Acceleration);

		// Low-speed steering yaw grows as speed falls below 13 and with throttle and wheelTorque.
		if (Mathf.Abs(forwardSpeed) < 13 && steerGrounded && !crabSteer && (wheels.Length != 2 || !onlyOneGrounded))
			rigidbody.AddRelativeTorque(new Vector3(0, steerInput * Mathf.Abs(accelConstant) * (13 - Mathf.Abs(forwardSpeed)) * 0.3F / (70 / (wheelTorque * Mathf.Abs(accelConstant))), 0) * fixedDelta, ForceMode.Acceleration);

		// Below 1 forward speed without handbrake, yaw is damped against steer in proportion to
		// throttle.
		if (forwardSpeed < 1 && steerGrounded && !ebrakeButton && !crabSteer)
			rigidbody.AddRelativeTorque(new Vector3(0, steerInput * angVel.y * -Math.Sign(steerInput) * (Mathf.Min(20, Mathf.Abs(forwardSpeed)) * 0.25F) * Mathf.Max(0, accelConstant * (autoShift ? -1 : 1)), 0) * steerSpeed * fixedDelta, ForceMode.Acceleration);

		// A slow bike balanced on one wheel pivots on the ground normal by steering, or has its
		// yaw damped.
		if (wheels.Length == 2 && onlyOneGrounded && Mathf.Abs(forwardSpeed) < 5)
		{
			if (steerInput != 0)
				rigidbody.AddTorque(normalAverage * steerInput * 10 * fixedDelta, ForceMode.Acceleration);
			else
				rigidbody.AddTorque(normalAverage * -norm.InverseTransformDirection(rigidbody.angularVelocity).y * 10, ForceMode.Acceleration);
		}

		// Above 10 speed with three or more wheels steering gives a sideways force and yaw that
		// reach full strength at 20.
		if (steerGrounded && wheels.Length > 2 && Mathf.Abs(sideSpeed) < 1 && forwardSpeed > 10 && !crabSteer)
		{
			rigidbody.AddRelativeForce(new Vector3(steerInput * 20 * Mathf.Min(0.8F, 2 - Mathf.Abs(normalDot)) * Mathf.Min(1, forwardSpeed / 20), 0, 0), ForceMode.Acceleration);
			rigidbody.AddRelativeTorque(new Vector3(0, steerInput * 3 * Mathf.Min(0.5F, 2 - Mathf.Abs(normalDot)), 0) * Mathf.Min(1, forwardSpeed / 20), ForceMode.Acceleration);
		}

		// Extra downward pull in the air until falling faster than 5 times gravity.y, -49 with
		// default gravity.
		if (!oneGrounded && !colliding && rigidbody.velocity.y > Physics.gravity.y * 5)
			rigidbody.AddForce(new Vector3(0, -gravityFactor, 0), ForceMode.Acceleration);

		if (!crashing)
			rollCrash = false;

		// Picks the axis the camera must line up with for the spin whoosh.
		if (Mathf.Abs(Vector3.Dot(rigidbody.angularVelocity.normalized, transform.forward)) > 0.5F)
			angVelRelative = transform.right;
		else if (Mathf.Abs(Vector3.Dot(rigidbody.angularVelocity.normalized, transform.right)) > 0.5F)
			angVelRelative = transform.forward;
		else if (Mathf.Abs(Vector3.Dot(rigidbody.angularVelocity.normalized, transform.up)) > 0.5F)
			angVelRelative = transform.forward;
		else
			angVelRelative = transform.right;

		if (spinWhoosh != null && ControlScript.cam != null)
		{
			// The camera offset is not normalised, so 0.8 is in distance units.
			rotDot = Mathf.Abs(Vector3.Dot(ControlScript.cam.position - transform.position, angVelRelative));
			// The whoosh plays once each time the value crosses 0.8 during a fast airborne spin
			// with CameraScript.pos at 0.
			if (rotDot > 0.8F && prevRotDot <= 0.8F && rigidbody.angularVelocity.sqrMagnitude > 10 && !oneGrounded && camFollow.GetComponent<CameraScript>().pos == 0)
			{
				spinWhoosh.Play();
				spinWhoosh.pitch = Time.timeScale * Mathf.Clamp(Mathf.Max(10, rigidbody.angularVelocity.sqrMagnitude) / 200, 0.7F, 2);
			}
			prevRotDot = rotDot;
		}
	}

	/// <summary>
	/// Per frame: reads input and touch zones, updates speeds, sinking, lean, boost, steering,
	/// drive, gear and engine audio, then air and drift scoring and a grounding rescan.
	/// </summary>
	public virtual void Update()
	{
		if (!ai)
		{
			if (!isTouchDevice)
				accelInput = Input.GetAxis(ControlScript.accelAxisStatic);
			gasInput = Input.GetAxis(ControlScript.gasAxisStatic);
			brakeInput = Input.GetAxis(ControlScript.brakeAxisStatic);
			if (!Input.GetButton(ControlScript.steerAxisStatic) && !Input.GetButton(ControlScript.flipAxisStatic) && axisAssist && oneGrounded)
			{
				if (!isTouchDevice)
					steerInput = Input.GetAxis(ControlScript.steerAxisStatic) * (1 + Mathf.Abs(Input.GetAxis(ControlScript.flipAxisStatic)));
				verticalInput = Input.GetAxis(ControlScript.flipAxisStatic) * (1 + Mathf.Abs(Input.GetAxis(ControlScript.steerAxisStatic)));
			}
			else
			{
				if (!isTouchDevice)
					steerInput = Input.GetAxis(ControlScript.steerAxisStatic);
				verticalInput = Input.GetAxis(ControlScript.flipAxisStatic);
			}
			boostButton = Input.GetButton(ControlScript.boostButtonStatic);
			boostButtonDown = Input.GetButtonDown(ControlScript.boostButtonStatic);
			boostButtonUp = Input.GetButtonUp(ControlScript.boostButtonStatic);
			if (!isTouchDevice)
			{
				ebrakeInput = Input.GetAxis(ControlScript.ebrakeButtonStatic);
				ebrakeButton = Input.GetButton(ControlScript.ebrakeButtonStatic);
				ebrakeButtonDown = Input.GetButtonDown(ControlScript.ebrakeButtonStatic);
			}

			// Throttle is held by default on touch and released only by a touch in a brake or
			// handbrake zone.
			brakePressed = false;
			gasPressed = true;
			handBrakePressed = false;
			// Touches are ignored while time is paused.
			if (Time.timeScale != 0)
			{
				Touch[] touches = Input.touches;
				for (int t = 0; t < touches.Length; t++)
				{
					Vector2 touchPos = touches[t].position;
					if (isTiltControl)
					{
						// Touch y counts from the bottom; in tilt mode the lower two thirds split
						// into brake on the left and handbrake on the right.
						if (touchPos.y < Screen.height * 2 / 3)
						{
							if (touchPos.x < Screen.width / 2)
							{
								brakePressed = true;
								gasPressed = false;
							}
							else if (touchPos.x > Screen.width / 2)
							{
								gasPressed = false;
								handBrakePressed = true;
							}
						}
					}
					else if (touchPos.x > Screen.width / 2)
					{
						// Without tilt, only the right half counts: the bottom third is handbrake,
						// the middle third brake.
						if (touchPos.y < Screen.height * 1 / 3)
						{
							gasPressed = false;
							handBrakePressed = true;
						}
						else if (touchPos.y < Screen.height * 2 / 3)
						{
							brakePressed = true;
							gasPressed = false;
						}
					}
				}
			}
			// These flags feed InputOverride and the rear lights.
			isBraking = brakePressed;
			isRevving = gasPressed;
			isHandBraking = handBrakePressed;
			InputOverride();
		}

		velMag = rigidbody.velocity.magnitude;
		currentSpeed = velMag;
		angVelMag = rigidbody.angularVelocity.magnitude;
		accelConstant = autoShift ? accelInput : gasInput;
		brakeConstant = autoShift ? accelInput : -brakeInput;
		maxSpeed = tempMaxSpeed + (boosting ? tempMaxSpeed * boostPower * 0.1F * (boostType == 2 ? 2 : 1) : 0);
		delta = ControlScript.delta;
		// Speeds are measured against otherVelocity, so a car on a moving platform reads its speed
		// relative to it.
		speedConstant = transform.InverseTransformDirection(rigidbody.velocity - otherVelocity);
		// crabby is turned to the steer angle below, so crab steering measures speed along the
		// steered direction.
		crabConstant = crabby.InverseTransformDirection(rigidbody.velocity - otherVelocity);

		if (debugTeleport && (Input.GetAxis(ControlScript.changeCamPosButtonStatic) < 0 || Input.GetButtonDown(ControlScript.respawnButtonStatic)) && !ai)
		{
			rigidbody.MovePosition(ControlScript.spawnPoint);
			rigidbody.MoveRotation(Quaternion.LookRotation(ControlScript.spawnRot, Vector3.up));
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}

		// Resets pitch then roll in two steps and lifts the car by 1 + susMax to clear the ground.
		if (resetRotation && Input.GetButtonDown(ControlScript.resetButtonStatic)
			&& (Mathf.Round(transform.eulerAngles.x) != 0 || Mathf.Round(transform.eulerAngles.z) != 0) && !ai)
		{
			Vector3 resetAngles = transform.eulerAngles;
			resetAngles.x = 0;
			transform.eulerAngles = resetAngles;
			resetAngles = transform.eulerAngles;
			resetAngles.z = 0;
			transform.eulerAngles = resetAngles;
			transform.Translate(0, 1 + susMax, 0);
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.velocity = Vector3.zero;
		}

		if (hasEngine)
		{
			if (ignition)
			{
				engine.enabled = true;
				engineIdle.enabled = true;
				engineOpen.enabled = true;
				engineIdleOpen.enabled = true;
				if (canBoost)
				{
					boostSnd.enabled = true;
					boostStartSource.enabled = true;
				}
			}
			else
			{
				engine.enabled = false;
				engineIdle.enabled = false;
				engineOpen.enabled = false;
				engineIdleOpen.enabled = false;
				if (canBoost)
				{
					boostSnd.enabled = false;
					boostStartSource.enabled = false;
				}
				accelConstant = 0;
			}
		}

		// Density rises by 0.0001 * sinkSpeed per unit of delta toward 2 in water and falls back
		// to initialDensity outside.
		if (canSink)
		{
			if (inWater)
				density = Mathf.Min(2, density + 0.0001F * sinkSpeed * delta);
			else
				density = Mathf.Max(initialDensity, density - 0.0001F * sinkSpeed * delta);
			// Above 1.5 the ignition is forced off; otherwise it follows wantsToBeOn, which
			// ToggleIgnition changes.
			if (density > 1.5F && canSink)
				ignition = false;
			else
				ignition = wantsToBeOn;
		}

		if (oneGrounded && Vector3.Dot(norm.forward, transform.forward) > 0.5F)
			norm.rotation = Quaternion.LookRotation(new Vector3(transform.forward.x, (Quaternion.AngleAxis(90, norm.right) * normalAverage).y, transform.forward.z), normalAverage);
		else
			norm.rotation = transform.rotation;

		// Kickstand leans 0.3 along -norm.right, or to zero while crashing; bikes blend from world
		// up to norm.up as speed rises to 10, tilted by input and slide.
		if (kickstand)
			targetLean = crashing ? Vector3.zero : normalAverage - norm.right * 0.3F;
		else if (wheels.Length == 2)
			targetLean = Vector3.Lerp(targetLean,
				(norm.up * (Mathf.Min(10, Mathf.Abs(forwardSpeed)) * 0.1F)
				+ Vector3.up * (1 - Mathf.Min(10, Mathf.Abs(forwardSpeed)) * 0.1F)
				+ norm.TransformDirection(Vector3.forward * ((verticalInput - accelConstant * Mathf.Min(0, Math.Sign(verticalInput)) * 0.5F) * 0.5F)
					+ (Vector3.right * steerInput * Mathf.Min(0.6F, Mathf.Abs(forwardSpeed * 0.005F / 0.2F)) + Vector3.right * (Mathf.Min(10, Mathf.Abs(sideSpeed)) * 0.05F * -Mathf.Sign(sideSpeed)))
					+ Vector3.right * Mathf.Min(50, Mathf.Abs(forwardSpeed)) * 0.005F * steerInput)).normalized,
				0.01F * delta);
		else if (wheels.Length == 1)
		{
			// A unicycle eases its lean only on gentle ground or below 5 speed; otherwise it leans
			// straight along the ground normal.
			if (normalDot > 0.8F || velMag < 5)
				targetLean = Vector3.Lerp(targetLean,
					(norm.up * (Mathf.Min(10, Mathf.Abs(forwardSpeed)) * 0.1F * Mathf.Sign(forwardSpeed))
					+ Vector3.up * (1 - Mathf.Min(10, Mathf.Abs(forwardSpeed)) * 0.1F * Mathf.Sign(forwardSpeed))
					+ norm.up * ((Vector3.Dot(Vector3.up, norm.up) + 1) * 0.5F)
					+ norm.TransformDirection(Vector3.forward * -drive * (ebrakeInput <= 0 ? 0.001F : 0)
						+ Vector3.forward * ebrakeInput * (Mathf.Min(10, Mathf.Abs(forwardSpeed)) * 0.05F * Mathf.Sign(forwardSpeed))
						+ (Vector3.right * steerInput * Mathf.Min(0.8F, Mathf.Abs(forwardSpeed * 0.005F / 0.2F)) * Mathf.Sign(forwardSpeed) + Vector3.right * (Mathf.Min(10, Mathf.Abs(sideSpeed)) * 0.1F * -Mathf.Sign(sideSpeed))))).normalized,
					0.01F * delta);
			else
				targetLean = normalAverage;
		}

		if (crabby != null)
		{
			Vector3 crabAngles = crabby.localEulerAngles;
			crabAngles.y = steer;
			crabby.localEulerAngles = crabAngles;
		}

		if (!crabSteer)
		{
			forwardSpeed = speedConstant.z;
			sideSpeed = speedConstant.x;
			upSpeed = speedConstant.y;
		}
		else
		{
			forwardSpeed = crabConstant.z;
			sideSpeed = crabConstant.x;
			upSpeed = crabConstant.y;
		}

		// Reapplies last frame's pitch before it is recomputed; slip is reset and may be set by
		// the engine branch.
		if (hasEngine)
			engine.pitch = tempPitch;
		slip = 0;

		if (boostType == 3)
		{
			// The drift is lost while crashing, or when grounded and neither sliding enough nor
			// slow with sideways motion.
			bool driftLost = (crashing || (Mathf.Abs(sideSpeed) <= 3 || Mathf.Abs(forwardSpeed) <= 8) && (Mathf.Abs(sideSpeed) <= Mathf.Abs(forwardSpeed) || Mathf.Abs(forwardSpeed) <= 2)) && oneGrounded || crashing;
			// A full tempBoost turns into a usable boost; losing the drift empties both.
			if (!boosting)
			{
				if (tempBoost == 1)
					boost = 1;
				if (driftLost)
				{
					tempBoost = 0;
					boost = 0;
				}
			}
			else if (driftLost)
				tempBoost = 0;
			// Each chained boost adds 0.01 to boostPower for boostType 3.
			boostPower = initialBoostPower + boostChain * 0.01F;
		}

		// A boost request needs ignition, charge, a forward gear and a button press, plus the
		// charge rule of each boostType and throttle, speed above 5 or being airborne.
		if (ignition && boostPower > 0 && boost > 0
			&& ((tempBoost == 1 || boost == 1) && boostType == 1 || boost == 1 && (boostType == 2 || boostType == 4) || tempBoost == 1 && boostType == 3 || boostType == 0)
			&& !crashing && boostButtonDown && gear > 0
			&& (accelConstant > 0 && accelConstant > brakeInput || forwardSpeed > 5 || boostType == 1 && boosting || !oneGrounded))
			wantsToBoost = true;

		bool stopBoost;
		// Types 2 and 4 only stop for lost ignition; other types stop as soon as any start
		// condition fails.
		if (boostType != 2 && boostType != 4)
			stopBoost = !(ignition && boostPower > 0 && boost > 0 && !crashing && boostButton && gear > 0
				&& (accelConstant > 0 && accelConstant > brakeInput || forwardSpeed > 5 || boostType == 1 && boosting || !oneGrounded));
		else
			stopBoost = !ignition && !crashing && boostPower > 0 && boost > 0;
		// Releasing the button ends the request, except for types 2 and 4 that are boosting or
		// empty.
		if (boostButtonUp && !((boostType == 2 || boostType == 4) && (boosting || boost <= 0)) || stopBoost)
			wantsToBoost = false;

		if (wantsToBoost && canBoost)
		{
			if (!boosting)
			{
				// The start sound plays at full volume only for a vehicle at volumeFactor 1.
				boostStartSource.Stop();
				boostStartSource.volume = volumeFactor * (volumeFactor >= 1 ? 1 : 0.5F);
				boostStartSource.PlayOneShot(boostStartSnd);
				foreach (ParticleSystem flame in boostFlames)
					flame.Clear();
				// The start impulse is 1000 * (1 + 0.3) = 1300 at default power, ten times more
				// for types 2 and 4, and scales with boostChain for type 3, so a chain of 0 gives
				// none.
				if (oneDrivenGrounded && (Mathf.Abs(forwardSpeed) < maxSpeed + 10 || boostType == 1 || boostType == 3))
					rigidbody.AddForce(norm.TransformDirection(new Vector3(0, 0, 1000 * ((1 + boostPower) * (boostType == 2 || boostType == 4 ? 10 : 1)) * (boostType == 3 ? Mathf.Min(100, boostChain) * 0.2F : 1))), ForceMode.Impulse);
				// Each start costs 0.01 * boostPower / 0.3 of charge, exactly 0.01 at the default
				// power.
				boost = Mathf.Max(0, boost - 0.01F * (boostPower / 0.3F));
				if (boostType == 1 || boostType == 3)
				{
					if (boostType == 3)
						boost = 1;
					tempBoost = 0;
					boostChain++;
				}
			}
			boosting = true;
			boostStopTime = 0;
		}
		else
		{
			// Types 1 and 3 keep wanting boost for 200 units of delta after a stop, so brief
			// releases do not end a chain.
			boostStopTime += ControlScript.delta;
			if ((boostType == 1 || boostType == 3 && tempBoost < 1) && boostStopTime <= 200 && canBoost)
				wantsToBoost = true;
			if ((boostType != 1 && boostType != 3 || (boostType == 1 || boostType == 3) && boosting && (boostStopTime > 200 || boostType == 3 && tempBoost == 1)) && canBoost)
			{
				if (boosting && boostStartSource.enabled)
				{
					boostStartSource.Stop();
					boostStartSource.volume = 0.1F * volumeFactor;
					boostStartSource.PlayOneShot(boostEndSnd);
				}
				boosting = false;
				if (boostType == 0)
					boostPower = initialBoostPower;
			}
		}

		// Steering limit falls with speed: maxSteer 30 holds up to 5 speed and drops to 5 degrees
		// at 30 speed.
		if (wheels.Length > 1)
		{
			if (!crabSteer)
				tempSteer = Mathf.Min(maxSteer / Mathf.Max(Mathf.Abs(forwardSpeed) * 0.2F, 1), maxSteer);
			else
				tempSteer = maxSteer;
		}
		else
			tempSteer = Mathf.Min(maxSteer / Mathf.Max(Mathf.Abs(forwardSpeed) * (Mathf.Min(1, Mathf.Abs(forwardSpeed) * 0.05F) - Mathf.Abs(steerInput * Mathf.Min(0.7F, Mathf.Abs(forwardSpeed * 0.005F / 0.2F)) + Mathf.Min(10, Mathf.Abs(sideSpeed)) * 0.1F * -Mathf.Sign(sideSpeed))), 1), maxSteer);
		// Steering input maps linearly onto the current steering limit.
		targetSteer = tempSteer * steerInput;

		// Drive ramps by 100 * throttle * (0.5 - 0.02 * gear) per unit of delta, 48 per unit in
		// gear 1; no throttle zeroes it.
		if (ignition && accelConstant != 0 && (gear == -1 || Mathf.Abs(forwardSpeed) < (maxSpeed - maxSpeed * Mathf.Abs(Math.Sign(Math.Sign(gear) - Mathf.Abs(Mathf.Min(1, Mathf.Abs(gear))))) * 0.7F) * Mathf.Abs(accelConstant)))
		{
			if (!shifting)
				drive += 100 * accelConstant * (0.5F - gear * 0.02F) * (autoShift ? 1 : Mathf.Sign(gear)) * delta;
		}
		else if (accelConstant == 0)
			drive = 0;

		steer = Mathf.Lerp(steer, targetSteer, steerSpeed * delta * 0.01F);
		// Once drive passes maxDrive - 10 * |gear| it is pinned at |maxDrive - 5 * |gear||; with
		// maxDrive 60 in gear 2 it holds at 50.
		if (Mathf.Abs(drive) > maxDrive - Mathf.Abs(gear) * 10 && ignition)
			drive = Mathf.Abs(maxDrive - Mathf.Abs(gear) * 5) * Mathf.Sign(drive);
		if (Mathf.Abs(steer) > tempSteer)
			steer = tempSteer * Mathf.Sign(steer);
		// Steering stays at zero for the first 50 units of spawnTime.
		if (spawnTime < 50)
			steer = 0;

		if (ignition)
		{
			// Integer gear * maxGears / maxGears equals gear, so with maxSpeed 72 and 6 gears,
			// gear 2 shifts up above 24 speed.
			if (autoShift && Mathf.CeilToInt(forwardSpeed) > Mathf.RoundToInt(maxSpeed / maxGears * (gear * maxGears / maxGears)) && !shifting && gear < maxGears && Mathf.RoundToInt(forwardSpeed) > 0 && allDrivenGrounded)
			{
				shifting = true;
				shiftTimer = shiftDelay;
				shiftDir = 1;
			}

			// Shifts down below the previous gear's threshold, or when braking hard near a stop so
			// reverse can engage.
			if (autoShift
				&& (Mathf.FloorToInt(forwardSpeed) < Mathf.RoundToInt(maxSpeed / maxGears * ((gear - Mathf.Sign(gear)) * maxGears / maxGears)) && Mathf.CeilToInt(forwardSpeed) > 0
					|| Mathf.FloorToInt(forwardSpeed) < 2 * Mathf.Abs(brakeInput) && accelInput < 0)
				&& !shifting && gear > -1
				&& (accelInput <= 0 || Mathf.RoundToInt(forwardSpeed) >= 0))
			{
				shifting = true;
				shiftTimer = shiftDelay;
				shiftDir = -1;
			}

			if (autoShift && Mathf.FloorToInt(forwardSpeed) < 1 && !shifting && gear > 1)
			{
				shifting = true;
				shiftTimer = shiftDelay;
				shiftDir = -1;
			}

			// Rolling backward with forward throttle shifts up toward gear 1.
			if (autoShift && Mathf.FloorToInt(forwardSpeed) < 0 && !shifting && gear < 1 && allDrivenGrounded && accelInput > 0)
			{
				shifting = true;
				shiftTimer = shiftDelay;
				shiftDir = 1;
			}

			// A second press during a pending shift applies the pending one at once, skipping gear
			// 0, and starts a new shift.
			if (!autoShift && (Input.GetButtonDown(ControlScript.upShiftButtonStatic) && gear < maxGears || Input.GetButtonDown(ControlScript.downShiftButtonStatic) && gear > -1))
			{
				if (shifting)
					gear = gear + shiftDir != 0 ? gear + shiftDir : shiftDir;
				shifting = true;
				shiftTimer = shiftDelay;
				shiftDir = Input.GetButtonDown(ControlScript.upShiftButtonStatic) ? 1 : -1;
			}

			if (hasEngine)
			{
				// Chooses the target engine pitch and how fast to approach it from the driving
				// state.
				if (allDrivenGrounded && !shifting && !ebrakeButton)
				{
					if (gear == -1 && (autoShift && Mathf.Abs(accelInput) > 0 || !autoShift && gasInput > 0 && gear == -1 && forwardSpeed < 0) && forwardSpeed > -5.1F)
					{
						// Example: reversing at speed 1 with full throttle gives (5.1 - 1) * 0.5 =
						// 2.05, then clamped to maxPitch.
						pitchLerp = (5.1F - Mathf.Abs(forwardSpeed)) * 0.5F * Mathf.Abs(accelConstant);
						pitchT = 0.01F;
					}
					else if (forwardSpeed < 0 && drive > 0 || forwardSpeed > 0 && drive < 0 && !autoShift || Mathf.Abs(sideSpeed) > Mathf.Abs(forwardSpeed) * 0.5F)
					{
						// Wheels spinning against the motion or a strong slide rev to maxPitch and
						// set slip up to 10.
						pitchLerp = maxPitch * Mathf.Abs(accelConstant);
						pitchT = 0.01F;
						slip = 20 * Mathf.Clamp(Mathf.Abs(accelConstant) - 0.5F, 0, 0.5F);
					}
					else if (forwardSpeed > 0 && forwardSpeed < 5.1F && gear == 1 && accelConstant > 0)
					{
						pitchLerp = (5.1F - forwardSpeed) * 0.5F * accelConstant;
						pitchT = 0.01F;
					}
					else if (drive * Mathf.Sign(gear) > 0 || Mathf.Abs(forwardSpeed) > maxSpeed)
					{
						// Pitch follows drive and speed against the current gear's top speed; in
						// top gear it scales linearly with speed up to maxPitch.
						pitchLerp = gear != maxGears
							? Mathf.Abs((drive + forwardSpeed * 0.5F) / ((maxDrive - gear * 5 + Mathf.Abs(forwardSpeed) * (maxSpeed * 0.001F)) * Mathf.Sign(drive))) * (Mathf.Min(maxSpeed, forwardSpeed) / (maxSpeed / maxGears * (gear * maxGears / maxGears)))
							: maxPitch * (forwardSpeed / maxSpeed);
						pitchT = 0.05F;
					}
					else if (gear > 0)
					{
						pitchLerp = autoShift
							? Mathf.Min(maxSpeed, forwardSpeed) / (maxSpeed / maxGears * (gear * maxGears / maxGears))
							: Mathf.Min(1.5F, Mathf.Min(maxSpeed, forwardSpeed) / (maxSpeed / maxGears * (gear * maxGears / maxGears)));
						pitchT = 0.01F;
					}
					else
					{
						pitchLerp = Mathf.Min(maxSpeed, forwardSpeed) / (maxSpeed / maxGears * (gear * maxGears / maxGears)) * (Mathf.Abs(forwardSpeed) / Mathf.Abs(maxSpeed - maxSpeed * Mathf.Abs(Math.Sign(Math.Sign(gear) - Mathf.Abs(Mathf.Min(1, gear)))) * 0.7F));
						pitchT = 0.01F;
					}
				}
				else if (!allDrivenGrounded)
				{
					// With driven wheels in the air the engine revs freely by throttle or drops to
					// minPitch.
					if (onlyOneGrounded && wheels.Length == 2)
					{
						pitchLerp = minPitch;
						pitchT = 1;
					}
					else if (ebrakeButton)
					{
						if (Mathf.Abs(accelConstant) > 0)
						{
							pitchLerp = Mathf.Abs(accelConstant) * maxPitch;
							pitchT = 0.01F;
						}
						else
						{
							pitchLerp = minPitch;
							pitchT = 0.01F;
						}
					}
					else if (Mathf.Abs(accelConstant) > targetPitch / maxPitch)
					{
						pitchLerp = Mathf.Abs(accelConstant) * maxPitch;
						pitchT = 0.01F;
					}
					else
					{
						pitchLerp = minPitch;
						pitchT = 0.001F;
					}
				}
				else if (shifting)
				{
					pitchLerp = minPitch;
					pitchT = 0.01F;
				}
				else if (ebrakeButton)
				{
					if (accelConstant == 0)
					{
						pitchLerp = minPitch;
						pitchT = 0.01F;
					}
					else
					{
						pitchLerp = Mathf.Abs(accelConstant) * maxPitch;
						pitchT = 0.01F;
					}
				}
				else
				{
					pitchLerp = Mathf.Max(minPitch, targetPitch - 0.001F);
					pitchT = 1;
				}

				if (camFollow != null)
				{
					// camDot measures how much engineDirection faces away from the camera;
					// bilateral sound ignores which side.
					if (bilateralEngineSound)
						camDot = Mathf.Abs(Vector3.Dot(transform.TransformDirection(engineDirection), (transform.position - camFollow.position).normalized));
					else
						camDot = -Vector3.Dot(transform.TransformDirection(engineDirection), (transform.position - camFollow.position).normalized);
				}

				// Approaches the target at pitchT per unit of delta and scales by timeScale so
				// slow motion lowers the pitch.
				targetPitch = Mathf.Lerp(targetPitch, pitchLerp, pitchT * delta);
				targetPitch = Mathf.Clamp(targetPitch, minPitch, maxPitch);
				engine.pitch = targetPitch * Time.timeScale;
				tempPitch = engine.pitch;

				if (reverseSnd != null)
				{
					if (gear == -1)
					{
						reverseSnd.enabled = true;
						if (!reverseSnd.isPlaying)
							reverseSnd.Play();
						// Reverse whine follows engine pitch while rolling back, otherwise eases
						// toward throttle.
						reverseSnd.pitch = allDrivenGrounded && forwardSpeed < -1
							? engine.pitch / maxPitch * 1.5F * Time.timeScale
							: Mathf.Lerp(reverseSnd.pitch, (autoShift ? -Mathf.Min(0, accelConstant) : Mathf.Max(0, accelConstant)) * 1.5F * Time.timeScale, 0.001F * delta);
						// Ceil(timeScale) is 0 while paused, so the reverse sound is silent then.
						reverseSnd.volume = reverseSnd.pitch * 0.66F * volumeFactor / Mathf.Max(0.0001F, Time.timeScale) * Mathf.Ceil(Time.timeScale);
					}
					else
					{
						reverseSnd.Stop();
						reverseSnd.enabled = false;
					}
				}

				// engine and engineIdle carry the side facing the camera; the open variants carry
				// the other side by camDot.
				engine.volume = (engine.pitch * 0.9F - minPitch) * (1 - camDot) * volumeFactor;
			}
			else if (forwardSpeed < 0 && drive > 0 || forwardSpeed > 0 && drive < 0 && !autoShift || Mathf.Abs(sideSpeed) > Mathf.Abs(forwardSpeed) * 0.5F)
				slip = 20 * Mathf.Clamp(Mathf.Abs(accelConstant) - 0.5F, 0, 0.5F);

			// During an automatic shift torque holds at 60 percent of maxDrive; a manual shift
			// cuts it.
			if (shifting)
				wheelTorque = autoShift ? maxDrive * 0.6F : 0;
			else
				wheelTorque = drive + (boosting ? boostPower * (Mathf.Abs(maxDrive - Mathf.Abs(gear) * 5) / maxDrive) * maxDrive : 0);

			// With manual gears, a ratio above 1.7 below top gear cuts drive and torque, acting as
			// a rev limiter.
			if (Mathf.Abs((drive + forwardSpeed * 0.5F) / ((maxDrive - gear * 5 + Mathf.Abs(forwardSpeed) * (maxSpeed * 0.001F)) * Mathf.Sign(drive))) * (Mathf.Min(maxSpeed, forwardSpeed) / (maxSpeed / maxGears * (gear * maxGears / maxGears))) > 1.7F
				&& gear < maxGears && !autoShift)
			{
				drive = 0;
				wheelTorque = 0;
			}

			if (hasEngine)
			{
				engineIdle.pitch = engine.pitch;
				engineIdle.volume = Mathf.Abs(1 - engine.volume) * (1 - camDot) * volumeFactor * (wheels.Length != 2 ? 1 : 0.5F);
				engineOpen.pitch = engine.pitch;
				engineIdleOpen.pitch = engine.pitch;
				engineOpen.volume = (engine.pitch * 0.9F - minPitch) * camDot * volumeFactor * (wheels.Length != 2 ? 1 : 0.5F);
				engineIdleOpen.volume = Mathf.Abs(1 - engine.volume) * camDot * volumeFactor * (wheels.Length != 2 ? 1 : 0.5F);
				// Inaudible layers are resynced to the main engine clip so the crossfade stays in
				// phase.
				if (!Mathf.Approximately(engineIdle.time, engine.time) && engineIdle.volume < 0.01F)
					engineIdle.time = engine.time;
				if (!Mathf.Approximately(engineOpen.time, engine.time) && engineOpen.volume < 0.01F)
					engineOpen.time = engine.time;
				if (!Mathf.Approximately(engineIdleOpen.time, engine.time) && engineIdleOpen.volume < 0.01F)
					engineIdleOpen.time = engine.time;
			}
		}
		else
		{
			wheelTorque = 0;
			targetPitch = minPitch;
			tempPitch = minPitch;
		}

		// In the air: records take-off time and position and accumulates air score once airborne
		// for more than 0.1.
		if (!oneGrounded)
		{
			if (!inAirPrev)
			{
				leaveAirTime = Time.time;
				leaveAirPos = transform.position;
			}
			inAirPrev = true;
			if (!crashing)
			{
				if (airTimer > 0.1F)
				{
					// Example: velMag 20, airTimer 1, airDistance 10, airHeight 2 upright gives 2
					// + 1 + 1 + 1 = 5.
					float airScore = velMag * 0.1F + airTimer + airDistance * 0.1F + airHeight * 0.5F * (1 + (-upDot + 1) * 0.5F);
					// Boost fills from air score capped at 50; type 1 while boosting fills
					// tempBoost, and type 3 never fills here.
					if (boostType == 1 && boosting)
						tempBoost = Mathf.Min(1, tempBoost + 2e-05F * Mathf.Min(airScore, 50) * delta * boostFillRate);
					else if (boostType != 3 && (boostType != 4 || !boosting))
						boost = Mathf.Min(1, boost + 5e-06F * Mathf.Min(airScore, 50) * delta * (boostType == 1 ? 3 : boostType == 2 ? 5 : 1) * boostFillRate);
					airDistance = Vector3.Distance(new Vector3(leaveAirPos.x, 0, leaveAirPos.z), new Vector3(transform.position.x, 0, transform.position.z));
					airHeight = Mathf.Max(airHeight, transform.position.y - leaveAirPos.y);
					tempScore += (0.1F + 0.01F * Mathf.Min(airScore, 1000)) * delta;
					if (angVel.sqrMagnitude >= 1)
						tempScore += angVelMag * 0.02F * airScore * delta;
				}
				airTimer = Time.time - leaveAirTime;
			}
			else
			{
				// A crash in the air throws away the pending air score.
				airTimer = 0;
				airDistance = 0;
				airHeight = 0;
				tempScore = 0;
			}
		}
		else
		{
			inAirPrev = false;
			airTimer = 0;
			leaveAirTime = Time.time;
			leaveAirPos = transform.position;
			airDistance = 0;
			airHeight = 0;
			// Landing banks tempScore, multiplied by boostChain when it is above 1, and converts
			// it to boost.
			score += tempScore * Mathf.Max(1, boostChain);
			if (boostType == 1 && boosting)
				tempBoost = Mathf.Min(1, tempBoost + tempScore * 0.0004F * boostFillRate);
			else if (boostType != 3 && (boostType != 4 || !boosting))
				boost = Mathf.Min(1, boost + tempScore * (boostType == 1 ? 0.0003F : boostType == 2 ? 0.0005F : 0.0001F) * boostFillRate);
			tempScore = 0;
		}

		endDriftTimer = Mathf.Max(0, endDriftTimer - delta);
		// Drifting needs side speed above 3 at more than 8 forward speed, or side speed above
		// forward speed at more than 2; endDriftTimer keeps the flag for 500 units of delta after
		// that.
		if (!crashing && (Mathf.Abs(sideSpeed) > 3 && Mathf.Abs(forwardSpeed) > 8 || Mathf.Abs(sideSpeed) > Mathf.Abs(forwardSpeed) && Mathf.Abs(forwardSpeed) > 2) && oneGrounded)
		{
			drifting = true;
			driftTimer += 0.1F * delta;
			endDriftTimer = 500;
		}
		else if (endDriftTimer == 0)
		{
			drifting = false;
			driftTimer = 0;
		}

		// driftingActual needs driftTimer above 10, about 100 units of delta of drifting.
		if (drifting && driftTimer > 10)
		{
			driftingActual = true;
			if (!crashing && (Mathf.Abs(sideSpeed) > 3 && Mathf.Abs(forwardSpeed) > 8 || Mathf.Abs(sideSpeed) > Mathf.Abs(forwardSpeed) && Mathf.Abs(forwardSpeed) > 2) && oneGrounded)
				driftDist += velMag * Time.deltaTime;
		}
		else
		{
			driftingActual = false;
			driftDist = 0;
		}

		if (driftingActual)
		{
			// Drift score is the slide ratio times speed plus drift duration, with the chain
			// applied; its fill use is capped at 1.5.
			float driftScore = Mathf.Abs(sideSpeed) / Mathf.Max(0.01F, Mathf.Abs(forwardSpeed)) * velMag * 0.1F + Mathf.Min(driftTimer, 1000) * 0.01F * Mathf.Max(1, boostChain);
			if (boostType == 1 && boosting)
				tempBoost = Mathf.Min(1, tempBoost + 0.0002F * Mathf.Min(driftScore, 1.5F) * delta * boostFillRate);
			else if (boostType == 3)
				tempBoost = Mathf.Min(1, tempBoost + 0.001F * Mathf.Min(driftScore, 1.5F) * delta * boostFillRate);
			else if (boostType != 4 || !boosting)
				boost = Mathf.Min(1, boost + 5e-05F * Mathf.Min(driftScore, 1.5F) * delta * (boostType == 1 ? 3 : boostType == 2 ? 5 : 1) * boostFillRate);
			score += (0.01F + 0.01F * driftScore) * delta;
		}

		// Rescan so the flags are current for the boost code below and for next frame.
		allGrounded = true;
		allDrivenGrounded = true;
		oneDrivenGrounded = false;
		oneGrounded = false;
		onlyOneGrounded = false;
		oneEBrakeGrounded = false;

		CarWheelColScript wheelScript = null;
		WheelCollider wheelCol = null;
		for (int i = 0; i < wheels.Length; i++)
		{
			wheelScript = carWheelColScripts[i];
			wheelCol = wheelColliders[i];
			if (!wheelCol.isGrounded)
			{
				allGrounded = false;
				if (wheelScript.driven)
					allDrivenGrounded = false;
			}
			else
			{
				if (!oneGrounded)
					onlyOneGrounded = true;
				else
					onlyOneGrounded = false;
				if (wheelScript.driven)
					oneDrivenGrounded = true;
				oneGrounded = true;
				crashing = false;
				if (wheelScript.ebrake)
					oneEBrakeGrounded = true;
			}
		}

		if (boostPower > 0)
		{
			// Boost audio follows timeScale like the engine.
			boostSnd.pitch = Time.timeScale;
			boostStartSource.pitch = Time.timeScale;
			if (ignition)
			{
				if (boostSnd.volume > 0)
				{
					if (!boostSnd.isPlaying && boostSnd.enabled)
						boostSnd.Play();
				}
				else
					boostSnd.Stop();
			}

			if (boosting)
			{
				// Flames shrink by 0.3 without throttle and flicker by ±0.3.
				boostFlameScale = Mathf.Lerp(boostFlameScale, boostFlameScaleFactor - (accelConstant <= 0 ? 0.3F : 0) + UnityEngine.Random.Range(-0.3F, 0.3F), 0.05F * delta);
				boostSnd.volume = Mathf.Min(boostSnd.volume + 0.01F * delta, 0.5F) * volumeFactor;
				if (boostType == 4)
					rigidbody.AddRelativeForce(new Vector3(0, 0, boostPower * 10), ForceMode.Acceleration);
				// Burn is 0.0001 * boostBurnRate per unit of delta; type 1 floors at 0.001 so the
				// check below can fire.
				boost = Mathf.Max(boostType == 1 ? 0.001F : 0, boost - 0.0001F * boostBurnRate * delta);
				// A type 1 boost that runs dry chains into a full tempBoost: the chain grows, 100
				// points per link, and another impulse fires.
				if (boostType == 1 && boost <= 0.001F)
				{
					boost = tempBoost == 1 ? 1 : 0;
					if (boost == 1)
					{
						tempBoost = 0;
						boostChain++;
						score += boostChain * 100;
						boostStartSource.Stop();
						boostStartSource.volume = volumeFactor * (volumeFactor >= 1 ? 1 : 0.5F);
						boostStartSource.PlayOneShot(boostStartSnd);
						if (oneDrivenGrounded)
							rigidbody.AddRelativeForce(new Vector3(0, 0, 1000 * (1 + boostPower) * Mathf.Min(100, boostChain) * Time.timeScale), ForceMode.Impulse);
					}
				}
			}
			else
			{
				boostFlameScale = Mathf.Lerp(boostFlameScale, 0, 0.05F * delta);
				boostSnd.volume = Mathf.Max(boostSnd.volume - 0.01F * delta, 0) * volumeFactor;
				// Leftover type 1 tempBoost becomes boost when it is larger.
				if (tempBoost > 0 && boostType == 1)
				{
					if (tempBoost > boost)
						boost = tempBoost;
					tempBoost = 0;
				}
				// The chain resets when not boosting, except for type 3, which keeps it until the
				// drift is lost.
				if (boostType != 3 || boostType == 3 && ((crashing || (Mathf.Abs(sideSpeed) <= 3 || Mathf.Abs(forwardSpeed) <= 8) && (Mathf.Abs(sideSpeed) <= Mathf.Abs(forwardSpeed) || Mathf.Abs(forwardSpeed) <= 2)) && oneGrounded || crashing))
					boostChain = 0;
			}

			foreach (ParticleSystem flame in boostFlames)
			{
				if (boosting)
				{
					if (!flame.isPlaying)
						flame.Play();
				}
				else if (!flame.isStopped)
					flame.Stop();

				// Flames are short and fast under throttle and drift up slowly when coasting.
				if (accelConstant != 0)
				{
					flame.gravityModifier = 0;
					flame.startSpeed = 5;
					flame.startLifetime = 0.1F;
					flame.emissionRate = 100;
					flame.startSize = 0.65F + boostFlameScale;
				}
				else
				{
					flame.gravityModifier = -0.15F;
					flame.startSpeed = 1.2F;
					flame.startLifetime = 0.5F;
					flame.emissionRate = 50;
				}
			}
		}

		// An empty boost cancels any pending request.
		if (boost == 0)
			wantsToBoost = false;
		// Leaving the ground into water counts as crashing.
		if (inWater && !oneGrounded && canCrash)
			crashing = true;
	}

	/// <summary>
	/// Per contact, ignores self-contacts, makes thisTrans the vehicle's side, records contacts by
	/// layer, flags impacts above 200 squared relative speed for LateUpdate, and plays sparks and a
	/// hit sound when colTime is zero.
	/// </summary>
	public virtual void OnCollisionEnter(Collision col)
	{
		if (col.contacts.Length > 0)
		{
			bool skipHitEffects = false;
			foreach (ContactPoint contact in col.contacts)
			{
				Transform thisTrans = contact.thisCollider.transform;
				Transform otherTrans = contact.otherCollider.transform;
				// Contacts between parts under the same root are skipped.
				if (thisTrans.root == otherTrans.root)
					continue;
				// Swaps so thisTrans is always this vehicle's collider.
				if (otherTrans.root == transform)
				{
					Transform swap = otherTrans;
					otherTrans = thisTrans;
					thisTrans = swap;
				}
				// Once a contact on layer 15 is seen, no hit effects play for the later contacts
				// in this collision.
				if (thisTrans.gameObject.layer == 15)
					skipHitEffects = true;
				if (otherTrans.gameObject.layer == 13)
				{
					lastCollidedAICar = otherTrans.root;
					lastAICarCollisionTime = Time.time;
				}

				// 200 squared is about 14.1 relative speed.
				float impactSqr = col.relativeVelocity.sqrMagnitude;
				if (impactSqr > 200)
				{
					if (contact.otherCollider.gameObject.layer == 13 && (contact.thisCollider.gameObject.layer == 8 || contact.thisCollider.gameObject.layer == 15))
					{
						collidedWithCars = true;
						lastCollisionTime = Time.time;
					}
					else if (contact.otherCollider.gameObject.layer == 11 && contact.thisCollider.gameObject.layer == 8)
					{
						collidedWithCity = true;
						lastCollisionTime = Time.time;
					}
				}

				if (!skipHitEffects && hitSource != null && sparks != null && impactSqr > 1)
				{
					// colTime is set to 20 and counts down by fixedDelta, limiting how often hit
					// effects play.
					if (colTime == 0)
					{
						if (!sparks.isPlaying)
						{
							sparks.transform.position = col.contacts[0].point;
							sparks.transform.rotation = Quaternion.LookRotation(-rigidbody.velocity.normalized, col.contacts[0].normal);
							// Example: impactSqr 400 gives sqrt 20 * 0.2 = 4, within the 2..10
							// range.
							sparks.startSpeed = Mathf.Clamp(Mathf.Sqrt(impactSqr) * 0.2F, 2, 10);
							sparks.Play();
						}
						hitSource.transform.position = col.contacts[0].point;
						// Example: impactSqr 50 gives 0.5 volume, scaled by distance.
						hitSource.volume = Mathf.Clamp(Mathf.Max(5, impactSqr) / 100, 0.1F, 1) * volumeFactor;
						hitSource.pitch = (0.8F + UnityEngine.Random.Range(0F, 0.4F)) * Time.timeScale;
						// The int overload of Random.Range excludes its upper bound, so every clip
						// index is valid.
						hitSource.clip = hits[UnityEngine.Random.Range(0, hits.Length)];
						hitSource.Play();
					}
					colTime = 20;
				}
			}
		}
	}

	/// <summary>
	/// While touching something, marks colliding and starts crashing when slow, wheelless on the
	/// ground and resting on a static non-layer-8 object.
	/// </summary>
	public virtual void OnCollisionStay(Collision stayCol)
	{
		colliding = true;
		if (stayCol.contacts.Length > 0)
		{
			Collider otherCol = stayCol.contacts[0].otherCollider;
			if (canCrash && rigidbody.velocity.sqrMagnitude < 5 && !oneGrounded && otherCol.tag != "Dynamic Object"
				&& (otherCol.attachedRigidbody != null ? otherCol.attachedRigidbody.gameObject.layer != 8 : otherCol.gameObject.layer != 8))
				crashing = true;
			// A crash against a "Roll Camera" object sets rollCrash.
			if (crashing && otherCol != null && otherCol.tag == "Roll Camera")
				rollCrash = true;
		}
	}

	/// <summary>
	/// Clears contact state and stops running sparks.
	/// </summary>
	public virtual void OnCollisionExit()
	{
		colliding = false;
		rollCrash = false;
		if (sparks != null && hitSource != null && !sparks.isStopped)
			sparks.Stop();
	}

	/// <summary>
	/// With canSink the request goes through wantsToBeOn, which Update copies into ignition unless
	/// the vehicle has sunk.
	/// </summary>
	public virtual void ToggleIgnition()
	{
		if (canSink)
			wantsToBeOn = !wantsToBeOn;
		else
			ignition = !ignition;
	}

	/// <summary>
	/// One or two driven wheels give factor 1; three give 2 / 2.25, about 0.89; four or more give 2
	/// / 3.
	/// </summary>
	public virtual void RecalculateDriveFactor()
	{
		float drivenCount = 0;
		for (int i = 0; i < wheels.Length; i++)
		{
			if (wheels[i].GetComponent<CarWheelColScript>().driven)
				drivenCount += 1;
		}
		driveFactor = Mathf.Min(4, drivenCount) <= 2 ? 1 : 2 / (Mathf.Min(4, drivenCount) * 0.75F);
	}

	/// <summary>
	/// Sets the Doppler level on every engine, boost, reverse, hit and whoosh source and on each
	/// wheel's screech, pop and hit sounds.
	/// </summary>
	public virtual void SetDoppler(float n)
	{
		if (hasEngine)
		{
			engine.dopplerLevel = n;
			engineIdle.dopplerLevel = n;
			engineOpen.dopplerLevel = n;
			engineIdleOpen.dopplerLevel = n;
			if (canBoost)
			{
				boostSnd.dopplerLevel = n;
				boostStartSource.dopplerLevel = n;
			}
		}
		if (reverseSnd != null)
			reverseSnd.dopplerLevel = n;
		if (hitSource != null)
			hitSource.dopplerLevel = n;
		if (spinWhoosh != null)
			spinWhoosh.dopplerLevel = n;

		foreach (Transform wheel in wheels)
		{
			// The sounds sit on the visual wheel reached through CarWheelColScript.visualWheel.
			CarWheelScript visual = wheel.GetComponent<CarWheelColScript>().visualWheel.GetComponent<CarWheelScript>();
			if (visual.doesSkid && visual.screech != null)
				visual.screech.dopplerLevel = n;
			if (visual.popSound != null)
				visual.popSound.dopplerLevel = n;
			if (visual.hitSnd != null)
				visual.hitSnd.dopplerLevel = n;
		}
	}

	/// <summary>
	/// Creates two helper children at the vehicle origin, crabby for crab-steer speed measurement
	/// and norm for the ground-aligned frame, plus the friction material Start assigns to
	/// frictionColliders.
	/// </summary>
	public virtual void Main()
	{
		tempCrab = new GameObject();
		crabby = tempCrab.transform;
		crabby.parent = transform;
		crabby.localPosition = Vector3.zero;
		crabby.localRotation = Quaternion.identity;
		tempNorm = new GameObject();
		norm = tempNorm.transform;
		norm.parent = transform;
		norm.localPosition = Vector3.zero;
		norm.localRotation = Quaternion.identity;
		fricMat = new PhysicMaterial();
	}

	/// <summary>
	/// Copied from ControlScript each frame and step; all the per-unit rates above are multiplied
	/// by these.
	/// </summary>
	private float delta = 0.0F;
	private float fixedDelta = 0.0F;
	public bool ai = false;
	public bool ignition = true;
	private bool wantsToBeOn = true;
	public Transform[] wheels;
	public bool susCenterOfMass = true;
	public Vector3 startCenterOfMass;
	private Vector3 groundedCenterOfMass;
	public float centerOfMassOffset = 0.0F;
	[System.NonSerialized()]
	public float drive = 0.0F;
	public float maxDrive = 60F;
	public float forceMaxSpeed = 0.0F;
	private float maxSpeed = 0.0F;
	[System.NonSerialized()]
	public float tempMaxSpeed = 0.0F;
	[System.NonSerialized()]
	public float driveFactor = 0.0F;
	[System.NonSerialized()]
	public float steer = 0.0F;
	public float maxSteer = 30F;
	public float steerSpeed = 1F;
	private float tempSteer;
	private float targetSteer;
	public bool crabSteer = false;
	private Vector3 crabConstant;
	private Transform crabby;
	private GameObject tempCrab;
	[System.NonSerialized()]
	public bool allGrounded = false;
	[System.NonSerialized()]
	public bool allDrivenGrounded = false;
	[System.NonSerialized()]
	public bool oneDrivenGrounded = false;
	[System.NonSerialized()]
	public bool oneGrounded = false;
	[System.NonSerialized()]
	public bool onlyOneGrounded = false;
	[System.NonSerialized()]
	public bool oneEBrakeGrounded = false;
	[System.NonSerialized()]
	public bool steerGrounded = false;
	private bool inAirPrev = false;
	[System.NonSerialized()]
	public bool allWheelsPopped = false;
	/// <summary>
	/// Counts down from 30 after the handbrake is released and keeps the ebrake acting.
	/// </summary>
	private float ebrakeTimer = 0.0F;
	[System.NonSerialized()]
	public int gear = 1;
	public int maxGears = 6;
	private Vector3 speedConstant;
	[System.NonSerialized()]
	public float forwardSpeed = 0.0F;
	[System.NonSerialized()]
	public float sideSpeed = 0.0F;
	[System.NonSerialized()]
	public float upSpeed = 0.0F;
	/// <summary>
	/// Velocity of the moving ground under the wheels, subtracted when measuring speed.
	/// </summary>
	[System.NonSerialized()]
	public Vector3 otherVelocity;
	public bool autoShift = true;
	/// <summary>
	/// Counted down in fixedDelta units before a shift takes effect.
	/// </summary>
	public int shiftDelay = 20;
	public float gearLength = 1F;
	public float brake = 1F;
	private bool shifting = false;
	private int shiftDir = 0;
	private float shiftTimer = 0.0F;
	private float wheelTorque = 0.0F;
	[System.NonSerialized()]
	public float spawnTime = 0.0F;
	[System.NonSerialized()]
	public bool hasEngine = true;
	private Vector3 flip;
	public float maxFlipSpeed = 0.0F;
	public bool stopFlip = true;
	private Vector3 targetLean;
	private float turnVar = 0.0F;
	private float bikeTurn = 0.0F;
	private float driftTorque = 0.0F;
	[System.NonSerialized()]
	public float downForce = 0.0F;
	public float downForceFactor = 1F;
	public float flipOverFactor = 1F;
	public bool avoidRollOver = true;
	public bool kickstand = false;
	public bool canCrash = true;
	public bool canBoost = true;
	public float boost = 1F;
	[System.NonSerialized()]
	public float tempBoost = 1F;
	private bool wantsToBoost;
	private float boostStopTime = 0.0F;
	/// <summary>
	/// Types 0 to 4 change how boost fills, starts, burns and chains.
	/// </summary>
	public int boostType = 0;
	[System.NonSerialized()]
	public int boostChain = 0;
	public float boostBurnRate = 1F;
	public float boostFillRate = 1F;
	[System.NonSerialized()]
	public bool boosting = false;
	public float boostPower = 0.3F;
	public float gravityFactor = 4F;
	[System.NonSerialized()]
	public bool inWater = false;
	public float density = 1F;
	private float initialDensity = 1F;
	public bool canSink = true;
	public float sinkSpeed = 1F;
	public AudioSource engine;
	public AudioSource engineIdle;
	public AudioSource engineOpen;
	public AudioSource engineIdleOpen;
	public AudioSource boostSnd;
	public AudioSource boostStartSource;
	public AudioClip boostStartSnd;
	public AudioClip boostEndSnd;
	public AudioSource reverseSnd;
	private float targetPitch;
	private float tempPitch;
	private float pitchT;
	private float pitchLerp;
	public AudioSource hitSource;
	public AudioClip[] hits;
	public ParticleSystem sparks;
	public AudioSource spinWhoosh;
	private float rotDot;
	private float prevRotDot;
	private Vector3 angVelRelative;
	[System.NonSerialized()]
	public float volumeFactor = 1F;
	private float camDot;
	public float minPitch = 0.5F;
	public float maxPitch = 1.5F;
	public Vector3 engineDirection = Vector3.forward;
	public bool bilateralEngineSound = false;
	private float boostFlameScale;
	public float boostFlameScaleFactor = 0.65F;
	private float initialBoostPower;
	public ParticleSystem[] boostFlames;
	[System.NonSerialized()]
	public float slip = 0.0F;
	[System.NonSerialized()]
	public Vector3 normalAverage;
	private Vector3 lastNormal;
	[System.NonSerialized()]
	public Transform norm;
	private GameObject tempNorm;
	[System.NonSerialized()]
	public bool crashing = false;
	[System.NonSerialized()]
	public bool rollCrash = false;
	private bool colliding = false;
	private float colTime = 0.0F;
	/// <summary>
	/// Selects the forward friction case per wheel in FixedUpdate.
	/// </summary>
	private int forFricConstant = 0;
	public Collider[] undertrayColliders;
	public Collider[] frictionColliders;
	/// <summary>
	/// Shared by all frictionColliders; created in Main.
	/// </summary>
	private PhysicMaterial fricMat;
	private bool balanceGrounded = false;
	private float susMax = 0.0F;
	private float averageWheelRadius = 0.0F;
	private float averageSusDistance = 0.0F;
	/// <summary>
	/// Latched hold that keeps a stopped vehicle from creeping.
	/// </summary>
	private bool stopBrake = false;
	public Projector shadow;
	public Transform carBody;
	public Transform shadowPlane;
	public Renderer shadowPlaneRenderer;
	private Vector3 initialShadowPos;
	private float groundedShadowNearClip;
	private float groundedShadowFarClip;
	private float initialShadowAspect;
	private float groundedTimer = 0.0F;
	[System.NonSerialized()]
	public float accelConstant = 0.0F;
	[System.NonSerialized()]
	public float brakeConstant = 0.0F;
	[System.NonSerialized()]
	public Transform camFollow;
	[System.NonSerialized()]
	public bool camRoll = false;
	public Vector3 camForward;
	public Vector3 camBack;
	public float camZoom = 0.0F;
	public float camAngleChange = 0.0F;
	private float horFlipAxis;
	private float vertFlipAxis;
	private float rollFlipAxis;
	private Vector3 angVel;
	[System.NonSerialized()]
	public float velMag = 0.0F;
	[System.NonSerialized()]
	public float angVelMag = 0.0F;
	private float initialAngularDrag;
	[System.NonSerialized()]
	public float normalDot;
	[System.NonSerialized()]
	public float upDot;
	[System.NonSerialized()]
	public float rightDot;
	[System.NonSerialized()]
	public float forwardDot;
	public bool drifting = false;
	private bool driftingActual = false;
	[System.NonSerialized()]
	public float driftTimer = 0.0F;
	private float endDriftTimer = 0.0F;
	[System.NonSerialized()]
	public float driftDist = 0.0F;
	[System.NonSerialized()]
	public float score;
	[System.NonSerialized()]
	public float tempScore = 0.0F;
	[System.NonSerialized()]
	public float airTimer = 0.0F;
	[System.NonSerialized()]
	public float airDistance = 0.0F;
	[System.NonSerialized()]
	public float airHeight = 0.0F;
	private float leaveAirTime;
	private Vector3 leaveAirPos;
	[System.NonSerialized()]
	public float accelInput;
	[System.NonSerialized()]
	public float gasInput;
	[System.NonSerialized()]
	public float brakeInput;
	[System.NonSerialized()]
	public float steerInput;
	[System.NonSerialized()]
	public float verticalInput;
	[System.NonSerialized()]
	public bool boostButton = false;
	[System.NonSerialized()]
	public bool boostButtonDown = false;
	[System.NonSerialized()]
	public bool boostButtonUp = false;
	private bool boostButtonPrev = false;
	[System.NonSerialized()]
	public float ebrakeInput = 0.0F;
	[System.NonSerialized()]
	public bool ebrakeButton = false;
	[System.NonSerialized()]
	public bool ebrakeButtonDown = false;
	/// <summary>
	/// Touch handbrake edge state, separate from ebrakePrev used for AI.
	/// </summary>
	public bool prevEbrakeButton = false;
	private bool ebrakePrev = false;
	public bool axisAssist = true;
	public bool debugTeleport = true;
	public bool resetRotation = true;
	public float drivingWheelInput = 0.0F;
	public bool isBraking = false;
	public bool isRevving = false;
	public bool isHandBraking = false;
	public bool isTouchDevice = false;
	public bool collidedWithCars = false;
	public bool collidedWithCity = false;
	public float prevSpeed = 0.0F;
	public float currentSpeed = 0.0F;
	public float shakeFactor = 0.0F;
	public bool gameOver = false;
	public float distanceTravelled = 0.0F;
	public float raceTime = 0.0F;
	public float averageSpeed = 0.0F;
	public int headOnDodges = 0;
	public int closeShaves = 0;
	public bool vehicleDrifting = false;
	public float driftingDistance = 0.0F;
	public float currentdrifDistance = 0.0F;
	public bool driftingBefore = false;
	public bool newStunt = false;
	public Transform lastCollidedAICar;
	public float lastAICarCollisionTime = 0.0F;
	public Vector3 closeCamParams;
	public Transform dashBoardPos;
	public Transform bumperPos;
	public Transform topPos;
	public Transform bodyTransform;
	public Light rearLight1;
	public Light rearLight2;
	public bool isTiltControl = false;
	/// <summary>
	/// False after the first LateUpdate.
	/// </summary>
	private bool isFirstFrame;
	public ParticleEmitter tyreSmokeLeft;
	public ParticleEmitter tyreSmokeRight;
	private LayerMask cityLayer = 2048;
	private RaycastHit hitInfo = new RaycastHit();
	private float tiltSensitivity;
	public float touchSteeringInput = 0.0F;
	private bool brakePressed = false;
	private bool gasPressed = false;
	private bool handBrakePressed = false;
	private float lastCollisionTime = 0.0F;
	/// <summary>
	/// Filled in Start, parallel to wheels.
	/// </summary>
	private WheelCollider[] wheelColliders;
	private CarWheelColScript[] carWheelColScripts;
}
