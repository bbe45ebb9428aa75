using UnityEngine;

/// <summary>
/// Plays one-shot clips at a position from a pool of AudioPlayers; a player is free again once
/// its clip has ended and it has switched itself off. When all are busy the oldest is reused.
/// </summary>
public class AudioManager : SingletonScript<AudioManager>
{
	public int poolSize = 16;

	AudioPlayer[] players;
	int next;

	void Awake()
	{
		players = new AudioPlayer[poolSize];
		for (int n = 0; n < poolSize; n++)
		{
			GameObject go = new GameObject("Audio Player " + n);
			go.transform.parent = transform;
			go.AddComponent<AudioSource>();
			players[n] = go.AddComponent<AudioPlayer>();
			players[n].enabled = false;
		}
	}

	public static void PlayClipAtPosition(AudioClip clip, Vector3 position, float volume, float pitch)
	{
		if (Exists())
			i.PlayClip(clip, position, volume, pitch);
	}

	public void PlayClip(AudioClip clip, Vector3 position, float volume, float pitch)
	{
		if (clip == null) return;

		AudioPlayer player = null;
		for (int n = 0; n < players.Length && player == null; n++)
		{
			if (!players[n].enabled)
				player = players[n];
		}
		if (player == null)
		{
			player = players[next];
			next = (next + 1) % players.Length;
		}

		player.transform.position = position;
		player.enabled = true;
		player.audio.clip = clip;
		player.audio.volume = volume;
		player.audio.pitch = pitch;
		player.audio.Play();
	}
}
