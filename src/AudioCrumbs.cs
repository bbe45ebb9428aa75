/*
 * Plays one crumb picked at random from the array; an empty array throws.
 */
using UnityEngine;

[System.Serializable]
public class AudioCrumbs
{
	public AudioCrumb[] crumbs;

	public void Play()
	{
		crumbs[Random.Range(0, crumbs.Length)].Play();
	}
}
