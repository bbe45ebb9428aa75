/*
 * Puts the current mission's description on screen at Show and hides it visibleSeconds later; i
 * finds the instance lazily, and enabling or disabling the object sets or clears it.
 */
using UnityEngine;
using System.Collections;

public class ChallengesUI : UIScreen {

  private static ChallengesUI s_Instance = null;

  public TextMesh descriptionText;
  float visibleSeconds = 4;

  public static ChallengesUI i {
    get {
      if(s_Instance == null) {
        s_Instance = FindObjectOfType(typeof(ChallengesUI)) as ChallengesUI;
        if (s_Instance == null)
          Debug.Log("Error: There needs to be exactly one ChallengesUI in the scene.");
      }

      return s_Instance;
    }
  }

  public override void OnDisable() {
    s_Instance = null;
  }

  public override void OnEnable() {
    s_Instance = this;
  }

  /// <summary>
  /// Shown as a ride starts: the current mission, which stays up for visibleSeconds and then goes.
  /// </summary>
  public override void Show() {
    descriptionText.text = MissionManager.i.CurrentMission.description;
    base.Show();

    // Stopping the earlier timer first gives a repeated Show its full seconds, instead of being
    // hidden early by the previous call's wait.
    StopCoroutine("HideHelper");
    StartCoroutine("HideHelper");
  }

  IEnumerator HideHelper() {
    yield return new WaitForSeconds(visibleSeconds);
    Hide();
  }
}
