/*
 * Matches a sound source's pitch to the time scale and its position to a follow camera, then
 * disables itself when playback ends, which clears the clip.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
	public bool pitchShift = false;

	public Camera followCamera = null;

	void OnEnable()
	{
		if (audio)
			audio.enabled = true;
	}

	void OnDisable()
	{
		audio.clip = null;
		audio.enabled = false;
	}

	void LateUpdate()
	{
		if (pitchShift)
			audio.pitch = Time.timeScale;

		if (followCamera != null)
		{
			transform.position = followCamera.transform.position;
			transform.rotation = followCamera.transform.rotation;
		}
		
		if (!audio.isPlaying)
			enabled = false;
	}
}
