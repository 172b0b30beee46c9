using System;
using UnityEngine;

/// <summary>
/// What a game scene holds, built as the engine would load it: the launcher with PluginManager and
/// a road renderer, the control object, the camera following the car, a car with VehicleParent and
/// its wheels (WheelCollider, CarWheelColScript, a visual wheel and a WheelEnhance capsule), body,
/// shadow plane and rear lights, the ground on layer 11, a water zone and the ad test screen. Its
/// scripts start on the first frame.
/// </summary>
public class Scene
{
	public readonly PluginManager launcher;
	public readonly ControlScript control;
	public readonly VehicleParent car;
	public readonly WheelCollider[] wheels;
	public readonly BoxCollider ground;
	public readonly Transform water;
	// The engine stand-in has no physics: each Frame holds the car at this velocity (in the car's
	// own axes), with its wheels on the ground and turning with it.
	public Vector3 velocity;

	// Four wheels make a car, two a bike, one a unicycle; the front wheels steer, the rear drive.
	public Scene(int wheelCount = 4)
	{
		launcher = new GameObject("Launcher").AddComponent<PluginManager>();
		launcher.road = new GameObject("Road").AddComponent<Renderer>();
		launcher.road.material = new Material();
		launcher.mobileRoadShader = new Shader();
		launcher.mobileDiffuseShader = new Shader();

		control = new GameObject("Control").AddComponent<ControlScript>();
		Transform cam = new GameObject("Camera").transform;
		control.cameraTransform = cam;
		control.boostFlameMaterials = new[] { new Material(), new Material(), new Material(), new Material(), new Material() };
		control.transform.position = new Vector3(0, 0.7F, 0);

		ground = new GameObject("Ground").AddComponent<BoxCollider>();
		ground.gameObject.layer = 11;
		ground.size = new Vector3(400, 1, 400);
		ground.transform.position = new Vector3(0, -0.5F, 0);

		GameObject body = new GameObject("Car");
		body.layer = 8;
		body.transform.position = control.transform.position;
		body.AddComponent<Rigidbody>().mass = 1000;
		body.AddComponent<BoxCollider>().size = new Vector3(1.8F, 0.8F, 4);
		car = body.AddComponent<VehicleParent>();
		car.frictionColliders = new Collider[] { body.GetComponent<BoxCollider>() };
		car.engine = body.AddComponent<AudioSource>();
		car.engineIdle = body.AddComponent<AudioSource>();
		car.engineOpen = body.AddComponent<AudioSource>();
		car.engineIdleOpen = body.AddComponent<AudioSource>();
		car.boostSnd = body.AddComponent<AudioSource>();
		car.boostStartSource = body.AddComponent<AudioSource>();
		car.reverseSnd = body.AddComponent<AudioSource>();
		car.hitSource = Child(body.transform, "Hit Sound", Vector3.zero).AddComponent<AudioSource>();
		car.boostStartSnd = new AudioClip();
		car.boostEndSnd = new AudioClip();
		car.hits = new[] { new AudioClip() };
		car.sparks = Child(body.transform, "Sparks", Vector3.zero).AddComponent<ParticleSystem>();
		GameObject flame = Child(body.transform, "Boost Flame", new Vector3(0, 0, -2));
		flame.AddComponent<Renderer>();
		car.boostFlames = new[] { flame.AddComponent<ParticleSystem>() };
		car.carBody = car.bodyTransform = Child(body.transform, "Body", Vector3.zero).transform;
		car.shadowPlane = Child(body.transform, "Shadow Plane", new Vector3(0, -0.6F, 0)).transform;
		car.shadowPlaneRenderer = car.shadowPlane.gameObject.AddComponent<Renderer>();
		car.rearLight1 = Child(body.transform, "Rear Light L", new Vector3(-0.6F, 0, -2)).AddComponent<Light>();
		car.rearLight2 = Child(body.transform, "Rear Light R", new Vector3(0.6F, 0, -2)).AddComponent<Light>();
		// Sinks from density 1 to 1.5 in about 8 s at 60 frames a second.
		car.sinkSpeed = 10;

		wheels = new WheelCollider[wheelCount];
		car.wheels = new Transform[wheelCount];
		for (int i = 0; i < wheelCount; i++)
		{
			bool front = i < wheelCount / 2 || wheelCount == 1;
			float side = wheelCount == 4 ? (i % 2 == 0 ? -0.8F : 0.8F) : 0;
			GameObject wheel = Child(body.transform, "Wheel " + i, new Vector3(side, -0.35F, wheelCount == 1 ? 0 : front ? 1.3F : -1.3F));
			wheels[i] = wheel.AddComponent<WheelCollider>();
			wheels[i].radius = 0.35F;
			wheels[i].isGrounded = true;
			wheels[i].groundHit = new WheelHit { collider = ground, point = wheel.transform.position - new Vector3(0, 0.35F, 0), normal = Vector3.up };
			CarWheelColScript settings = wheel.AddComponent<CarWheelColScript>();
			settings.steered = front;
			settings.driven = !front || wheelCount == 1;
			settings.ebrake = !front;
			settings.visualWheel = Child(wheel.transform, "Visual Wheel", Vector3.zero).transform;
			settings.visualWheel.gameObject.AddComponent<CarWheelScript>();
			Child(wheel.transform, "Capsule", Vector3.zero).AddComponent<CapsuleCollider>().gameObject.AddComponent<WheelEnhance>();
			car.wheels[i] = wheel.transform;
		}

		cam.position = body.transform.position - new Vector3(0, -2, 6);
		cam.gameObject.AddComponent<CamSmoothFollow>().target = body.transform;
		cam.gameObject.AddComponent<CameraScript>();

		BoxCollider zone = new GameObject("Water").AddComponent<BoxCollider>();
		zone.isTrigger = true;
		zone.size = new Vector3(20, 4, 20);
		zone.gameObject.AddComponent<WaterScript>().flow = new Vector3(0, 0, 1);
		water = zone.transform;
		water.position = new Vector3(100, 0, 0);

		new GameObject("MoPub Test").AddComponent<MoPubUIManager>();
	}

	static GameObject Child(Transform parent, string name, Vector3 localPosition)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent;
		child.transform.localPosition = localPosition;
		return child;
	}

	/// <summary>Puts the water zone around the car, or away from it.</summary>
	public void CarInWater(bool inWater)
	{
		water.position = inWater ? car.transform.position : new Vector3(100, 0, 0);
	}

	/// <summary>Runs one frame (of 1/60 s unless told) with the car held at its velocity.</summary>
	public void Frame(float seconds = 1 / 60F)
	{
		car.rigidbody.velocity = car.transform.TransformDirection(velocity);
		car.rigidbody.angularVelocity = Vector3.zero;
		foreach (WheelCollider wheel in wheels)
			wheel.rpm = velocity.z / (2 * (float)Math.PI * wheel.radius) * 60;
		Engine.Frame(seconds);
	}
}
