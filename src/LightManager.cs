/*
 * Applies ambientLightColor as the scene ambient light on Awake and after every level load.
 */
using UnityEngine;

public class LightManager : MonoBehaviour {
	public Color ambientLightColor = Colorx.Hex("C2C2C2");

	void Awake() {
		RenderSettings.ambientLight = ambientLightColor;
	}
	
	void OnLevelWasLoaded(){
		RenderSettings.ambientLight = ambientLightColor;
	}
	
}
