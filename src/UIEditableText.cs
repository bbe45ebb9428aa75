/*
 * A tappable TextMesh that opens the touch-screen keyboard, copies typed text into the mesh while
 * typing, and sends the final text to target under messageName when the keyboard closes.
 * HandleInput detects taps by raycasting from RaycastCamera against the object's layer, and
 * InputTextHelper runs the keyboard session.
 */
using UnityEngine;
using System.Collections;

public class UIEditableText : MonoBehaviour
{
	public GameObject target;
	public string messageName;
	
	bool inputtingText;
	bool editable = true;
    TextMesh textMesh;

	Camera raycastCamera;
	
	public bool Editable
	{
		get { return editable; } 
		set
		{
			editable = value;
			
			if(editable)
			{
				StartCoroutine("HandleInput");
			}
			else
			{
				// Stopping all coroutines also ends an open keyboard helper before it sends its
				// message, which is why inputtingText is reset here.
				StopAllCoroutines();
				inputtingText = false;
			}
		}
	}
	
	public Camera RaycastCamera
	{
		get { return raycastCamera; }
		set { raycastCamera = value; }
	}
	
	void Awake()
	{
		raycastCamera = GameObject.FindWithTag("UICamera").camera;
		
		textMesh = GetComponent<TextMesh>();
	}

	IEnumerator HandleInput()
	{
		yield return new WaitForSeconds(0.3f);
		
		while(true)
		{
			// Wait until the player first presses us
			while(!Inputx.InputDown() || !editable)
			{
				yield return null;
			}
			
			if(Inputx.InputDown())
			{
				Ray touchRay = raycastCamera.ScreenPointToRay(Inputx.InputPosition());
				
				LayerMask layerMask = 1 << gameObject.layer;
				
				RaycastHit hitDetails;	
				if(Physics.Raycast(touchRay, out hitDetails, float.PositiveInfinity, layerMask))
				{
					if(hitDetails.transform.gameObject == this.gameObject)
					{
						// This fires on the press frame; the loop below then waits for release, so
						// one held press opens the keyboard only once.
						InputUp(true);
					}
				}
				
				yield return null;
			}
			
			while(Inputx.InputDown())
			{
				yield return null;
			}
		}
	}
	
	public virtual void Show()
	{
		StartCoroutine("HandleInput");
		Screenx.SetVisibility(this.transform, true);
		collider.enabled = true;
	}
	
	public virtual void Hide()
	{
		StopCoroutine("HandleInput");
		Screenx.SetVisibility(this.transform, false);
		collider.enabled = false;
	}
	
	void InputUp(bool finished)
	{
		// A tap while the keyboard is open does not start a second session.
		if(!inputtingText)
		{
			StartCoroutine(InputTextHelper());
		}
	}
	
	IEnumerator InputTextHelper()
	{
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(textMesh.text, TouchScreenKeyboardType.ASCIICapable);
		
		inputtingText = true;
		
		while(keyboard.active)
		{
			// The displayed text is capped at 15 characters: typing 20 shows the first 15, while
			// keyboard.text keeps all 20.
			if(keyboard.text.Length <= 15)
			{
				textMesh.text = keyboard.text;
			}
			else
			{
				textMesh.text = keyboard.text.Substring(0, 15);
			}
			
			yield return new WaitForSeconds(0.05f);
		}
		
		if(target != null)
		{
			target.SendMessage(messageName, textMesh.text, SendMessageOptions.RequireReceiver);
		}
		
		inputtingText = false;
	}
}
