using System;
using UnityEngine;

/// <summary>
/// On the camera: eases toward a point behind and above its target and looks at it.
/// </summary>
[Serializable]
public class CamSmoothFollow : MonoBehaviour
{
	public virtual void LateUpdate()
	{
		if (!target)
			return;
		Vector3 wanted = target.position - target.forward * distance + Vector3.up * height;
		transform.position = Vector3.Lerp(transform.position, wanted, smoothing * ControlScript.delta);
		transform.rotation = Quaternion.LookRotation(target.position - transform.position, Vector3.up);
	}
	
	public Transform target;
	public float distance = 6;
	public float height = 2;
	public float smoothing = 0.1F;
}
