/*
 * Shows the mission level, the three sublevel icons and the current mission's text, and animates
 * moving on from a finished mission. ShowCompleted starts a coroutine that reads MissionManager,
 * tells it to advance, then waits for DonePressed before swapping the icons and text to the new
 * mission. A second press fades everything out and hides the screen. The local UpdateUI reads the
 * manager's level, sublevel and mission each time it runs, so what it shows depends on whether the
 * manager has advanced yet.
 */
using UnityEngine;
using System.Collections;

public class MissionsScreen : UIScreen {
  public Transform entryTemplateTransform;
  public CCText levelText;

  public Renderer[] levelIcons;
  public Transform sunburstTransform;

  public UIButton continueButton;

  public Texture2D unfinishedTex;
  public Texture2D finishedTex;

  private float centerYPos;
  private bool clicking = false;

  private Camera uiCamera;
  private Rangef fadeOutRange = new Rangef(0.45f, 0.85f);

  private Color dimColor = new Color(0.7f, 0.7f, 0.7f, 1);
  private Transform currentSublevelTransform;
  private bool continuePressed;

  private static MissionsScreen s_Instance = null;

  /// <summary>
  /// Returns the instance set in OnEnable; if none is set, it searches the scene, logging an error
  /// and returning null when nothing is found.
  /// </summary>
  public static MissionsScreen i {
    get {
      if(s_Instance == null) {
        s_Instance = FindObjectOfType(typeof(MissionsScreen)) as MissionsScreen;
          if (s_Instance == null)
            Debug.Log("Error: There needs to be exactly one MissionsScreen in the scene.");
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

  public override void Awake() {
    base.Awake();
  }

  void Start() {
    uiCamera = GameObject.FindWithTag("UICamera").camera;
  }

  /// <summary>
  /// Dims all three icons to half scale, then brightens and enlarges the one for CurrentSublevel (1
  /// to 3, so index 0 to 2) and remembers its transform for the completion animation.
  /// </summary>
  void UpdateUI(Mission mission = null) {
    if(mission == null) {
      mission = MissionManager.i.CurrentMission;
    }

    levelText.Text = "Level " + MissionManager.i.CurrentLevel;
    entryTemplateTransform.Find("Line 1").GetComponent<CCText>().Text = mission.description;

    levelIcons[0].material.color = dimColor;
    levelIcons[0].transform.localScale = Vector3.one * 0.5f;
    levelIcons[1].material.color = dimColor;
    levelIcons[1].transform.localScale = Vector3.one * 0.5f;
    levelIcons[2].material.color = dimColor;
    levelIcons[2].transform.localScale = Vector3.one * 0.5f;

    currentSublevelTransform = levelIcons[MissionManager.i.CurrentSublevel - 1].transform;
    levelIcons[MissionManager.i.CurrentSublevel - 1].material.color = Color.white;
    levelIcons[MissionManager.i.CurrentSublevel - 1].transform.localScale = Vector3.one * 0.66f;
  }

  /// <summary>
  /// Fully transparent above fadeOutRange.max, opaque white below min, and in between the alpha is
  /// one minus the range's InverseLerp of y.
  /// </summary>
  Color ColorForDist(float y) {
    if(y > fadeOutRange.max)
      return new Color(1,1,1, 0);
    else if(y < fadeOutRange.min)
      return Color.white;

    return new Color(1, 1, 1, (1f-fadeOutRange.InverseLerp(y)));
  }

  /// <summary>
  /// Places the screen above center, slides it down, shows the second text line and keeps the
  /// continue button hidden.
  /// </summary>
  public void ShowTop() {
    base.Show();

    transform.localPosition = new Vector3(transform.localPosition.x, 0.55f, transform.localPosition.z);
    SlideIn.SlideInTransform(transform, 0.28f, Vector3.up * 0.3f);

    entryTemplateTransform.Find("Line 2").renderer.enabled = true;
    continueButton.Hide(true);
  }

  public void ShowCenter() {
    base.Show();

    transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
    BerpIn berp = BerpIn.BerpInTransform(transform, 0.4f, 0.4f);
    berp.scaleZ = false;

    entryTemplateTransform.Find("Line 2").renderer.enabled = false;
  }

  public Coroutine ShowCompleted(bool top) {
    return StartCoroutine(ShowCompletedHelper(top));
  }

  IEnumerator ShowCompletedHelper(bool top) {
    // Cleared first so that an earlier press does not skip the wait below.
    continuePressed = false;
    UpdateUI();
    ShowCenter();
    entryTemplateTransform.Find("Line 2").GetComponent<Renderer>().enabled = false;

    yield return new WaitForSeconds(2f);
    // The manager moves to the next sublevel here, but currentSublevelTransform still holds the
    // old icon, so finishedTex marks the sublevel just finished.
    MissionManager.i.UpdateUI();
    currentSublevelTransform.renderer.material.mainTexture = finishedTex;
    BerpIn berp = BerpIn.BerpInTransform(currentSublevelTransform, 0.4f, 1.3f);
    berp.scaleZ = false;

    // Holds until DonePressed sets the flag.
    while(!continuePressed)
      yield return null;

    continueButton.Hide(true);

    // Slide and fade old text out
    SlideOut.SlideOutTransform(entryTemplateTransform.Find("Line 1").transform, 0.8f, Vector3.up*0.5f);
    FadeOut.FadeOutTransform(entryTemplateTransform.Find("Line 1").transform, 0.4f);

    yield return new WaitForSeconds(0.4f);

    // Change at midpoint
    var oldLevelTrans = currentSublevelTransform;
    FadeColor.FadeTransform(oldLevelTrans, 0.4f, Color.white, dimColor);
    BerpTo.BerpToTransform(oldLevelTrans, 0.4f, Vector3.one*0.5f);

    // Uses the manager's advanced sublevel; after sublevel 3 it wraps to 1, so icon 0 lights up.
    var newLevelTrans = levelIcons[MissionManager.i.CurrentSublevel - 1].transform;
    FadeColor.FadeTransform(newLevelTrans, 0.4f, dimColor, Color.white);
    BerpTo.BerpToTransform(newLevelTrans, 0.4f, Vector3.one*0.66f);

    yield return new WaitForSeconds(0.5f);
    // Now writes the new mission's text and level and settles the icons at their final colors and
    // scales.
    UpdateUI();

    // Slide and fade new text in
    SlideIn.SlideInTransform(entryTemplateTransform.Find("Line 1").transform, 0.8f, Vector3.up*-0.5f);
    FadeIn.FadeInTransform(entryTemplateTransform.Find("Line 1").transform, 0.4f);
    yield return new WaitForSeconds(0.5f);

    continueButton.Show();
    SlideIn.SlideInTransform(continueButton.transform, 0.28f, Vector3.up * -0.3f);

    // Cleared again so the first press cannot also satisfy this second wait.
    continuePressed = false;
    while(!continuePressed) {
      yield return null;
    }

    HideUp();

    // Lets the 0.7 second fades from HideUp finish before the screen is hidden.
    yield return new WaitForSeconds(0.7f);
    Hide();
  }

  void HideUp() {
    FadeOut.FadeOutChildren(entryTemplateTransform, 0.7f, 0f);
    FadeOut.FadeOutTransform(levelText.transform, 0.7f);
    FadeOut.FadeOutChildren(levelText.transform, 0.7f, 0f);
    FadeOut.FadeOutChildren(continueButton.transform, 0.7f, 0f);
    FadeOut.FadeOutTransform(sunburstTransform, 0.7f);
  }

  /// <summary>
  /// Sets the flag that both waits in ShowCompletedHelper poll each frame.
  /// </summary>
  void DonePressed() {
    continuePressed = true;
  }

  public override void Hide() {
    StopCoroutine("ShowHelper");
    base.Hide();
  }
}
