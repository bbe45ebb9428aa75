/*
 * Holds one rider's voice clips: a set of crash yells and one array per VOManager.Type, which
 * ClipsFor maps each type to.
 */
using UnityEngine;

/// <summary>
/// A rider's voice: the yells of a crash and a set of lines for each VOManager.Type.
/// </summary>
public class CharacterVO : MonoBehaviour
{
	public int characterID = 1000;

	/// <summary>
	/// No type maps to these in ClipsFor, so they are read directly.
	/// </summary>
	public AudioClip[] yellingClips;

	public AudioClip[] levelStartClips;
	public AudioClip[] closeCallClips;
	public AudioClip[] crashedClips;
	public AudioClip[] gibberishClips;
	public AudioClip[] playAgainClips;
	public AudioClip[] menuIdleClips;
	public AudioClip[] menuIdleFunnyClips;
	public AudioClip[] menuLetsRideClips;

	public AudioClip[] ClipsFor(VOManager.Type type)
	{
		switch (type)
		{
		case VOManager.Type.LevelStart: return levelStartClips;
		case VOManager.Type.CloseCall: return closeCallClips;
		case VOManager.Type.Crashed: return crashedClips;
		case VOManager.Type.Gibberish: return gibberishClips;
		case VOManager.Type.PlayAgain: return playAgainClips;
		case VOManager.Type.MenuIdle: return menuIdleClips;
		case VOManager.Type.MenuIdleFunny: return menuIdleFunnyClips;
		case VOManager.Type.MenuLetsRide: return menuLetsRideClips;
		}
		// A type not matched above gives null rather than an empty array, so a caller picking a
		// clip has to check for it.
		return null;
	}
}
