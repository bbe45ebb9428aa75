/*
 * Plays its clip at the main camera with the set pitch and volume, skipping silent or missing
 * clips.
 */
using UnityEngine;

[System.Serializable]
public class AudioCrumb
{
	public AudioClip clip;
	public float pitch = 1.0f;
	public float volume = 1.0f;

	public void Play()
	{
		if (volume > 0 && clip != null)
			AudioManager.PlayClipAtPosition(clip, Camera.main.transform.position, volume, pitch);
	}
}
