/*
 * A button that switches between textureAlt and its first texture each time a click completes; a
 * release off the button leaves the state unchanged.
 */
using UnityEngine;

public class UIToggleButton : UIButton
{
	public Texture2D textureAlt;
	
	bool toggled;
	
	public override void InputDown()
	{
		base.InputDown();
	}
	public override void InputUp(bool finished)
	{
		base.InputUp(finished);
		
		if(!finished)
		{
			return;
		}
		
		Toggle();
	}
	
	public void Toggle()
	{
		toggled = !toggled;
		
		if(toggled)
		{
			renderer.material.mainTexture = textureAlt;
		}
		else
		{
			renderer.material.mainTexture = textures[0];
		}
	}
}
