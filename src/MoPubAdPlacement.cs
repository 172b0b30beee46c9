/*
 * Seven screen anchors for a MoPub banner: corners, edge centres, middle.
 */
using UnityEngine;

public enum MoPubAdPlacement
{
	TopLeft,
	TopCenter,
	TopRight,
	Centered,
	BottomLeft,
	BottomCenter,
	BottomRight
}
