using UnityEngine;
using Xunit;

// V9 and V10: boost, score and run figures.
public class BoostScoreTests : SceneTest
{
	// Boost held for one frame at 10 m/s with the throttle down, then released.
	void BoostOnce(int type, int framesAfter)
	{
		car.boostType = type;
		scene.velocity = new Vector3(0, 0, 10);
		Input.Set(control.accelAxis, 1);
		Frames(1);
		Press(control.boostButton);
		Frames(1);
		Press(control.boostButton, false);
		Frames(framesAfter);
	}

	[Fact]
	public void BoostLaunchesTheCarAndBurnsWithFlamesAndSound()
	{
		scene.velocity = new Vector3(0, 0, 10);
		Input.Set(control.accelAxis, 1);
		Press(control.boostButton);
		Frames(1);
		Assert.True(car.boosting);
		// The start impulse is 1000 * (1 + 0.3) on a car of 1000.
		Assert.True(car.rigidbody.velocity.z > 11.2F);
		Frames(5);
		Assert.True(car.boost < 1 - 0.01F);
		Assert.True(car.boostFlames[0].isPlaying);
		Assert.True(car.boostSnd.isPlaying);
	}

	[Fact]
	public void EachBoostTypeStartsAndStopsByItsRule()
	{
		BoostOnce(0, 1);
		Assert.False(car.boosting);

		// Types 2 and 4 run on after release.
		Relaunch();
		BoostOnce(2, 20);
		Assert.True(car.boosting);

		// Type 1 chains, and stays on for 200 units after release.
		Relaunch();
		BoostOnce(1, 150);
		Assert.True(car.boosting);
		Assert.Equal(1, car.boostChain);
		Frames(30);
		Assert.False(car.boosting);

		// Type 3 starts empty.
		Relaunch();
		BoostOnce(3, 0);
		Assert.False(car.boosting);
		Assert.Equal(0, car.boost);
	}

	[Fact]
	public void NoBoostWithoutItsSounds()
	{
		car.boostSnd = null;
		BoostOnce(0, 0);
		Assert.False(car.canBoost);
		Assert.False(car.boosting);
	}

	[Fact]
	public void LandingAddsTheJumpScoreAndFillsBoost()
	{
		car.boost = 0.5F;
		scene.velocity = new Vector3(0, 0, 20);
		Frames(10);
		foreach (WheelCollider wheel in scene.wheels)
			wheel.isGrounded = false;
		Frames(30);
		float jump = car.tempScore, boost = car.boost;
		Assert.True(jump > 0);
		Assert.Equal(0, car.score);
		foreach (WheelCollider wheel in scene.wheels)
			wheel.isGrounded = true;
		Frames(1);
		Assert.Equal(jump, car.score);
		Assert.Equal(boost + jump * 0.0001F, car.boost, 5);
		Assert.Equal(0, car.tempScore);

		Assert.Equal(41 * 0.02F, car.raceTime, 3);
		Assert.Equal(20, car.averageSpeed, 1);
		Assert.Equal(20 * car.raceTime, car.distanceTravelled, 1);
	}

	[Fact]
	public void DriftingScoresAndCountsItsDistance()
	{
		scene.velocity = new Vector3(6, 0, 20);
		Frames(2);
		Assert.True(car.drifting);
		// Drift figures start half a second into the run.
		Assert.False(car.newStunt);
		Frames(60);
		Assert.True(car.newStunt);
		Assert.Equal(0, car.score);
		Frames(40);
		Assert.True(car.score > 0);
		Assert.True(car.driftingDistance > 70 * 0.02F * 20);
		// A drift holds for 500 units after the car straightens.
		scene.velocity = new Vector3(0, 0, 20);
		Frames(400);
		Assert.True(car.drifting);
		Frames(20);
		Assert.False(car.drifting);
		Assert.Equal(0, car.currentdrifDistance);
	}
}
