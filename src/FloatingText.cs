/*
 * Floating label that Awake hides and marks idle with a timer of -1. Spawn sets the text and
 * colour, shows it and turns it to face along the camera. Update then drifts it by moveVel, and
 * after fadeStart seconds fades the text and the optional gas-cap alpha over fadeLength, finally
 * destroying the object or only hiding its renderers.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour
{
	public bool updateDirection = true;
	public Color originalColor;
	public Vector3 moveVel;
	public TextMesh textMesh;
	public Renderer gasCapRenderer;
	public float fadeStart = 1.0f;
	public float fadeLength = 1.0f;
	public bool autoDestroy = true;

	private Vector3 screenPos;
	private Vector3 startPos;

  private float timer = 0.0f;
  private float fadeLengthRecip;
	
	void OnEnable ()
	{
		startPos = transform.localPosition;
	}

  void Awake ()
  {
    timer = -1.0f;
    textMesh.renderer.enabled = false;
    if (gasCapRenderer)
      gasCapRenderer.enabled = false;
  }

  public void Spawn (string text)
  {
    textMesh.text = text;
    // startPos is taken in OnEnable, so each Spawn restarts the drift from where the object sat
    // when it was enabled.
    transform.localPosition = startPos;

    textMesh.renderer.enabled = true;
    textMesh.renderer.material.color = originalColor;
    if (gasCapRenderer && !GameManager.i.MultiplayerGame)
    {
      gasCapRenderer.enabled = true;
      gasCapRenderer.material.color = originalColor;
    }

    timer = 0.0f;

    fadeLengthRecip = 1.0f / fadeLength;

    transform.LookAt(transform.position + Camera.main.transform.rotation * -Vector3.back,
                     Camera.main.transform.rotation * Vector3.up);
  }

  void Update ()
  {
    if (timer < 0.0f)
      return;

    timer += Time.deltaTime;

    transform.position += moveVel * Time.deltaTime;

    if (timer > fadeStart)
    {
      // Example: with fadeStart 1 and fadeLength 1, a timer of 1.5 gives scale 0.5 and half alpha;
      // after 2 seconds the scale is negative and the label ends.
      float scale = 1.0f - (timer - fadeStart) * fadeLengthRecip;
      textMesh.renderer.material.color = new Color(originalColor.r, originalColor.g, originalColor.b, originalColor.a * scale);
      if (gasCapRenderer)
        gasCapRenderer.material.color = textMesh.renderer.material.color;

      if (scale < 0.0f)
      {
        if (autoDestroy)
          Destroy(gameObject);
        else
        {
          textMesh.renderer.enabled = false;
          if (gasCapRenderer)
            gasCapRenderer.enabled = false;
        }
      }
    }
  }

}
