using UnityEngine;
using Xunit;

public class DriveTests : SceneTest
{
	[Fact]
	public void ThrottleDrivesTheRearWheelsAndTheGearboxShiftsUp()
	{
		scene.velocity = new Vector3(0, 0, 30);
		Input.Set(control.accelAxis, 1);
		Frames(120);
		Assert.True(scene.wheels[2].motorTorque > 0);
		Assert.Equal(0, scene.wheels[0].motorTorque);
		Assert.Equal(3, car.gear);
	}
}
