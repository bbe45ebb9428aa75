using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Breaks the TextMesh's text into lines of at most lineLength characters, at spaces.
/// </summary>
public class TextMeshWrapper : MonoBehaviour
{
	public int lineLength = 30;

	/// <summary>
	/// Re-wraps from scratch, so calling it again after lineLength changes gives the new width.
	/// </summary>
	public void WrapText()
	{
		TextMesh textMesh = GetComponent<TextMesh>();
		string[] words = textMesh.text.Replace("\n", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

		StringBuilder wrapped = new StringBuilder();
		int currentLength = 0;

		foreach (string word in words)
		{
			if (currentLength > 0 && currentLength + 1 + word.Length > lineLength)
			{
				wrapped.Append('\n');
				currentLength = 0;
			}
			else if (currentLength > 0)
			{
				wrapped.Append(' ');
				++currentLength;
			}

			// A word longer than a whole line is left whole on a line of its own.
			wrapped.Append(word);
			currentLength += word.Length;
		}

		textMesh.text = wrapped.ToString();
	}
}
