using UnityEngine;
using System.Collections;

/// <summary>
/// The title screen's heart button, shown with the other corner buttons once the main menu is up;
/// its press goes to its target.
/// </summary>
public class HeartButtonUI : UIButton {

	private static HeartButtonUI s_Instance = null;

	public static HeartButtonUI i {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(HeartButtonUI)) as HeartButtonUI;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one HeartButtonUI in the scene.");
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
