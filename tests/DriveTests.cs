/*
 * Checks the car's drive, gearbox, steering, handbrake and tyre friction through the wheel
 * colliders of a built test scene. Each test sets wheel properties, the body's velocity or control
 * inputs, advances 0.02 s frames, then reads back the torques, steer angles, gear and friction the
 * car wrote onto the wheels. In these scenes wheels 0 and 1 steer and take no drive, while wheels
 * 2 and 3 are driven and do not steer.
 */
using UnityEngine;
using Xunit;

// V1 to V5: drive, gearbox, steering, handbrake and tyre friction.
public class DriveTests : SceneTest
{
	/// <summary>
	/// Scales the expected handbrake and stop-brake torque in two tests: 150 * 0.5 * (0.44 / 0.35)
	/// is about 94.29.
	/// </summary>
	const float BrakeRadiusFactor = 0.44F / 0.35F;

	[Fact]
	public void ThrottleGivesTheDrivenWheelsTorqueByTheirRadius()
	{
		scene.wheels[2].radius = 0.22F;
		scene.wheels[3].radius = 0.44F;
		scene.velocity = new Vector3(0, 0, 5);
		Input.Set(control.accelAxis, 1);
		Frames(20);
		Assert.True(scene.wheels[3].motorTorque > 0);
		// Wheel 2's radius is half of wheel 3's, so it must get twice wheel 3's torque, to three
		// decimals.
		Assert.Equal(2 * scene.wheels[3].motorTorque, scene.wheels[2].motorTorque, 3);
		Assert.Equal(0, scene.wheels[0].motorTorque);
	}

	[Fact]
	public void BrakingOpposesTheSpinAndReverseStopsAtThirtyPercent()
	{
		scene.velocity = new Vector3(0, 0, 10);
		// Full reverse input while moving forward at 10 brakes: no drive, and 70 brake torque on
		// all four wheels.
		Input.Set(control.accelAxis, -1);
		Frames(5);
		foreach (WheelCollider wheel in scene.wheels)
		{
			Assert.Equal(0, wheel.motorTorque);
			Assert.Equal(70, wheel.brakeTorque, 0);
		}

		// Braking to a stop shifts into reverse, which drives up to 30% of 72.
		scene.velocity = new Vector3(0, 0, -20);
		Frames(40);
		Assert.Equal(-1, car.gear);
		Assert.True(scene.wheels[2].motorTorque < 0);
		// 30% of 72 is 21.6, so at -20 reverse still drives, while at -22 it is past the cap and
		// the torque drops to 0.
		scene.velocity = new Vector3(0, 0, -22);
		Frames(2);
		Assert.Equal(0, scene.wheels[2].motorTorque);
	}

	[Fact]
	public void MoreThanTwoDrivenWheelsShareTheTorque()
	{
		foreach (WheelCollider wheel in scene.wheels)
			wheel.GetComponent<CarWheelColScript>().driven = true;
		// One frame after every wheel is marked driven, driveFactor must read 2/3, about 0.6667 at
		// four decimals.
		Frames(1);
		Assert.Equal(2 / 3F, car.driveFactor, 4);
	}

	[Fact]
	public void AutomaticGearboxShiftsBySpeedBand()
	{
		scene.velocity = new Vector3(0, 0, 30);
		Input.Set(control.accelAxis, 1);
		// 80 frames are 1.6 s, enough to settle in gear 3 at 30 and then back in gear 1 at 5.
		Frames(80);
		Assert.Equal(3, car.gear);
		scene.velocity = new Vector3(0, 0, 5);
		Frames(80);
		Assert.Equal(1, car.gear);
	}

	[Fact]
	public void ManualGearboxShiftsWithTheButtonsAfterTheDelay()
	{
		car.autoShift = false;
		Frames(1);
		Press(control.upShiftButton);
		Frames(1);
		Press(control.upShiftButton, false);
		// The gear has not changed right after the press; it changes only once the 25 frames (0.5
		// s) pass.
		Assert.Equal(1, car.gear);
		Frames(25);
		Assert.Equal(2, car.gear);
		// A down-shift pressed before the up-shift's delay ends cancels it.
		Press(control.upShiftButton);
		Frames(1);
		Press(control.upShiftButton, false);
		Press(control.downShiftButton);
		Frames(1);
		Press(control.downShiftButton, false);
		Frames(25);
		Assert.Equal(2, car.gear);
		// Two more down-shifts from gear 2 give 1 and then -1.
		for (int i = 0; i < 2; i++)
		{
			Press(control.downShiftButton);
			Frames(1);
			Press(control.downShiftButton, false);
			Frames(25);
		}
		// Gear 0 is skipped.
		Assert.Equal(-1, car.gear);
	}

	[Fact]
	public void FrontWheelsSteerLessAtSpeedAfterTheSpawnHold()
	{
		Input.Set(control.steerAxis, 1);
		// 40 frames (0.8 s) of full steer still leave the wheels straight during the spawn hold.
		Frames(40);
		Assert.Equal(0, scene.wheels[0].steerAngle);
		Frames(200);
		Assert.True(scene.wheels[0].steerAngle > 20);
		Assert.Equal(scene.wheels[0].steerAngle, scene.wheels[1].steerAngle);
		Assert.Equal(0, scene.wheels[2].steerAngle);

		scene.velocity = new Vector3(0, 0, 30);
		Frames(5);
		// After 5 frames at 30 the full-lock angle must be 30 / 6 = 5 degrees, to two decimals.
		Assert.Equal(30 / 6F, scene.wheels[0].steerAngle, 2);
	}

	[Fact]
	public void CrabSteeringTurnsEveryWheel()
	{
		car.crabSteer = true;
		Input.Set(control.steerAxis, 1);
		Frames(100);
		Assert.True(scene.wheels[2].steerAngle > 0);
		Assert.Equal(scene.wheels[0].steerAngle, scene.wheels[2].steerAngle);
	}

	[Fact]
	public void HandbrakeLocksTheRearWheelsAndHoldsAfterRelease()
	{
		scene.velocity = new Vector3(0, 0, 10);
		Input.Set(control.accelAxis, 1);
		Press(control.ebrakeButton);
		Frames(3);
		Assert.Equal(0, scene.wheels[2].motorTorque);
		// With throttle held, the handbrake cuts the rear drive and brakes it at about 94.29,
		// while the front wheels get no brake.
		Assert.Equal(150 * 0.5F * BrakeRadiusFactor, scene.wheels[2].brakeTorque, 3);
		Assert.Equal(0, scene.wheels[0].brakeTorque);
		Press(control.ebrakeButton, false);
		Frames(20);
		// The drive stays cut 20 frames (0.4 s) after release and returns by 40 frames.
		Assert.Equal(0, scene.wheels[2].motorTorque);
		Frames(20);
		Assert.True(scene.wheels[2].motorTorque > 0);
	}

	[Fact]
	public void StopBrakeHoldsAStoppedCarUntilThrottle()
	{
		Frames(2);
		Assert.Equal(0, scene.wheels[2].brakeTorque);
		Press(control.ebrakeButton);
		Frames(2);
		Press(control.ebrakeButton, false);
		// After a short handbrake tap the stopped car holds the same 94.29 brake, and throttle
		// clears it within two frames.
		Frames(50);
		Assert.Equal(150 * 0.5F * BrakeRadiusFactor, scene.wheels[2].brakeTorque, 3);
		Input.Set(control.accelAxis, 1);
		Frames(2);
		Assert.Equal(0, scene.wheels[2].brakeTorque);
	}

	[Fact]
	public void FrictionFollowsTheSurfaceAndTheGrip()
	{
		scene.velocity = new Vector3(0, 0, 20);
		WheelCollider wheel = scene.wheels[2];
		Frames(3);
		float onBox = wheel.sidewaysFriction.extremumValue, forwardOnBox = wheel.forwardFriction.extremumValue;
		Assert.True(onBox > 0);

		scene.ground.material.dynamicFriction = 0.3F;
		Frames(1);
		// Grip ratio and ground friction go together in these asserts: 0.3 gives half the grip and
		// 0.45 on the terrain three quarters.
		Assert.Equal(onBox / 2, wheel.sidewaysFriction.extremumValue, 3);
		Assert.Equal(forwardOnBox / 2, wheel.forwardFriction.extremumValue, 1);

		TerrainCollider terrain = new GameObject("Terrain").AddComponent<TerrainCollider>();
		terrain.gameObject.AddComponent<Terrain>().terrainData = new TerrainData { physicMaterial = new PhysicMaterial { dynamicFriction = 0.45F } };
		// Setting the hit collider makes the next frame take its surface from the terrain's data.
		wheel.groundHit.collider = terrain;
		Frames(1);
		Assert.Equal(onBox * 0.75F, wheel.sidewaysFriction.extremumValue, 3);

		// On another wheel the surface is that wheel's mean grip, here 1.
		wheel.groundHit.collider = scene.wheels[0];
		wheel.GetComponent<CarWheelColScript>().sideGrip = 2;
		Frames(1);
		// A sideGrip of 2 doubles the grip on top of the 1/1.2 factor that the other wheel's
		// surface gives.
		Assert.Equal(onBox / 1.2F * 2, wheel.sidewaysFriction.extremumValue, 3);
	}
}
