using UnityEngine;

/// <summary>
/// Matrices for GUI.matrix.
/// </summary>
public class Matrix4x4x
{
	/// <summary>
	/// Scales about origin instead of about zero, so origin stays where it is.
	/// </summary>
	public static Matrix4x4 ScaleAtOrigin(Vector3 origin, Vector3 scale)
	{
		return Translate(origin) * Matrix4x4.Scale(scale) * Translate(-origin);
	}

	public static Matrix4x4 Translate(Vector3 offset)
	{
		return Matrix4x4.TRS(offset, Quaternion.identity, Vector3.one);
	}
}
