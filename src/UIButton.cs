/*
 * A button driven by a HandleInput coroutine that runs only while the button is shown and accepts
 * input. Each frame it raycasts from the UICamera-tagged camera, and a press that starts on the
 * button and ends over it calls InputUp(true), which sends messageName to target. Show and Hide
 * toggle renderers and colliders down the hierarchy and broadcast ShowButton or HideButton to
 * children. The textures and colors arrays hold the up, down and disabled looks in slots 0, 1 and
 * 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIButton : MonoBehaviour
{
	public Texture2D[] textures;
	public Color[] colors;
	
	public GameObject target;
	public string messageName;

	public AudioCrumb buttonCrumb;

	bool clicking;
	bool acceptsInput;
	bool visible;

	public bool AcceptsInput
	{
		get
		{
			return acceptsInput;
		}
		// The setter restarts input only while visible, and stopping all coroutines first keeps
		// exactly one HandleInput running.
		set
		{
			acceptsInput = value;
			
			if(visible)
			{
				if(value)
				{
					StopAllCoroutines();
					StartCoroutine("HandleInput");	
				}
				else if(!value)
				{
					StopAllCoroutines();
				}
			}
		}
	}
	
	public bool Visible { get { return visible; } }
	
	void Awake()
	{
		Screenx.SetVisibility(this.transform, false);
		Utilityx.SetCollider(this.transform, false);
		
		acceptsInput = true;
		visible = false;
	}
	
	IEnumerator HandleInput()
	{
		Camera uiCamera = GameObject.FindWithTag("UICamera").camera;
		
		GameObject startedOnButton = null;

		// With timeScale 1 polling starts after 0.2 seconds; with timeScale 0 it starts at once.
		yield return new WaitForSeconds(0.2f * Time.timeScale);
		
		while(true)
		{
			// Wait until the player first presses us
			while(!Inputx.InputDown())
			{
				yield return null;
			}
			
			// Loop through while the player's finger is down
			do
			{
				Ray touchRay = uiCamera.ScreenPointToRay(Inputx.InputPosition());
				
				// Only colliders on this button's layer are tested, so objects on other layers
				// neither block nor take the press.
				LayerMask layerMask = 1 << gameObject.layer;

				RaycastHit hitDetails;	
				if(Physics.Raycast(touchRay, out hitDetails, float.PositiveInfinity, layerMask))
				{
					// The pressed object is recorded only on the first frame of a press, so a
					// press that starts elsewhere and slides onto this button never activates it.
					if(Inputx.InputDownStart())
					{
						startedOnButton = hitDetails.transform.gameObject;
					}

					if(startedOnButton != null)
					{				
						if(hitDetails.transform.gameObject == this.gameObject && startedOnButton == this.gameObject)
						{
							InputDown();
						}
						// We moved off the button
						else if(clicking)
						{
							InputUp(false);
						}
					}
				}
				// We moved off the button
				else if(clicking)
				{
					InputUp(false);
				}
				
				yield return null;
			}
			while(Inputx.InputDown() && startedOnButton == this.gameObject);
			
			// If we're still clicking here, the player let go normally
			if(clicking)
			{
				// This is reached when the press ends over the button. Sliding off earlier has
				// already cleared clicking through InputUp(false), so no message is sent in that
				// case.
				InputUp(true);
			}
			
			// Reset so each press is recorded afresh. While a press that began elsewhere stays
			// held, the outer loop passes through every frame with nothing recorded.
			startedOnButton = null;
		}
	}
	
	public virtual void InputDown()
	{
		if(textures.Length >= 2 && renderer)
		{
			renderer.material.mainTexture = textures[1];
		}
		
		if(colors.Length >= 2)
		{
			Utilityx.SetColor(this.transform, colors[1]);
		}
		
		clicking = true;
	}
	public virtual void InputUp(bool finished)
	{
		if(textures.Length >= 1 && renderer)
		{
			renderer.material.mainTexture = textures[0];
		}
		
		if(colors.Length >= 1)
		{
			Utilityx.SetColor(this.transform, colors[0]);
		}
		
		clicking = false;
		
		if(finished)
		{
			// RequireReceiver makes Unity log an error if target has no method named messageName.
			// ClickedButton below is broadcast on both completed and cancelled releases.
			target.SendMessage(messageName, this, SendMessageOptions.RequireReceiver);
			buttonCrumb.Play();
		}
		
		gameObject.BroadcastMessage("ClickedButton", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void SetAcceptsInput(bool accept)
	{
		// Slot 2 is the disabled look and slot 0 is restored on re-enable; unlike InputDown, the
		// color branch here also requires a renderer.
		if(textures.Length >= 3 && renderer)
		{
			if(accept == false)
			{
				renderer.material.mainTexture = textures[2];
			}
			else
			{
				renderer.material.mainTexture = textures[0];
			}	
		}
		
		if(colors.Length >= 3 && renderer)
		{
			if(accept == false)
			{
				Utilityx.SetColor(this.transform, colors[2]);
			}
			else
			{
				Utilityx.SetColor(this.transform, colors[0]);
			}	
		}	

		AcceptsInput = accept;
	}
	
	public virtual void Show()
	{
		// The coroutine starts only on a change from hidden to shown, so calling Show twice does
		// not start a second HandleInput.
		if(visible == false && acceptsInput == true)
		{
			StartCoroutine("HandleInput");	
		}
		
		Screenx.SetVisibility(this.transform, true);
		Utilityx.SetCollider(this.transform, true);
		
		visible = true;
		
		// This is sent after visible is set, so a child such as UIButtonSlider can change
		// AcceptsInput and have the change take effect.
		gameObject.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Hide(bool immediately = true)
	{
		StopAllCoroutines();
		
		Screenx.SetVisibility(this.transform, false);
		Utilityx.SetCollider(this.transform, false);
		
		visible = false;
		
		gameObject.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
	}
	
	// ----------------------- Static stuff here --------------
	public static void Show(string name)
	{
		GameObject b = GameObject.Find(name);
		if(b != null)
		{
			UIButton button = b.GetComponent<UIButton>();
			
			if(button)
			{
				button.Show();
			}
			else
			{
				Debug.Log("Couldn't find button component on: " + name);
			}
		}
		else
		{
			Debug.Log("Couldn't find button named: " + name);
		}
	}
	public static void Hide(string name)
	{
		GameObject b = GameObject.Find(name);
		if(b != null)
		{
			UIButton button = b.GetComponent<UIButton>();
			
			if(button)
			{
				button.Hide(true);
			}
			else
			{
				Debug.Log("Couldn't find button component on: " + name);
			}
		}
		else
		{
			Debug.Log("Couldn't find button named: " + name);
		}
	}
	
	public static UIButton Find(string name)
	{
		GameObject b = GameObject.Find(name);
		if(b != null)
		{
			return b.GetComponent<UIButton>();
		}
		
		return null;
	}
	
	public static void ShowRecursively(Transform trans, bool enabled)
	{
		UIButton button = trans.GetComponent<UIButton>();
		
		if(button)
		{
			if(enabled)
			{
				button.Show();
			}
			else
			{
				button.Hide(true);
			}
		}
		
		foreach(Transform child in trans)
		{
			ShowRecursively(child, enabled);
		}
	}
}
