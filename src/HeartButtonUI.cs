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
