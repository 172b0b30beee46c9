using System;
using UnityEngine;

/// <summary>
/// On the camera: its position, 0 normal, 1 close, 2 far, as the saved setting CurrentCamType.
/// </summary>
[Serializable]
public class CameraScript : MonoBehaviour
{
	public virtual void Start()
	{
		pos = PlayerPrefs.GetInt("CurrentCamType");
	}
	
	[NonSerialized]
	public int pos;
}
