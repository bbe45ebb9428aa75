using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The riders' voice lines. A rider's CharacterVO is made from its prefab the first time it is
/// needed and kept until RemoveCharacterVO drops it; Play speaks for the selected rider. A line
/// does not cut off one still playing, except a crash.
/// </summary>
public class VOManager : SingletonScript<VOManager>
{
	public enum Type
	{
		LevelStart,
		CloseCall,
		Crashed,
		Gibberish,
		PlayAgain,
		MenuIdle,
		MenuIdleFunny,
		MenuLetsRide,
	}

	public CharacterVO[] characterVOPrefabs;

	Dictionary<int, CharacterVO> loaded = new Dictionary<int, CharacterVO>();
	AudioSource source;

	void Awake()
	{
		source = audio;
		if (source == null)
			source = gameObject.AddComponent<AudioSource>();
	}

	public CharacterVO VOForCharacter(int characterID)
	{
		CharacterVO vo;
		if (loaded.TryGetValue(characterID, out vo) && vo != null)
			return vo;

		if (characterVOPrefabs == null) return null;
		foreach (CharacterVO prefab in characterVOPrefabs)
		{
			if (prefab != null && prefab.characterID == characterID)
			{
				vo = Instantiate(prefab);
				vo.transform.parent = transform;
				loaded[characterID] = vo;
				return vo;
			}
		}
		return null;
	}

	public void RemoveCharacterVO(int characterID)
	{
		CharacterVO vo;
		if (loaded.TryGetValue(characterID, out vo))
		{
			loaded.Remove(characterID);
			if (vo != null)
				Destroy(vo.gameObject);
		}
	}

	public void Play(Type type)
	{
		if (!CharacterManager.Exists()) return;
		if (source.isPlaying && type != Type.Crashed) return;

		CharacterVO vo = VOForCharacter(CharacterManager.i.SelectedCharacterID);
		if (vo == null) return;

		AudioClip[] clips = vo.ClipsFor(type);
		if (clips == null || clips.Length == 0) return;

		source.clip = clips[Random.Range(0, clips.Length)];
		source.Play();
	}
}
