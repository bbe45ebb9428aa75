using UnityEngine;

/// <summary>
/// A MonoBehaviour with a typed Instantiate, so a clone of a component prefab comes back as that
/// component.
/// </summary>
public class Script : MonoBehaviour
{
	public static T Instantiate<T>(T original) where T : Object
	{
		return Object.Instantiate(original);
	}
}
