using UnityEngine;

public class ChallengeUI : UIScreen {

  private static ChallengeUI s_Instance = null;

  public ChallengeUI() {}
  public static ChallengeUI i {
    get {
      if(s_Instance == null) {
        // Falls back to a scene search when no instance has enabled itself yet; the result stays
        // null if none exists.
        s_Instance = FindObjectOfType(typeof(ChallengeUI)) as ChallengeUI;
        if (s_Instance == null)
          Debug.Log("Error: There needs to be exactly one ChallengeUI in the scene.");
      }

      return s_Instance;
    }
  }

  public override void OnDisable() {
    // Cleared so a disabled screen is never returned; the next access searches the scene again.
    s_Instance = null;
  }

  public override void OnEnable() {
    s_Instance = this;
  }

}
