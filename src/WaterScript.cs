/*
 * Applies water drag, a flow push and vehicle lift to rigidbodies inside this trigger, flagging
 * VehicleParent vehicles as in water until they exit; ignoreWheelColliders skips wheel colliders
 * and triples every force.
 */
using System;
using UnityEngine;

[Serializable]
public class WaterScript : MonoBehaviour
{
	public virtual void OnTriggerStay(Collider trig)
	{
		forceFactor = !ignoreWheelColliders ? 1 : 3;
		if (trig.attachedRigidbody && (!ignoreWheelColliders || (ignoreWheelColliders && trig.GetType() != typeof(WheelCollider) && !trig.GetComponent<WheelEnhance>()))){
			if (trig.attachedRigidbody.GetComponent<VehicleParent>())
				trig.attachedRigidbody.GetComponent<VehicleParent>().inWater = true;
			// Coefficient runs from 0 when moving with the flow, through 0.1 across it, to 0.2
			// against it, and opposes the point velocity.
			trig.attachedRigidbody.AddForceAtPosition((0.1f - 0.1f * Vector3.Dot(flow.normalized, trig.attachedRigidbody.GetPointVelocity(trig.bounds.center).normalized)) * (-trig.attachedRigidbody.GetPointVelocity(trig.bounds.center)) * forceFactor, trig.bounds.center, ForceMode.Acceleration);
			// Push stops only when the point is faster than the flow and within dot 0.9 of its
			// direction.
			if (trig.attachedRigidbody.GetPointVelocity(trig.bounds.center).sqrMagnitude < flow.sqrMagnitude || !(Vector3.Dot(flow.normalized, trig.attachedRigidbody.GetPointVelocity(trig.bounds.center).normalized) >= 0.9f))
			{
				trig.attachedRigidbody.AddForceAtPosition(flow * 100 * forceFactor, trig.bounds.center);
			}
			if (trig.attachedRigidbody.GetComponent<VehicleParent>() && !(flow.y < 0))
			{
				// Density 1 gives 0.2 g of lift and density 2 or more gives none; skipped when
				// flow points downward.
				trig.attachedRigidbody.AddForceAtPosition(-Physics.gravity * 0.2F * Mathf.Clamp(2 - trig.attachedRigidbody.GetComponent<VehicleParent>().density, 0, 2) * forceFactor, trig.bounds.center, ForceMode.Acceleration);
			}
		}
	}
	
	public virtual void OnTriggerExit(Collider trig)
	{
		if (trig.attachedRigidbody && trig.attachedRigidbody.GetComponent<VehicleParent>())
			trig.attachedRigidbody.GetComponent<VehicleParent>().inWater = false;
	}
	
	public WaterScript()
	{
		forceFactor = 1;
	}
	
	public virtual void Main()
	{
	}
	
	public Vector3 flow;
	public bool ignoreWheelColliders;
	private float forceFactor;
}
