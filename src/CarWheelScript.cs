using System;
using UnityEngine;

/// <summary>
/// On a wheel's visual model: its skid flag and its sounds, whose doppler VehicleParent.SetDoppler
/// sets with the car's.
/// </summary>
[Serializable]
public class CarWheelScript : MonoBehaviour
{
	public bool doesSkid;
	public AudioSource screech;
	public AudioSource popSound;
	public AudioSource hitSnd;
}
