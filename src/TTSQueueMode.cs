/*
 * Names two text-to-speech queue modes, Flush and Add.
 */
using UnityEngine;

public enum TTSQueueMode
{
	Flush,
	Add
}
