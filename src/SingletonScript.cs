using UnityEngine;

/// <summary>
/// Base of the managers that live once in a level: `i` finds the instance in the scene the first
/// time it is asked for and keeps it until that object is destroyed.
/// </summary>
public class SingletonScript<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T i
	{
		get
		{
			if (instance == null)
				instance = (T)Object.FindObjectOfType(typeof(T));
			return instance;
		}
	}

	public static bool Exists()
	{
		return i != null;
	}

	public virtual void OnLevelWasLoaded()
	{
	}
}
