/*
 * Single on-screen notice made of text, a gas-cap icon and a black background. Awake caches each
 * renderer's material once so later colour writes reuse them, then hides everything. Show resets
 * the text position and colours and makes the parts visible; Update drifts the text by moveVel,
 * and after fadeStart fades all three over fadeLength before calling Hide.
 */
using UnityEngine;

public class FloatingTextUI : SingletonScript<FloatingTextUI>
{
	public float fadeStart = 1.0f;
	public float fadeLength = 1.0f;
  public TextMesh textMesh;
  public Renderer gasCapRenderer;
  public Renderer backgroundRenderer;
	public Color originalColor;
	public Vector3 moveVel;
	
	private Vector3 screenPos;
	private Vector3 startPos;
	private float timer = 0.0f;
	private float fadeLengthRecip;
  private Material textMeshMaterial;
  private Material gasCapMaterial;
  private Material backgroundMaterial;

  bool visible = false;
	
	void Awake ()
	{
    startPos = textMesh.transform.localPosition;
    textMeshMaterial = textMesh.renderer.material;
    gasCapMaterial = gasCapRenderer.material;
    backgroundMaterial = backgroundRenderer.material;
    timer = -1.0f;
    Hide();
	}

  public void Show (string text)
  {
    textMesh.text = text;
    textMesh.transform.localPosition = startPos;

    textMesh.renderer.enabled = true;
    textMeshMaterial.color = originalColor;
    // In multiplayer games the gas cap stays hidden, though Update still writes its colour.
    if (!GameManager.i.MultiplayerGame)
    {
      gasCapRenderer.enabled = true;
      gasCapMaterial.color = originalColor;
    }

    backgroundRenderer.enabled = true;
    backgroundMaterial.color = Color.black;

    timer = 0.0f;

    fadeLengthRecip = 1.0f / fadeLength;

    visible = true;
  }

  public void Hide ()
  {
    visible = false;
    textMesh.renderer.enabled = false;
    gasCapRenderer.enabled = false;
    backgroundRenderer.enabled = false;
  }

  void Update ()
  {
    if (!visible)
      return;

    timer += Time.deltaTime;

    textMesh.transform.position += moveVel * Time.deltaTime;

    if (timer > fadeStart)
    {
      float scale = 1.0f - (timer - fadeStart) * fadeLengthRecip;
      textMeshMaterial.color = new Color(originalColor.r, originalColor.g, originalColor.b, originalColor.a * scale);
      // The background alpha is the raw scale, so it fades from fully opaque black whatever
      // originalColor's alpha is.
      backgroundMaterial.color = new Color(0.0f,0.0f,0.0f,scale);
      gasCapMaterial.color = textMeshMaterial.color;
      if (scale < 0.0f)
        Hide();
    }
  }

}
