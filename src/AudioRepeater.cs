/*
 * Plays a clip at the main camera's position a set number of times after an initial delay, with a
 * gap between plays, then destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class AudioRepeater : MonoBehaviour {

	public AudioClip clip = null;
	public float delay;
	public float offset;
	public int playCount;
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(delay);

		for (int i = 0; i < playCount; ++i)
		{
			AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position, 1.0f);

			// No gap follows the last play: three plays with offset 0.5 end one second after the
			// first.
			if (i != playCount - 1)
				yield return new WaitForSeconds(offset);
		}
		
		Destroy(gameObject);
	}
	
	public static AudioRepeater PlayRepeating(AudioClip clip, float delay, float offset, int playCount)
	{
		GameObject g = new GameObject();
		AudioRepeater player = g.AddComponent<AudioRepeater>();
		player.clip = clip;
		player.delay = delay;
		player.offset = offset;
		player.playCount = playCount;
		return player;
	}
}
