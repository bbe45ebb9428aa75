/*
 * Keeps a playing sound's pitch equal to the time scale each frame.
 */
using UnityEngine;

public class PitchAdjuster : MonoBehaviour
{
	void LateUpdate()
	{
		if (audio != null && audio.isPlaying)
			audio.pitch = Time.timeScale;
	}
}
