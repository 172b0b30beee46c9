using System;
using UnityEngine;

/// <summary>
/// The scene's control object. Before any Start it hands the vehicles the input names, the camera,
/// the boost flame materials and the spawn point (its own position and facing); each step it sets
/// the time units that the scripts count in.
/// </summary>
[Serializable]
public class ControlScript : MonoBehaviour
{
	public virtual void Awake()
	{
		accelAxisStatic = accelAxis;
		gasAxisStatic = gasAxis;
		brakeAxisStatic = brakeAxis;
		steerAxisStatic = steerAxis;
		flipAxisStatic = flipAxis;
		rollAxisStatic = rollAxis;
		boostButtonStatic = boostButton;
		ebrakeButtonStatic = ebrakeButton;
		changeCamPosButtonStatic = changeCamPosButton;
		respawnButtonStatic = respawnButton;
		resetButtonStatic = resetButton;
		upShiftButtonStatic = upShiftButton;
		downShiftButtonStatic = downShiftButton;
		cam = cameraTransform;
		boostMaterials = boostFlameMaterials;
		spawnPoint = transform.position;
		spawnRot = transform.forward;
	}
	
	// fixedDelta is 1 for a physics step at the default 0.02 s.
	public virtual void FixedUpdate()
	{
		fixedDelta = Time.fixedDeltaTime * 50;
	}
	
	// delta is 1 for a frame at 60 frames a second.
	public virtual void Update()
	{
		delta = Time.deltaTime * 60;
	}
	
	public string accelAxis = "Accel";
	public string gasAxis = "Gas";
	public string brakeAxis = "Brake";
	public string steerAxis = "Steer";
	public string flipAxis = "Flip";
	public string rollAxis = "Roll";
	public string boostButton = "Boost";
	public string ebrakeButton = "Ebrake";
	public string changeCamPosButton = "Change Camera";
	public string respawnButton = "Respawn";
	public string resetButton = "Reset";
	public string upShiftButton = "Upshift";
	public string downShiftButton = "Downshift";
	public Transform cameraTransform;
	public Material[] boostFlameMaterials;
	public static string accelAxisStatic;
	public static string gasAxisStatic;
	public static string brakeAxisStatic;
	public static string steerAxisStatic;
	public static string flipAxisStatic;
	public static string rollAxisStatic;
	public static string boostButtonStatic;
	public static string ebrakeButtonStatic;
	public static string changeCamPosButtonStatic;
	public static string respawnButtonStatic;
	public static string resetButtonStatic;
	public static string upShiftButtonStatic;
	public static string downShiftButtonStatic;
	public static Transform cam;
	public static Material[] boostMaterials;
	public static Vector3 spawnPoint;
	public static Vector3 spawnRot;
	public static float delta;
	public static float fixedDelta;
}
