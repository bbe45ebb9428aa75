using UnityEngine;
using System.Collections;

/// <summary>
/// The title screen's Facebook button; its press goes to its target (TitleManager's
/// FacebookButtonPressed).
/// </summary>
public class FacebookButtonUI : UIButton {

	private static FacebookButtonUI s_Instance = null;

	public static FacebookButtonUI i {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(FacebookButtonUI)) as FacebookButtonUI;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one FacebookButtonUI in the scene.");
			}
			return s_Instance;
		}
	}

	void OnDisable() {
		s_Instance = null;
	}

	void OnEnable() {
		s_Instance = this;
	}

	/// <summary>
	/// Shows the button and pops it in from a hundredth of its size.
	/// </summary>
	override public void Show() {
		base.Show();

		BerpIn.RestartBerpIn(transform, 0.5f, 0.01f);
	}

	/// <summary>
	/// Always hides at once, whatever the argument says, and at full scale even mid pop-in.
	/// </summary>
	override public void Hide(bool immediately = true) {
		BerpIn.StopBerpIn(transform);
		base.Hide(true);
	}
}
