/*
 * Turns this object's renderer on or off when a UIButton above it broadcasts ShowButton or
 * HideButton.
 */
using UnityEngine;

public class UIButtonChild : MonoBehaviour
{ 
	void ShowButton()
	{
		renderer.enabled = true;
	}
	
	void HideButton()
	{
		renderer.enabled = false;
	}
}
