// Plain stand-in of the Unity 4 scripting API: audio sources, clips and the listener (nothing is heard; play state follows game time).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float _length;

		// The host makes blank clips with a name and a length in seconds.
		public AudioClip(string name, float length)
		{
			this.name = name;
			_length = Math.Max(0f, length);
		}

		public float length { get { return _length; } }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause = false;
	}

	// A source plays its clip for the clip's length in game time (Time.time), or forever when it loops.
	// The game sets pitch to Time.timeScale, which this game-time clock already follows.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;

		bool _playing, _paused;
		float _startTime, _pausedAt, _oneShotEnd = float.NegativeInfinity;

		bool Audible { get { return enabled && gameObject.activeInHierarchy; } }

		// Disabling a source stops it, as in the engine.
		internal override void OnEnabledChanged() { if (!enabled) Stop(); }

		public bool isPlaying
		{
			get
			{
				if (!Audible) { _playing = false; return false; }
				if (Time.time < _oneShotEnd) return true;
				if (!_playing || _paused || clip == null) return false;
				if (!loop && Time.time - _startTime >= clip.length) _playing = false;
				return _playing;
			}
		}

		public float time
		{
			get
			{
				if (!_playing || clip == null) return 0f;
				float t = (_paused ? _pausedAt : Time.time) - _startTime;
				if (loop && clip.length > 0f) t = Mathf.Repeat(t, clip.length);
				return Math.Min(t, clip.length);
			}
			set
			{
				if (_paused) _pausedAt = _startTime + value;
				else _startTime = Time.time - value;
			}
		}

		public void Play()
		{
			if (clip == null || !Audible) return;
			// Play after Pause resumes where it stopped; otherwise it starts from the beginning.
			if (_playing && _paused) _startTime += Time.time - _pausedAt;
			else _startTime = Time.time;
			_playing = true;
			_paused = false;
		}

		public void Play(ulong delay) { Play(); }

		public void Stop()
		{
			_playing = false;
			_paused = false;
			_oneShotEnd = float.NegativeInfinity;
		}

		public void Pause()
		{
			if (!_playing || _paused) return;
			_paused = true;
			_pausedAt = Time.time;
		}

		public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (oneShot == null || !Audible) return;
			_oneShotEnd = Math.Max(_oneShotEnd, Time.time + oneShot.length);
		}

		// The engine makes a temporary source for this; here it is heard by no one.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
}
