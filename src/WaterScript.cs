using System;
using UnityEngine;

/// <summary>
/// Water zone applying drag, a push along flow and, for vehicles only, lift to every rigidbody
/// whose collider stays inside.
/// </summary>
[Serializable]
public class WaterScript : MonoBehaviour
{
	public virtual void OnTriggerStay(Collider trig)
	{
		// Tripled force when wheel colliders are skipped, presumably since fewer colliders then
		// receive it.
		forceFactor = ((!ignoreWheelColliders) ? 1 : 3);
		if ((bool)trig.attachedRigidbody && (!ignoreWheelColliders || (ignoreWheelColliders && trig.GetType() != typeof(WheelCollider) && !((WheelEnhance)((Component)trig).GetComponent(typeof(WheelEnhance)))))){
			if ((bool)((VehicleParent)((Component)trig.attachedRigidbody).GetComponent(typeof(VehicleParent))))
				((VehicleParent)((Component)trig.attachedRigidbody).GetComponent(typeof(VehicleParent))).inWater = true;
			// Drag scale runs from 0 when moving along flow to 0.2 when moving against it,
			// opposing current velocity.
			trig.attachedRigidbody.AddForceAtPosition((0.1f - 0.1f * UnityEngine.Vector3.Dot(flow.normalized, trig.attachedRigidbody.GetPointVelocity(trig.bounds.center).normalized)) * (-trig.attachedRigidbody.GetPointVelocity(trig.bounds.center)) * forceFactor, trig.bounds.center, ForceMode.Acceleration);
			// Push stops only once speed exceeds flow and direction is within about 25 degrees of
			// it.
			if (trig.attachedRigidbody.GetPointVelocity(trig.bounds.center).sqrMagnitude < flow.sqrMagnitude || !(UnityEngine.Vector3.Dot(flow.normalized, trig.attachedRigidbody.GetPointVelocity(trig.bounds.center).normalized) >= 0.9f))
			{
				trig.attachedRigidbody.AddForceAtPosition(flow * 100 * forceFactor, trig.bounds.center);
			}
			// No lift when flow points downward.
			if ((bool)((VehicleParent)((Component)trig.attachedRigidbody).GetComponent(typeof(VehicleParent))) && !(flow.y < 0))
			{
				// Lift as a fraction of gravity: density 0.5 gives 0.2*1.5 = 0.3g, density 2 or
				// more gives none.
				trig.attachedRigidbody.AddForceAtPosition(-Physics.gravity * (float)0.2 * Mathf.Clamp(2 - ((VehicleParent)((Component)trig.attachedRigidbody).GetComponent(typeof(VehicleParent))).density, (float)0, (float)2) * forceFactor, trig.bounds.center, ForceMode.Acceleration);
			}
		}
	}
	
	public virtual void OnTriggerExit(Collider trig)
	{
		if ((bool)trig.attachedRigidbody && (bool)((VehicleParent)((Component)trig.attachedRigidbody).GetComponent(typeof(VehicleParent))))
			((VehicleParent)((Component)trig.attachedRigidbody).GetComponent(typeof(VehicleParent))).inWater = false;
	}
	
	public WaterScript() //Constructor
	{
		forceFactor = 1;
	}
	
	public virtual void Main()
	{
	}
	
	public UnityEngine.Vector3 flow;
	public bool ignoreWheelColliders;
	private float forceFactor;
}
