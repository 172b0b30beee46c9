/*
 * Turns a wheel's capsule collider with its parent WheelCollider's steer angle and the script's
 * camber, and each physics step sets its material friction from braking input, so the capsule
 * grips only while braking. Main builds the material and attaches it to the capsule; Start and
 * FixedUpdate then rewrite its friction, relying on that material and on a parent that carries
 * CarWheelColScript and WheelCollider.
 */
using System;
using UnityEngine;

[Serializable]
public class WheelEnhance : MonoBehaviour
{
	public virtual void Start()
	{
		// Sideways friction, along frictionDirection2, is half of grip times wideFric.
		mat.dynamicFriction2 = transform.parent.GetComponent<CarWheelColScript>().grip * transform.parent.GetComponent<CarWheelColScript>().wideFric * 0.5F;
		mat.staticFriction2 = transform.parent.GetComponent<CarWheelColScript>().grip * transform.parent.GetComponent<CarWheelColScript>().wideFric * 0.5F;
		parentWheelCollider = transform.parent.GetComponent<WheelCollider>();
		parentCarWheelColScript = transform.parent.GetComponent<CarWheelColScript>();
		thisTransform = transform;
		// car is not serialized, so code must assign it before Start runs.
		carVehicleParent = car.GetComponent<VehicleParent>();
	}
	
	public virtual void FixedUpdate()
	{
		Vector3 eulerAngles = thisTransform.localEulerAngles;
		eulerAngles.y = parentWheelCollider.steerAngle;
		thisTransform.localEulerAngles = eulerAngles;
		Vector3 localEulerAngles = thisTransform.localEulerAngles;
		localEulerAngles.z = parentCarWheelColScript.camber;
		thisTransform.localEulerAngles = localEulerAngles;
		// Handbrake needs both the wheel's ebrake flag and the held button; grip 2 and wideFric 1
		// give friction 1.
		if (parentCarWheelColScript.ebrake && Input.GetButton(ControlScript.ebrakeButtonStatic))
		{
			mat.dynamicFriction = parentCarWheelColScript.grip * parentCarWheelColScript.wideFric * 0.5F;
			mat.staticFriction = parentCarWheelColScript.grip * parentCarWheelColScript.wideFric * 0.5F;
			mat.frictionCombine = PhysicMaterialCombine.Average;
		}
		else if (!carVehicleParent.autoShift && Input.GetAxis(ControlScript.brakeAxisStatic) > 0)
		{
			// Foot brake scales with the axis value: grip 2, wideFric 1 and axis 0.5 give 0.3.
			mat.dynamicFriction = parentCarWheelColScript.grip * parentCarWheelColScript.wideFric * 0.3F * Input.GetAxis(ControlScript.brakeAxisStatic);
			mat.staticFriction = parentCarWheelColScript.grip * parentCarWheelColScript.wideFric * 0.3F * Input.GetAxis(ControlScript.brakeAxisStatic);
			mat.frictionCombine = PhysicMaterialCombine.Average;
		}
		else
		{
			mat.dynamicFriction = 0;
			mat.staticFriction = 0;
			// Minimum combine with zero friction makes the combined main friction zero whatever
			// the other surface is.
			mat.frictionCombine = PhysicMaterialCombine.Minimum;
		}
	}
	
	public virtual void Main()
	{
		mat = new PhysicMaterial();
		mat.frictionDirection2 = Vector3.right;
		mat.dynamicFriction2 = transform.parent.GetComponent<CarWheelColScript>().grip * transform.parent.GetComponent<CarWheelColScript>().wideFric * 0.5F;
		mat.staticFriction2 = transform.parent.GetComponent<CarWheelColScript>().grip * transform.parent.GetComponent<CarWheelColScript>().wideFric * 0.5F;
		mat.bounciness = 0.5F;
		mat.bounceCombine = PhysicMaterialCombine.Average;
		GetComponent<CapsuleCollider>().material = mat;
	}
	
	[NonSerialized]
	public Transform car;
	[NonSerialized]
	public PhysicMaterial mat;
	[NonSerialized]
	public float poppedRadius;
	[NonSerialized]
	public float poppedHeight;
	private WheelCollider parentWheelCollider;
	private CarWheelColScript parentCarWheelColScript;
	private Transform thisTransform;
	private VehicleParent carVehicleParent;
}
