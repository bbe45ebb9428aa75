/*
 * An immediate-mode GUI purchase dialog with three highlighted option buttons and a close button,
 * centred on screen. Start lays out the buttons, sizes the box and opens it. Opening grows the
 * dialog and fades in a black underlay over animationLength; closing reverses that and then
 * destroys the whole game object. Each option click sends its message to its target, if it has
 * one, and then closes.
 */
using UnityEngine;
using System.Collections;

public class FourButtonDialog : MonoBehaviour
{
	public GUISkin sharedSkin;
	public Texture blackTexture;
	public DialogButton[] mainButtons;
	public DialogButton closeButton;
	public string title = "Buy";

	private Rect dialogBoxRect;
	private Rect titleRect = new Rect(25, 12, 308, 50);
	private Vector3 scale;
	private float backgroundOpacity;
	private bool visible;
	private float animationLength = 0.3f;
	
	void Start()
	{
		visible = false;
		
		// SetSize replaces these y values and rewrites only y and width, so the x and height set
		// here remain; mainButtons needs at least three entries.
		mainButtons[0].rect = new Rect(20, 241, 260, 45);
		mainButtons[1].rect = new Rect(20, 341, 260, 45);
		mainButtons[2].rect = new Rect(20, 441, 260, 45);
		closeButton.rect = new Rect(20,141,260,45);
		
		SetSize(308, 295);
		
		Open();
	}
	
	void SetSize(float width, float height)
	{
		// The box is centred for the screen size at the time of the call and is not recomputed
		// later.
		Vector2 topLeft = new Vector2((Screen.width*0.5f) - (width*0.5f), (Screen.height*0.5f) - (height*0.5f));
		dialogBoxRect = new Rect(topLeft.x, topLeft.y, width, height);
		
		titleRect.x = width*0.066f;
		titleRect.width = width*0.868f;
		
		// For the 308 by 295 box, close y is 227, the option ys are 65, 115 and 165, and every
		// button width is 264.88.
		closeButton.rect.y = height - 68;
		closeButton.rect.width = width*0.86f;
		for(int i=0; i<3; i++)
		{
			mainButtons[i].rect.y = height - 130 - ((2-i)*50);
			mainButtons[i].rect.width = width*0.86f;
		}
	}
		
	void Open()
	{
		visible = true;
		StartCoroutine(ActivateHelper());
	}
	
	IEnumerator ActivateHelper()
	{
		float timer = 0;
		float length = animationLength;
		
		while(timer < length)
		{
			scale = Vector3.one * Mathfx.Berp(0.001f, 1, (timer/length));
			backgroundOpacity = Mathfx.Berp(0.001f, 0.5f, (timer/length));
			timer += Time.deltaTime;
			yield return null;
		}
		
		scale = Vector3.one;
		backgroundOpacity = 0.5f;
	}
	
	public void Close()
	{
		StartCoroutine( DeactivateHelper() );
	}

	public IEnumerator DeactivateHelper()
	{
		float timer = 0;
		float length = animationLength;
		
		while(timer < length)
		{
			scale = Vector3.one * Mathfx.Berp(1, 0.001f, (timer/length));
			backgroundOpacity = Mathfx.Berp(0.5f, 0.001f, (timer/length));
			timer += Time.deltaTime;
			yield return null;
		}
		
		Destroy(gameObject);
	}
	
	void OnDrawUnderlay()
	{	
		GUI.skin = sharedSkin;
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
	}
	
	void OnDraw()
	{
		GUI.skin = sharedSkin;
		
		GUI.BeginGroup(dialogBoxRect, string.Empty, "box");
		
		GUI.Label(titleRect, title, "title");

		for(int i=0; i<3; i++)
		{
			if(GUI.Button(mainButtons[i].rect, mainButtons[i].title, "buttonhighlighted"))
			{
				if(mainButtons[i].target != null)
				{
					mainButtons[i].target.SendMessage(mainButtons[i].messageName);
				}
				Close();
			}
		}
		
		if(GUI.Button(closeButton.rect, closeButton.title, "buttonregular"))
		{
			Close();
		}
		
		GUI.EndGroup();
	}
	
	void OnGUI()
	{
		float guiScale;
		
		// Scales the GUI relative to a 320-pixel height, so a 640-pixel-tall screen gives 2.
		guiScale = Screen.height / 320.0f;

		if(!visible || scale.x < 0.01f)
		{
			return;
		}
		
		GUI.skin = sharedSkin;
		GUI.depth = -5;
		
		GUI.color = new Color(1, 1, 1, backgroundOpacity);
		OnDrawUnderlay();
		GUI.color = Color.white;
		
		GUI.matrix = Matrix4x4x.ScaleAtOrigin(Rectx.GetCenter(dialogBoxRect), scale*0.4f) * Matrix4x4x.ScaleAtOrigin(Rectx.GetCenter(dialogBoxRect), Vector3.one*guiScale*2);
		
		OnDraw();
	}
}
