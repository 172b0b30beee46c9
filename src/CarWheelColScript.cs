using System;
using UnityEngine;

/// <summary>
/// A wheel's settings, on the object that holds its WheelCollider. VehicleParent drives and steers
/// the wheel from these, and the WheelEnhance capsule below it sets its friction from them.
/// </summary>
[Serializable]
public class CarWheelColScript : MonoBehaviour
{
	public virtual void Main()
	{
		// VehicleParent.FixedUpdate restores steered and inverseSteer from these every step, once
		// crab steering ends.
		initialSteered = steered;
		initialInverseSteer = inverseSteer;
		// The capsule below the wheel reads its car in Start, which runs after every Main.
		foreach (WheelEnhance capsule in GetComponentsInChildren<WheelEnhance>())
			capsule.car = transform.root;
	}
	
	public float grip = 1;
	public float sideGrip = 1;
	public float wideFric = 1;
	public float camber;
	public bool driven;
	public bool steered;
	public bool inverseSteer;
	public bool ebrake;
	public bool invert;
	public Transform visualWheel;
	[NonSerialized]
	public bool initialSteered;
	[NonSerialized]
	public bool initialInverseSteer;
}
