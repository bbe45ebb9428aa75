using UnityEngine;

public class Screenx
{
	/// <summary>
	/// Turns the renderers of trans and of everything under it on or off.
	/// </summary>
	public static void SetVisibility(Transform trans, bool visible)
	{
		Utilityx.SetVisibility(trans, visible);
	}
}
