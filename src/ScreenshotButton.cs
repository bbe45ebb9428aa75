using UnityEngine;
using System.Collections;

/// <summary>
/// The crash photo on the end screen of a single-player ride, with a note written under it: the
/// medical costs of every crash so far.
/// </summary>
public class ScreenshotButton : UIButton {

	private static ScreenshotButton s_Instance = null;

	public static ScreenshotButton i {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(ScreenshotButton)) as ScreenshotButton;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one ScreenshotButton in the scene.");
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

	public TextMesh noteText;

	/// <summary>
	/// Called once the ride's medical bill has been added to the saved total.
	/// </summary>
	public void UpdateNote() {
		noteText.text = "Total Medical Costs: $" + PlayerPrefs.GetInt("totalmedicalcosts").ToString("n0");
	}
}
