// Plain stand-in of the Unity 4 scripting API: legacy Animation, AnimationState and AnimationClip (state and time are kept; nothing moves).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public class AnimationClip : Object
	{
		float _length;
		public WrapMode wrapMode = WrapMode.Default;

		public AnimationClip() { }

		// The host makes blank clips with a name and a length in seconds.
		public AnimationClip(string name, float length)
		{
			this.name = name;
			_length = Math.Max(0f, length);
		}

		public float length { get { return _length; } }
	}

	// A state's time runs with game time (Time.time) times its speed while it and its Animation are
	// enabled; a clip that does not loop stops and rewinds at its end (ClampForever holds the last frame).
	public sealed class AnimationState
	{
		readonly Animation owner;
		readonly string _name;
		readonly AnimationClip _clip;
		bool _enabled;
		float _time, _speed = 1f, _lastSync;

		public float weight;
		public int layer;
		public AnimationBlendMode blendMode = AnimationBlendMode.Blend;
		public WrapMode wrapMode = WrapMode.Default;

		internal AnimationState(Animation owner, string name, AnimationClip clip)
		{
			this.owner = owner;
			_name = name;
			_clip = clip;
			_lastSync = Time.time;
		}

		public string name { get { return _name; } }
		public AnimationClip clip { get { return _clip; } }
		public float length { get { return _clip != null ? _clip.length : 0f; } }

		public bool enabled
		{
			get { Sync(); return _enabled; }
			set { Sync(); _enabled = value; }
		}

		public float speed
		{
			get { return _speed; }
			set { Sync(); _speed = value; }
		}

		public float time
		{
			get { Sync(); return _time; }
			set { Sync(); _time = value; }
		}

		public float normalizedTime
		{
			get { float l = length; return l > 0f ? time / l : 0f; }
			set { time = value * length; }
		}

		WrapMode EffectiveWrap
		{
			get
			{
				WrapMode m = wrapMode;
				if (m == WrapMode.Default) m = owner.wrapMode;
				if (m == WrapMode.Default && _clip != null) m = _clip.wrapMode;
				return m == WrapMode.Default ? WrapMode.Once : m;
			}
		}

		internal void Sync()
		{
			float now = Time.time, dt = now - _lastSync;
			_lastSync = now;
			if (!_enabled || dt <= 0f || !owner.enabled) return;
			_time += dt * _speed;
			WrapMode m = EffectiveWrap;
			float l = length;
			if (m == WrapMode.Once && (_speed >= 0f ? _time >= l : _time <= 0f))
			{
				_enabled = false;
				_time = 0f;
			}
			else if (m == WrapMode.ClampForever)
				_time = Mathf.Clamp(_time, 0f, l);
		}

		internal void Start()
		{
			Sync();
			_enabled = true;
			weight = 1f;
		}

		internal void Stop()
		{
			Sync();
			_enabled = false;
			_time = 0f;
		}
	}

	public class Animation : Behaviour
	{
		// The states belong to one component; a clone made by Instantiate sees another owner here
		// and builds fresh states from the same clips, as the engine does for a new instance.
		sealed class StateTable
		{
			public Animation owner;
			public bool autoPlayed;
			public readonly List<AnimationState> states = new List<AnimationState>();
			public readonly List<AnimationClip> clips = new List<AnimationClip>();
		}

		StateTable _table;
		AnimationClip _clip;

		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;

		StateTable Table
		{
			get
			{
				if (_table == null || !ReferenceEquals(_table.owner, this))
				{
					StateTable old = _table;
					_table = new StateTable();
					_table.owner = this;
					if (old != null)
						for (int i = 0; i < old.states.Count; i++)
						{
							_table.clips.Add(old.clips[i]);
							_table.states.Add(new AnimationState(this, old.states[i].name, old.clips[i]));
						}
				}
				return _table;
			}
		}

		// The table after the default clip has been started: the first time a script uses an active
		// Animation, the default clip plays by itself, standing in for the engine starting it.
		StateTable Ready()
		{
			StateTable t = Table;
			if (!t.autoPlayed && gameObject.activeInHierarchy)
			{
				t.autoPlayed = true;
				if (playAutomatically && _clip != null && enabled) PlayState(Find(t, _clip.name));
			}
			return t;
		}

		static AnimationState Find(StateTable t, string name)
		{
			foreach (AnimationState s in t.states) if (s.name == name) return s;
			return null;
		}

		public AnimationClip clip
		{
			get { return _clip; }
			set
			{
				_clip = value;
				if (value != null && Find(Table, value.name) == null) AddClip(value, value.name);
			}
		}

		public AnimationState this[string name] { get { return Find(Ready(), name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			StateTable t = Table;
			for (int i = 0; i < t.states.Count; i++)
				if (t.states[i].name == newName) { t.states.RemoveAt(i); t.clips.RemoveAt(i); break; }
			t.clips.Add(clip);
			t.states.Add(new AnimationState(this, newName, clip));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(Table, name);
			return s != null ? s.clip : null;
		}

		// Plays the named state from where it is (from the start unless it is already playing) and
		// stops the others on its layer.
		public bool Play(string animation) { return PlayState(Find(Ready(), animation)); }

		public bool Play() { return _clip != null && Play(_clip.name); }

		bool PlayState(AnimationState state)
		{
			if (state == null) return false;
			foreach (AnimationState s in Table.states)
				if (s != state && s.layer == state.layer) s.Stop();
			state.Start();
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop() { foreach (AnimationState s in Ready().states) s.Stop(); }

		public void Stop(string name)
		{
			AnimationState s = Find(Ready(), name);
			if (s != null) s.Stop();
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(Ready(), name);
			return s != null && s.enabled;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in Ready().states) if (s.enabled) return true;
				return false;
			}
		}
	}
}
