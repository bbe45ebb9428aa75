/*
 * Turns a prefab into a modal dialog: while enabled it sets DialogManager.visible and enables
 * GameCamera's input blocker. Each button press arriving as ButtonPressed is forwarded to the
 * target that SetEvent registered under that button's object name.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dialog : MonoBehaviour {
	
	public class ButtonEvent {
		public GameObject target;
		public string messageName;
		public ButtonEvent(GameObject t, string m) {
			target = t;
			messageName = m;
		}
	}
	
	public TextMesh titleText;
	public TextMesh bodyText;
	public TextMesh[] buttonText;
	
	Dictionary<string, ButtonEvent> buttonEventsDict;

	void OnEnable() {
		// The dictionary is created here rather than at declaration, so each enable starts with no
		// events. SetEvent works only after OnEnable has run, which Instantiate of an active
		// prefab provides.
		buttonEventsDict = new Dictionary<string, ButtonEvent>();
		DialogManager.visible = true;
		
		GameCamera.i.inputBlocker.enabled = true;
	}
	
	void OnDisable() {
		DialogManager.visible = false;
		
		GameCamera.i.inputBlocker.enabled = false;
	}
	
	void Start() {
		Show();
	}
	
	public virtual void Show() {
		
		var renderers = GetComponentsInChildren<Renderer>();
		var buttons = GetComponentsInChildren<UIButton>();
		
		foreach(Renderer r in renderers) {
			r.enabled = true;
		}
		
		foreach(UIButton b in buttons) {
			b.Show();
		}
	}
	
	public void Close() {
		Destroy(gameObject);
	}
	
	public void SetEvent(string buttonName, GameObject target, string messageName) {
		// This is an indexer assignment, so a second call for the same button name replaces the
		// earlier event.
		buttonEventsDict[buttonName] = new ButtonEvent(target, messageName);
	}
	
	// callback
	void ButtonPressed(UIButton button) {
		// Events are looked up by GameObject name, so names given to SetEvent must match the
		// button objects exactly; the dialog itself is passed to the handler.
		string buttonName = button.gameObject.name;
		if (buttonEventsDict.ContainsKey(buttonName)) {
			var entry = buttonEventsDict[buttonName];
			entry.target.SendMessage(entry.messageName, this);
		}
		else {
			Debug.Log("No event setup for button: "+buttonName);
		}
	}
}
