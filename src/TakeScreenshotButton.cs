/*
 * When its handler runs, takes a screenshot, hides its own button, and sends an analytics event
 * with the player's gas caps, boosts, unclaimed achievement count and selected rider with skins.
 */
using UnityEngine;
using System.Collections.Generic;

public class TakeScreenshotButton : MonoBehaviour {
	UIButton button;

	/// <summary>
	/// Caches the UIButton on this GameObject, so TakeScreenshot depends on Awake having run first.
	/// </summary>
	void Awake () {
		button = gameObject.GetComponent<UIButton>();
	}
	
	void TakeScreenshot(){
		ScreenshotManager.i.TakeScreenshot(false);
		// Hides this button right after the screenshot request.
		button.Hide(true);
		
		Dictionary<string, string> eventTracking = new Dictionary<string, string>();
		eventTracking["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
		eventTracking["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		eventTracking["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
		eventTracking["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
		eventTracking["Boosts"] = BoostManager.i.Boosts.ToString();
		eventTracking["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
		
		Analytics.TrackEvent("Take Picture Pressed", eventTracking);
	}
}
