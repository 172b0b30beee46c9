/*
 * Checks the car's parts through the shared scene: engine sound layers, and doppler and volume by
 * distance to the camera; ignition and sinking in water; the shadow plane and brake lights; reset
 * and respawn; water lift and push; and the capsules on the wheels with their friction. Each test
 * sets inputs, positions or flags, runs frames, then reads fields of the car, its wheels or the
 * water.
 */
using UnityEngine;
using Xunit;

// V13 to V18: engine sound, ignition and sinking, shadow and lights, reset and teleport, the water
// zone and the wheel capsules.
public class CarPartsTests : SceneTest
{
	[Fact]
	public void EngineLayersFollowTheRevsAndTheFollowedCarHasNoDoppler()
	{
		scene.velocity = new Vector3(0, 0, 20);
		Input.Set(control.accelAxis, 1);
		Frames(60);
		// The camera follows this car, so its engine, idle-open and hit sources all expect no
		// doppler.
		Assert.Equal(0, car.engine.dopplerLevel);
		Assert.Equal(0, car.engineIdleOpen.dopplerLevel);
		Assert.Equal(0, car.hitSource.dopplerLevel);
		Assert.True(car.engine.pitch > car.minPitch + 0.2F);
		Assert.Equal(car.engine.pitch, car.engineOpen.pitch);
		Assert.Equal(car.engine.pitch, car.engineIdle.pitch);
		Assert.False(car.reverseSnd.isPlaying);

		// Reverse has its own sound.
		Input.Set(control.accelAxis, -1);
		// Backing at 3 m/s with the throttle reversed for 50 frames should put the car in gear −1.
		scene.velocity = new Vector3(0, 0, -3);
		Frames(50);
		Assert.Equal(-1, car.gear);
		Assert.True(car.reverseSnd.isPlaying);

		// At 40 m/s with the camera behind, the engine layer is at full volume and the others are
		// silent: a volume stays within 0 to 1.
		Input.Set(control.accelAxis, 1);
		scene.velocity = new Vector3(0, 0, 40);
		Frames(200);
		Assert.Equal(new[] { 1F, 0, 0, 0 }, new[] { car.engine.volume, car.engineIdle.volume, car.engineOpen.volume, car.engineIdleOpen.volume });
	}

	[Fact]
	public void AnotherCarSoundsByItsDistanceToTheCamera()
	{
		control.cameraTransform.GetComponent<CamSmoothFollow>().target = null;
		// With the follow target cleared, the camera stays 3 m behind the car, which is then
		// sounded as another car: doppler 1 and a volume factor of 0.6.
		control.cameraTransform.position = car.transform.position - new Vector3(0, 0, 3);
		Frames(2);
		Assert.Equal(1, car.engine.dopplerLevel);
		Assert.Equal(0.6F, car.volumeFactor, 3);
	}

	[Fact]
	public void InTheWaterTheCarSinksAndLosesItsIgnitionThenRecovers()
	{
		scene.CarInWater(true);
		Frames(2);
		Assert.True(car.inWater);
		// 420 frames in the water should raise the density above 1.5 and cut the ignition, and 60
		// frames out of it bring both back.
		Frames(420);
		Assert.True(car.density > 1.5F);
		Assert.False(car.ignition);
		scene.CarInWater(false);
		Frames(2);
		Assert.False(car.inWater);
		Frames(60);
		Assert.True(car.density < 1.5F);
		Assert.True(car.ignition);
	}

	[Fact]
	public void ToggleIgnitionTurnsTheEngineOffAndOn()
	{
		Frames(1);
		car.ToggleIgnition();
		Frames(2);
		Assert.False(car.ignition);
		Assert.False(car.engine.enabled);
		car.ToggleIgnition();
		Frames(1);
		Assert.True(car.ignition);

		car.canSink = false;
		car.ToggleIgnition();
		// No frame runs between this toggle and the check, so with canSink false the ignition has
		// to switch within the call itself.
		Assert.False(car.ignition);
	}

	[Fact]
	public void TheShadowLiesOnTheGroundBelowAndBrakeLightsShowBraking()
	{
		Frames(2);
		Assert.True(car.shadowPlaneRenderer.enabled);
		Assert.Equal(0.1F, car.shadowPlane.position.y, 3);
		Assert.False(car.rearLight1.enabled);
		Input.touches = new[] { new Touch { position = new Vector2(700, 200) } };
		Frames(1);
		Assert.True(car.rearLight1.enabled);
		Assert.True(car.rearLight2.enabled);

		// Lifted 5 m above the ground, the car should hide its shadow.
		car.transform.position = new Vector3(0, 5, 0);
		Frames(1);
		Assert.False(car.shadowPlaneRenderer.enabled);
	}

	[Fact]
	public void ResetSetsTheCarUprightAndRespawnTeleportsIt()
	{
		scene.velocity = new Vector3(0, 0, 5);
		Frames(2);
		car.transform.rotation = Quaternion.Euler(new Vector3(30, 90, 20));
		Press(control.resetButton);
		Frames(1);
		Press(control.resetButton, false);
		Assert.True(Vector3.Angle(Vector3.up, car.transform.up) < 0.01F);
		Assert.Equal(90, car.transform.eulerAngles.y, 2);
		Assert.Equal(0.7F + 1 + 0.3F, car.transform.position.y, 3);
		Assert.Equal(Vector3.zero, car.rigidbody.velocity);

		car.transform.position = new Vector3(50, 0.7F, 50);
		Press(control.respawnButton);
		Frames(1);
		// Respawn puts the car at the control object's position.
		Assert.Equal(control.transform.position, car.transform.position);
	}

	[Fact]
	public void WaterLiftsAndPushesEachColliderOfTheCarInIt()
	{
		scene.CarInWater(true);
		Frames(1);
		// The body, four wheels and four capsules each get lift and push.
		Assert.Equal(9 * 0.2F * 9.81F * 0.02F, car.rigidbody.velocity.y, 2);
		// The forward push is 9 colliders × 100 × 0.02 s divided by the car's mass of 1000, which
		// gives 0.018 m/s.
		Assert.Equal(9 * 100 * 0.02F / 1000, car.rigidbody.velocity.z, 3);

		// Skipping the wheels, the body alone gets three times the lift.
		scene.water.GetComponent<WaterScript>().ignoreWheelColliders = true;
		Frames(1);
		Assert.Equal(3 * 0.2F * 9.81F * 0.02F, car.rigidbody.velocity.y, 2);

		car.density = 2;
		Frames(1);
		// At a density of 2 the lift should cancel out, leaving no vertical speed after a frame.
		Assert.Equal(0, car.rigidbody.velocity.y, 3);
	}

	[Fact]
	public void WheelCapsulesFollowTheWheelAndGripOnTheBrakes()
	{
		// Index 0 is the first WheelEnhance found under the wheel, because the wheel's own
		// components come before those of its children.
		WheelEnhance front = scene.wheels[0].GetComponentsInChildren<WheelEnhance>()[0];
		WheelEnhance rear = scene.wheels[2].GetComponentsInChildren<WheelEnhance>()[0];
		scene.wheels[0].GetComponent<CarWheelColScript>().camber = 5;
		Input.Set(control.steerAxis, 1);
		Frames(100);
		Assert.Equal(car.transform, rear.car);
		Assert.Same(rear.mat, rear.GetComponent<CapsuleCollider>().material);
		Assert.Equal(0.5F, rear.mat.dynamicFriction2);
		Assert.Equal(scene.wheels[0].steerAngle, front.transform.localEulerAngles.y, 3);
		// The camber of 5 set on the front wheel shows as a 5° roll of its capsule about the local
		// z axis.
		Assert.Equal(5, front.transform.localEulerAngles.z, 3);
		// Nothing tilts the capsule forward or back, however long it steers.
		Assert.Equal(0, (front.transform.localRotation * Vector3.forward).y, 5);
		Assert.Equal(0, rear.mat.dynamicFriction);
		Assert.Equal(PhysicMaterialCombine.Minimum, rear.mat.frictionCombine);

		Press(control.ebrakeButton);
		Frames(1);
		Assert.Equal(0.5F, rear.mat.dynamicFriction);
		Assert.Equal(0, front.mat.dynamicFriction);
		Assert.Equal(PhysicMaterialCombine.Average, rear.mat.frictionCombine);

		Press(control.ebrakeButton, false);
		// With autoShift off, holding the brake axis for one frame should give the front capsule a
		// friction of 0.3.
		car.autoShift = false;
		Input.Set(control.brakeAxis, 1);
		Frames(1);
		Assert.Equal(0.3F, front.mat.dynamicFriction, 4);
	}
}
