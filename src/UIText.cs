using UnityEngine;

public class UIText : MonoBehaviour
{
	private TextMesh textMesh;
	
	private string text;
	/// <summary>
	/// Starts true so the first LateUpdate writes the text even if it was never set.
	/// </summary>
	private bool textDirty = true; // keep track of changes
	
	public string Text
	{
		get { return text; }
		set
		{
			// Assigning the same string again does not trigger a mesh update.
			if(value != text)
			{
				text = value;
				textDirty = true;
			}
		}
	}
	
	void Start()
	{
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));
	}
	
	void LateUpdate()
	{
		// Optimization so we don't have to update the text mesh every frame
		if(textDirty)
		{
			// Written in LateUpdate, so many changes in one frame cost a single mesh update.
			textMesh.text = text;
			textDirty = false;
		}
	}
    
	public void Show()
	{
		renderer.enabled = true;
	}
	
	public void Hide()
	{
		renderer.enabled = false;
	}
}
