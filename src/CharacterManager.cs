using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The riders, the selected one, the unlocked ones, each rider's chosen skins, and the gas caps
/// wallet. Everything is kept in PlayerPrefs; the wallet is saved at once on every change so caps
/// earned on a ride outlast a restart. The first rider, and any rider costing nothing, is always
/// unlocked.
/// </summary>
public class CharacterManager : SingletonScript<CharacterManager>
{
	public Character[] characters;

	int gasCaps;
	public int GasCaps { get { return gasCaps; } }

	void Awake()
	{
		gasCaps = PlayerPrefs.GetInt("GasCaps", 0);
	}

	#region Gas caps

	public void GiveGasCaps(int amount)
	{
		gasCaps += amount;
		SaveGasCaps();
	}

	public void SpendCaps(int amount)
	{
		gasCaps = Mathf.Max(0, gasCaps - amount);
		SaveGasCaps();
	}

	void SaveGasCaps()
	{
		PlayerPrefs.SetInt("GasCaps", gasCaps);
		PlayerPrefs.Save();
	}

	public bool CanAffordCharacter(int id)
	{
		Character c = CharacterFromID(id);
		return c != null && gasCaps >= c.cost;
	}

	#endregion

	#region Riders

	public Character CharacterFromID(int id)
	{
		if (characters == null) return null;
		foreach (Character c in characters)
		{
			if (c.id == id) return c;
		}
		return null;
	}

	public bool CharacterIsUnlocked(int id)
	{
		Character c = CharacterFromID(id);
		if (c == null) return false;
		if (c == characters[0] || c.cost <= 0) return true;
		foreach (int u in PlayerPrefsx.GetIntArray("UnlockedCharacters"))
		{
			if (u == id) return true;
		}
		return false;
	}

	// Pays the rider's cost from the wallet and remembers it as unlocked.
	public void UnlockCharacter(int id)
	{
		if (CharacterIsUnlocked(id) || !CanAffordCharacter(id)) return;

		SpendCaps(CharacterFromID(id).cost);

		List<int> unlocked = new List<int>(PlayerPrefsx.GetIntArray("UnlockedCharacters"));
		unlocked.Add(id);
		PlayerPrefsx.SetIntArray("UnlockedCharacters", unlocked.ToArray());
		PlayerPrefs.Save();
	}

	// Only an unlocked rider becomes the selection; a locked one is refused.
	public bool SetCharacter(int id)
	{
		if (!CharacterIsUnlocked(id)) return false;
		PlayerPrefs.SetInt("SelectedCharacter", id);
		PlayerPrefs.Save();
		return true;
	}

	public int SelectedCharacterID
	{
		get { return SelectedCharacter != null ? SelectedCharacter.id : 1000; }
	}

	// The saved rider, or the first one when nothing valid is saved.
	public Character SelectedCharacter
	{
		get
		{
			if (characters == null || characters.Length == 0) return null;
			int id = PlayerPrefs.GetInt("SelectedCharacter", characters[0].id);
			return CharacterIsUnlocked(id) ? CharacterFromID(id) : characters[0];
		}
	}

	// Categories in the order their first rider appears, each with its riders in order.
	public Dictionary<string, List<Character>> GetCharacterCategoryDict()
	{
		Dictionary<string, List<Character>> dict = new Dictionary<string, List<Character>>();
		foreach (Character c in characters)
		{
			if (!dict.ContainsKey(c.category))
				dict[c.category] = new List<Character>();
			dict[c.category].Add(c);
		}
		return dict;
	}

	// Leaderboard context: rider id in the low 32 bits, body skin above it, then bike skin.
	public ulong ProfileBitMask()
	{
		int id = SelectedCharacterID;
		return (ulong)(uint)id | ((ulong)(GetBodyIndex(id) & 0xFF) << 32) | ((ulong)(GetBikeIndex(id) & 0xFF) << 40);
	}

	#endregion

	#region Skins

	public int GetBodyIndex(int id)
	{
		return PlayerPrefs.GetInt("BodySkin-" + id, 0);
	}

	public int GetBikeIndex(int id)
	{
		return PlayerPrefs.GetInt("BikeSkin-" + id, 0);
	}

	// Steps the rider's body skin to the next one, wrapping, saves it and returns its index.
	public int NextBodyTexture(int id)
	{
		Character c = CharacterFromID(id);
		int count = (c != null && c.bodyTextures != null) ? c.bodyTextures.Length : 0;
		int next = count > 0 ? (GetBodyIndex(id) + 1) % count : 0;
		PlayerPrefs.SetInt("BodySkin-" + id, next);
		return next;
	}

	public int NextBikeTexture(int id)
	{
		Character c = CharacterFromID(id);
		int count = (c != null && c.bikeTextures != null) ? c.bikeTextures.Length : 0;
		int next = count > 0 ? (GetBikeIndex(id) + 1) % count : 0;
		PlayerPrefs.SetInt("BikeSkin-" + id, next);
		return next;
	}

	public Texture2D BodyTexture(int id, int index)
	{
		Character c = CharacterFromID(id);
		return c != null ? Skin(c.bodyTextures, index) : null;
	}

	public Texture2D BikeTexture(int id, int index)
	{
		Character c = CharacterFromID(id);
		return c != null ? Skin(c.bikeTextures, index) : null;
	}

	// An index from elsewhere (an opponent's packet) may be out of range, so it wraps.
	Texture2D Skin(Texture2D[] skins, int index)
	{
		if (skins == null || skins.Length == 0) return null;
		return skins[Mathf.Abs(index) % skins.Length];
	}

	public Texture2D IconTexture(int id)
	{
		Character c = CharacterFromID(id);
		return c != null ? c.icon : null;
	}

	#endregion

	#region Prefabs

	// An unknown id (an old score or a newer opponent) falls back to the first rider.
	public Motorcycle CharacterPrefab(int id)
	{
		Character c = CharacterFromID(id);
		return (c != null ? c : characters[0]).prefab;
	}

	public Ragdoll CharacterRagdoll(int id)
	{
		Character c = CharacterFromID(id);
		return (c != null ? c : characters[0]).ragdoll;
	}

	public Motorcycle PlayerMotorcyclePrefab()
	{
		return CharacterPrefab(SelectedCharacterID);
	}

	public Motorcycle OpponentMotorcyclePrefab()
	{
		return CharacterPrefab(MultiplayerManager.i.OpponentCharacterID);
	}

	#endregion
}
