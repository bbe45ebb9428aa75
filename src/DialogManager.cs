/*
 * Static helpers that instantiate one of four dialog prefabs held by the scene's DialogManager
 * instance. Each fills in the title, body and button labels and returns the dialog, so the caller
 * can then register button handlers with SetEvent. Dialog shows itself in Start, which runs after
 * these texts are set.
 */
using UnityEngine;

public class DialogManager : SingletonScript<DialogManager> {
	
	public Dialog oneButtonDialogPrefab;
	public Dialog twoButtonDialogPrefab;
	public Dialog threeButtonDialogPrefab;
	public Dialog fourButtonDialogPrefab;
	
	/// <summary>
	/// Set and cleared by Dialog's OnEnable and OnDisable as a single flag, not a count of open
	/// dialogs.
	/// </summary>
	public static bool visible = false;
	
	public static Dialog ShowOneButtonDialog(string title, string bodyText, string button1Message) {
		var dialog = Script.Instantiate<Dialog>(DialogManager.i.oneButtonDialogPrefab);
		
		dialog.titleText.text = title;
		dialog.bodyText.text = bodyText;
		dialog.buttonText[0].text = button1Message;
		
		return dialog;
	}
	
	public static Dialog ShowTwoButtonDialog(string title, string bodyText, string button1Message, string button2Message) {
		
		var dialog = Script.Instantiate<Dialog>(DialogManager.i.twoButtonDialogPrefab);

		dialog.titleText.text = title;
		dialog.bodyText.text = bodyText;
		dialog.buttonText[0].text = button1Message;
		dialog.buttonText[1].text = button2Message;
		
		return dialog;
	}

	/// <summary>
	/// The three- and four-button variants take no body text and leave the prefab's bodyText as it
	/// is. Every buttonText index used here must exist in the prefab's array.
	/// </summary>
	public static Dialog ShowThreeButtonDialog(string title, string button1Message, string button2Message, string button3Message) {
		
		var dialog = Script.Instantiate<Dialog>(DialogManager.i.threeButtonDialogPrefab);
		
		dialog.titleText.text = title;
		dialog.buttonText[0].text = button1Message;
		dialog.buttonText[1].text = button2Message;
		dialog.buttonText[2].text = button3Message;
		
		return dialog;
	}

	public static Dialog ShowFourButtonDialog(string title, string button1Message, string button2Message, string button3Message, string button4Message) {
		
		var dialog = Script.Instantiate<Dialog>(DialogManager.i.fourButtonDialogPrefab);

		dialog.titleText.text = title;
		dialog.buttonText[0].text = button1Message;
		dialog.buttonText[1].text = button2Message;
		dialog.buttonText[2].text = button3Message;
		dialog.buttonText[3].text = button4Message;
		
		return dialog;
	}
}
