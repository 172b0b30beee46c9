using System;
using UnityEngine;

[Serializable]
public class WheelEnhance : MonoBehaviour
{
	public virtual void Start()
	{
		// Sideways friction is half of grip times wideFric; Start runs after Main, so mat must
		// already exist here.
		mat.dynamicFriction2 = ((CarWheelColScript)((Component)((Component)transform).transform.parent).GetComponent(typeof(CarWheelColScript))).grip * ((CarWheelColScript)((Component)((Component)transform).transform.parent).GetComponent(typeof(CarWheelColScript))).wideFric * (float)0.5;
		mat.staticFriction2 = ((CarWheelColScript)((Component)((Component)transform).transform.parent).GetComponent(typeof(CarWheelColScript))).grip * ((CarWheelColScript)((Component)((Component)transform).transform.parent).GetComponent(typeof(CarWheelColScript))).wideFric * (float)0.5;
		parentWheelCollider = (WheelCollider)((Component)((Component)transform).transform.parent).GetComponent(typeof(WheelCollider));
		parentCarWheelColScript = (CarWheelColScript)((Component)((Component)transform).transform.parent).GetComponent(typeof(CarWheelColScript));
		thisTransform = transform;
		carVehicleParent = (VehicleParent)((Component)car).GetComponent(typeof(VehicleParent));
	}
	
	public virtual void FixedUpdate()
	{
		// Yaw follows steering, then roll follows camber; each write reads the angles back so the
		// other axis is kept.
		float steerAngle = parentWheelCollider.steerAngle;
		UnityEngine.Vector3 eulerAngles = thisTransform.localEulerAngles;
		eulerAngles.y = steerAngle;
		thisTransform.localEulerAngles = eulerAngles;
		float camber = parentCarWheelColScript.camber;
		UnityEngine.Vector3 localEulerAngles = thisTransform.localEulerAngles;
		localEulerAngles.z = camber;
		thisTransform.localEulerAngles = localEulerAngles;
		// Handbrake gives the strongest grip, 0.5 of grip times wideFric, and takes priority over
		// the brake.
		if (parentCarWheelColScript.ebrake && UnityEngine.Input.GetButton(ControlScript.ebrakeButtonStatic))
		{
			mat.dynamicFriction = parentCarWheelColScript.grip * parentCarWheelColScript.wideFric * (float)0.5;
			mat.staticFriction = parentCarWheelColScript.grip * parentCarWheelColScript.wideFric * (float)0.5;
			mat.frictionCombine = PhysicMaterialCombine.Average;
		}
		else if (!carVehicleParent.autoShift && UnityEngine.Input.GetAxis(ControlScript.brakeAxisStatic) > 0)
		{
			mat.dynamicFriction = parentCarWheelColScript.grip * parentCarWheelColScript.wideFric * (float)0.3 * UnityEngine.Input.GetAxis(ControlScript.brakeAxisStatic);
			mat.staticFriction = parentCarWheelColScript.grip * parentCarWheelColScript.wideFric * (float)0.3 * UnityEngine.Input.GetAxis(ControlScript.brakeAxisStatic);
			mat.frictionCombine = PhysicMaterialCombine.Average;
		}
		else
		{
			// Zero friction with Minimum combine leaves grip to the WheelCollider while no brake
			// is used.
			mat.dynamicFriction = 0;
			mat.staticFriction = 0;
			mat.frictionCombine = PhysicMaterialCombine.Minimum;
		}
	}
	
	public WheelEnhance() //Constructor
	{
	}
	
	public virtual void Main()
	{
		mat = new PhysicMaterial();
		// Secondary friction acts along local right, the wheel's sideways axis.
		mat.frictionDirection2 = UnityEngine.Vector3.right;
		mat.dynamicFriction2 = ((CarWheelColScript)((Component)((Component)transform).transform.parent).GetComponent(typeof(CarWheelColScript))).grip * ((CarWheelColScript)((Component)((Component)transform).transform.parent).GetComponent(typeof(CarWheelColScript))).wideFric * (float)0.5;
		mat.staticFriction2 = ((CarWheelColScript)((Component)((Component)transform).transform.parent).GetComponent(typeof(CarWheelColScript))).grip * ((CarWheelColScript)((Component)((Component)transform).transform.parent).GetComponent(typeof(CarWheelColScript))).wideFric * (float)0.5;
		mat.bounciness = (float)0.5;
		mat.bounceCombine = PhysicMaterialCombine.Average;
		((CapsuleCollider)((CapsuleCollider)((Component)this).GetComponent(typeof(CapsuleCollider)))).material = mat;
	}
	
	[NonSerialized]
	public UnityEngine.Transform car;
	[NonSerialized]
	public PhysicMaterial mat;
	[NonSerialized]
	public float poppedRadius;
	[NonSerialized]
	public float poppedHeight;
	private WheelCollider parentWheelCollider;
	private CarWheelColScript parentCarWheelColScript;
	private UnityEngine.Transform thisTransform;
	private VehicleParent carVehicleParent;
}
