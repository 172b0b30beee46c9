/*
 * Drives the shared car scene through input, touch and physics, runs a number of frames, then
 * checks the car: touch zones and tilt steering on Android, the roll correction of two- and
 * one-wheeled vehicles, control in the air, and spin damping and righting on the ground. Each test
 * first sets inputs, rotations or the wheels' grounded flags, and reads the car's fields only
 * after the frames have run.
 */
using UnityEngine;
using Xunit;

// V6 to V8: touch and tilt, bike and unicycle balance, air control.
public class BalanceTests : SceneTest
{
	static Touch At(float x, float y) { return new Touch { position = new Vector2(x, y) }; }

	[Fact]
	public void OnAndroidTheScreenZonesDriveAndTiltSteers()
	{
		Application.platform = RuntimePlatform.Android;
		car.isTiltControl = true;
		Input.acceleration = new Vector3(0.1F, 0, 0);
		scene.velocity = new Vector3(0, 0, 10);
		Frames(3);
		// With no touch the gas is held; the saved TiltSensitivity of 5 scales the tilt.
		Assert.Equal(1, car.accelInput);
		Assert.True(scene.wheels[2].motorTorque > 0);
		Assert.Equal(0.1F * 0.8F * 5, car.steerInput, 4);

		// Tilt mode: below two thirds of the 800x480 screen, left brakes and right handbrakes.
		Input.touches = new[] { At(100, 100) };
		Frames(2);
		Assert.Equal(-1, car.accelInput);
		Assert.Equal(1, car.brakeInput);
		Input.touches = new[] { At(700, 100) };
		Frames(2);
		Assert.Equal(1, car.ebrakeInput);
		Input.touches = new[] { At(100, 400) };
		Frames(2);
		Assert.Equal(1, car.accelInput);
	}

	[Fact]
	public void WithoutTiltTheRightHalfBrakesAndHandbrakes()
	{
		Application.platform = RuntimePlatform.Android;
		Frames(1);
		Input.touches = new[] { At(700, 200) };
		Frames(2);
		// Standing still the brake zone reverses rather than brakes.
		Assert.Equal(-1, car.accelInput);
		Assert.Equal(0, car.brakeInput);
		Input.touches = new[] { At(700, 100) };
		Frames(2);
		Assert.Equal(0, car.ebrakeInput);
		Assert.Equal(1, car.brakeInput);
		Input.touches = new[] { At(100, 100) };
		Frames(2);
		Assert.Equal(1, car.accelInput);
	}

	[Theory]
	[InlineData(2)]
	[InlineData(1)]
	public void BikesAndUnicyclesLeanBackUpright(int wheelCount)
	{
		// Relaunch takes the wheel count from the theory data, 2 and then 1.
		Relaunch(wheelCount);
		car.transform.rotation = Quaternion.AngleAxis(20, Vector3.forward);
		Frames(20);
		// The car is rolled +20° about the forward axis, so a negative spin about its local z axis
		// turns it back toward upright.
		Assert.True(car.transform.InverseTransformDirection(car.rigidbody.angularVelocity).z < -0.01F);
	}

	[Fact]
	public void InTheAirInputFlipsTheCarAndGravityPullsHarder()
	{
		foreach (WheelCollider wheel in scene.wheels)
			wheel.isGrounded = false;
		car.maxFlipSpeed = 5;
		Input.Set(control.flipAxis, 1);
		Frames(2);
		Assert.Equal(10 * 0.02F, car.rigidbody.angularVelocity.x, 3);
		Assert.Equal(-car.gravityFactor * 0.02F, car.rigidbody.velocity.y, 3);
		Assert.Equal(3, car.rigidbody.angularDrag);
	}

	[Fact]
	public void SpinOnTheGroundIsDampedAndACarOnItsSideIsPushedBack()
	{
		Frames(2);
		car.rigidbody.angularVelocity = new Vector3(0, 5, 0);
		Engine.Frame(0.02F);
		// One 0.02 s frame of damping at a rate of 40 leaves at most 5 × (1 − 0.8) = 1 rad/s, and
		// the bound allows 0.01 of slack.
		Assert.True(car.rigidbody.angularVelocity.y < 5 * (1 - 40 * 0.02F) + 0.01F);

		car.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
		foreach (WheelCollider wheel in scene.wheels)
			wheel.isGrounded = false;
		// The car lies at 90° with no wheel grounded and touches the ground collider, which should
		// push it back.
		car.gameObject.SendMessage("OnCollisionStay", new Collision { contacts = new[] { new ContactPoint { otherCollider = scene.ground } } });
		Frames(1);
		// The expected push-back spin after one frame is −9.81 × 0.5 × 0.02 ≈ −0.098 about the
		// car's local z axis.
		Assert.Equal(-9.81F * 0.5F * 0.02F, car.transform.InverseTransformDirection(car.rigidbody.angularVelocity).z, 3);
	}
}
