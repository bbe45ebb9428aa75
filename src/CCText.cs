using UnityEngine;

/// <summary>
/// A text label whose Text is drawn by the TextMesh on the same object.
/// </summary>
public class CCText : MonoBehaviour
{
	TextMesh textMesh;

	TextMesh Mesh
	{
		get
		{
			if (textMesh == null)
				textMesh = GetComponent<TextMesh>();
			return textMesh;
		}
	}

	public string Text
	{
		get { return Mesh.text; }
		set
		{
			// Writing the same string again would rebuild the mesh for nothing.
			if (Mesh.text != value)
				Mesh.text = value;
		}
	}
}
