using UnityEngine;
using Xunit;

// V11 and V12: crashes, game over and hit effects.
public class CrashTests : SceneTest
{
	// The car's front bumper.
	Vector3 bumper { get { return car.transform.position + new Vector3(0, 0, 2.1F); } }

	// The car's body hits a collider on that layer at that speed, at the bumper.
	void Hit(int layer, float speed, string message = "OnCollisionEnter")
	{
		BoxCollider other = new GameObject("Other").AddComponent<BoxCollider>();
		other.gameObject.layer = layer;
		ContactPoint contact = new ContactPoint { thisCollider = car.GetComponent<BoxCollider>(), otherCollider = other, point = bumper, normal = Vector3.up };
		car.gameObject.SendMessage(message, new Collision { relativeVelocity = new Vector3(0, 0, speed), contacts = new[] { contact } });
	}

	// Driving at one speed, a hit on that layer leaves the car at another.
	bool EndsTheRun(int layer, float from, float to)
	{
		scene.velocity = new Vector3(0, 0, from);
		Frames(5);
		Hit(layer, from);
		scene.velocity = new Vector3(0, 0, to);
		Frames(1);
		return car.gameOver;
	}

	[Fact]
	public void AHardHitOnTrafficEndsTheRunAndZeroesTheInputs()
	{
		Input.Set(control.accelAxis, 1);
		Assert.True(EndsTheRun(13, 20, 8));
		Assert.Equal(0.6F, car.shakeFactor);
		Frames(2);
		Assert.Equal(0, car.accelInput);
		Assert.Equal(0, scene.wheels[2].motorTorque);
		// The last speed before the end is kept.
		Assert.Equal(20, car.prevSpeed, 1);
	}

	[Theory]
	[InlineData(13, 20, 10.5F, false)]
	[InlineData(11, 20, 8, false)]
	[InlineData(11, 25, 10, true)]
	[InlineData(11, 14, 0, false)]
	public void SpeedLostInOneHitEndsTheRunPastItsThreshold(int layer, float from, float to, bool ends)
	{
		Assert.Equal(ends, EndsTheRun(layer, from, to));
	}

	[Fact]
	public void TiltingOverOrFallingEndsTheRun()
	{
		car.transform.rotation = Quaternion.AngleAxis(70, Vector3.forward);
		Frames(2);
		Assert.False(car.gameOver);
		car.transform.rotation = Quaternion.AngleAxis(80, Vector3.forward);
		Frames(1);
		Assert.True(car.gameOver);

		Relaunch();
		car.transform.position = new Vector3(0, -3, 0);
		Frames(1);
		Assert.True(car.gameOver);
	}

	[Fact]
	public void SlowInTheAirOnTheCityIsACrash()
	{
		foreach (WheelCollider wheel in scene.wheels)
			wheel.isGrounded = false;
		Frames(2);
		Hit(11, 0, "OnCollisionStay");
		Assert.True(car.crashing);
		foreach (WheelCollider wheel in scene.wheels)
			wheel.isGrounded = true;
		Frames(1);
		Assert.False(car.crashing);
	}

	[Fact]
	public void AHitSparksAndSoundsOnlyAfterTheCooldown()
	{
		Frames(2);
		Vector3 start = car.transform.position, at = bumper;
		Hit(11, 5);
		Assert.True(car.sparks.isPlaying);
		Assert.True(car.hitSource.isPlaying);
		// Sparks and sound go to the contact point; the car stays where it is.
		Assert.Equal(at, car.sparks.transform.position);
		Assert.Equal(at, car.hitSource.transform.position);
		Assert.Equal(start, car.transform.position);
		car.gameObject.SendMessage("OnCollisionExit");
		Assert.True(car.sparks.isStopped);

		car.hitSource.Stop();
		Frames(10);
		Hit(11, 5);
		Assert.False(car.hitSource.isPlaying);
		Frames(25);
		Hit(11, 5);
		Assert.True(car.hitSource.isPlaying);
	}
}
