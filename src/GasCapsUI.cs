using UnityEngine;
using System.Collections;

/// <summary>
/// The gas caps wallet on the title screen: shows CharacterManager's gas caps, updated whenever
/// they change, and pops in and out with the menu.
/// </summary>
public class GasCapsUI : UIButton {

	private static GasCapsUI s_Instance = null;

	public static GasCapsUI i {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(GasCapsUI)) as GasCapsUI;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one GasCapsUI in the scene.");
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

	public TextMesh gasCapsText;

	int shownGasCaps = -1;

	void Update() {
		// Written only on a change, so the text mesh is not rebuilt every frame.
		if (shownGasCaps != CharacterManager.i.GasCaps) {
			shownGasCaps = CharacterManager.i.GasCaps;
			gasCapsText.text = shownGasCaps.ToString("n0");
		}
	}
}
