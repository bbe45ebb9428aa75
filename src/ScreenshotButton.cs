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

	Vector3 startUpScale;

	void OnDisable() {
		s_Instance = null;
	}

	void OnEnable() {
		s_Instance = this;
		startUpScale = transform.localScale;
	}

	/// <summary>
	/// Shows the button and pops it in from a hundredth of its size.
	/// </summary>
	override public void Show() {
		StopCoroutine("BerpIn");

		base.Show();

		StartCoroutine("BerpIn");
	}

	/// <summary>
	/// Always hides at once, whatever the argument says.
	/// </summary>
	override public void Hide(bool immediately = true) {
		transform.localScale = startUpScale;
		base.Hide(true);
	}

	public TextMesh noteText;

	/// <summary>
	/// Called once the ride's medical bill has been added to the saved total.
	/// </summary>
	public void UpdateNote() {
		noteText.text = "Total Medical Costs: $" + PlayerPrefs.GetInt("totalmedicalcosts").ToString("n0");
	}

	IEnumerator BerpIn() {
		float timer = 0f;
		float length = 0.5f;
		Vector3 startScale = startUpScale * 0.01f;

		while (timer < length) {
			transform.localScale = Vector3x.Berp(startScale, startUpScale, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}

		transform.localScale = startUpScale;
	}
}
