using UnityEngine;

/// <summary>
/// Plays the title music or a rider's track on one looping AudioSource. The track is the
/// selected rider's unless SetTrack picked another (the store preview) in this level. Mute is
/// kept in PlayerPrefs; while muted nothing starts.
/// </summary>
public class MusicManager : SingletonScript<MusicManager>
{
	public AudioClip titleMusic;
	public AudioClip[] tracks;

	AudioSource source;
	// -1: the selected rider's track.
	int trackCharacterID = -1;

	public bool Muted
	{
		get { return PlayerPrefs.GetInt("MusicMuted", 0) == 1; }
		set { PlayerPrefs.SetInt("MusicMuted", value ? 1 : 0); }
	}

	void Awake()
	{
		source = audio;
		if (source == null)
			source = gameObject.AddComponent<AudioSource>();
		source.loop = true;
	}

	public override void OnLevelWasLoaded()
	{
		base.OnLevelWasLoaded();
		trackCharacterID = -1;
	}

	public void SetTrack(int characterID)
	{
		trackCharacterID = characterID;
	}

	public void PlayMusic()
	{
		int id = trackCharacterID;
		if (id < 0 && CharacterManager.Exists())
			id = CharacterManager.i.SelectedCharacterID;
		Play(TrackFor(id));
	}

	public void PlayTitleMusic()
	{
		Play(titleMusic);
	}

	public void StopMusic()
	{
		source.Stop();
	}

	public void SetPitch(float pitch)
	{
		source.pitch = pitch;
	}

	public void SetVolume(float volume)
	{
		source.volume = volume;
	}

	AudioClip TrackFor(int characterID)
	{
		if (tracks == null || tracks.Length == 0) return null;
		Character c = CharacterManager.Exists() ? CharacterManager.i.CharacterFromID(characterID) : null;
		int n = (c != null) ? c.musicTrack : 0;
		return tracks[Mathf.Clamp(n, 0, tracks.Length - 1)];
	}

	// A clip already playing goes on; volume and pitch come back to normal either way.
	void Play(AudioClip clip)
	{
		source.volume = 1.0f;
		source.pitch = 1.0f;
		if (Muted || clip == null) return;
		if (source.clip == clip && source.isPlaying) return;
		source.clip = clip;
		source.Play();
	}
}
