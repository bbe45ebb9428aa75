using UnityEngine;

/// <summary>
/// A screen whose visibility covers every renderer and UIButton under it.
/// </summary>
public class UIScreen : MonoBehaviour
{
	bool visible;

	public bool Visible { get { return visible; } }

	public virtual void OnEnable()
	{
	}
	
	public virtual void OnDisable()
	{
	}
	
	public virtual void Awake()
	{
		// Every screen starts hidden.
		Hide();
	}
	
	// Show all the renderers in the our children - this is just a simple way
	// to manage our UI
	public virtual void Show()
	{
		var renderers = GetComponentsInChildren<Renderer>();
		var buttons = GetComponentsInChildren<UIButton>();
		
		foreach(Renderer r in renderers)
		{
			r.enabled = true;
		}
		foreach(UIButton b in buttons)
		{
			b.Show();
		}
		
		// Lets other components on this object react after the contents are visible.
		gameObject.SendMessage("ShowScreen", SendMessageOptions.DontRequireReceiver);
		visible = true;
	}
	
	// Hide all the ui/buttons on this screen
	public virtual void Hide()
	{
		var renderers = GetComponentsInChildren<Renderer>();
		var buttons = GetComponentsInChildren<UIButton>();
		foreach(Renderer r in renderers)
		{
			r.enabled = false;
		}
		foreach(UIButton b in buttons)
		{
			b.Hide();
		}
		
		gameObject.SendMessage("HideScreen", SendMessageOptions.DontRequireReceiver);
		visible = false;
	}
	
	// A little helper function to find a screen
	public static UIScreen Find(string name)
	{
		GameObject b = GameObject.Find(name);
		if(b != null)
		{
			return b.GetComponent<UIScreen>();
		}
		else
		{
			Debug.Log("Couldn't find screen named: " + name);
		}
		
		return null;
	}
}
