/*
 * Three ad placements for Flurry: bottom banner, top banner, full screen.
 */
using UnityEngine;

public enum FlurryAdPlacement
{
	BannerBottom,
	BannerTop,
	FullScreen,
}
