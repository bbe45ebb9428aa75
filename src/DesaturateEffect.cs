/*
 * Camera image effect that draws each rendered frame through a material built from
 * desaturateShader, with saturationAmount passed to the shader as _Saturation. OnEnable turns the
 * component off on platforms without image effects, render textures or depth render textures.
 * CheckResources builds the material lazily in OnRenderImage and reuses it while its shader
 * matches; OnDisable destroys it. When no material can be made, the frame is copied through
 * unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class DesaturateEffect : MonoBehaviour
{
    public Shader desaturateShader = null;
    Material desaturateMaterial = null;

    public float saturationAmount = 0.9f;

    void OnEnable ()
	{
    CheckSupport(true);
	}

  void OnDisable ()
	{
    if (desaturateMaterial)
    {
      // The material was made with DontSave, so it is destroyed explicitly here; clearing the
      // field makes the next CheckResources build a fresh one.
      DestroyImmediate(desaturateMaterial);
      desaturateMaterial = null;
    }
	}

  /// <summary>
  /// Returns m2Create unchanged when it already uses s. Otherwise it makes a new DontSave material,
  /// or returns null with a warning when s is missing or unsupported; the old material is not
  /// destroyed here.
  /// </summary>
  public Material CheckShaderAndCreateMaterial (Shader s, Material m2Create)
  {
    if (m2Create && m2Create.shader == s)
      return m2Create;

    if (!s)
    { 
      Debug.LogWarning("PostEffects: missing shader for " + this.ToString());
      return null;
    }
    if (!s.isSupported)
    {
      Debug.LogWarning("The shader " + s.ToString() + " is not supported");
      return null;
    }

    m2Create = new Material(s);
    if (m2Create)
    {
      m2Create.hideFlags = HideFlags.DontSave;
    }
    return m2Create;
  }

  public void CheckSupport (bool needDepth)
  {
    if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures)
    {
      Debug.Log("Disabling image effect as this platform doesn't support any");
      enabled = false;
    }

    if (needDepth && !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth))
    {
      Debug.Log("Disabling image effect as depth textures are not supported on this platform.");
      enabled = false;
    }
  }
    
  void ReportAutoDisable ()
  {
    Debug.LogWarning("The image effect " + this.ToString() + " has been disabled as it's not supported on the current platform.");
  }

  /// <summary>
  /// Reports false when no material could be made, so OnRenderImage falls back to a plain Blit.
  /// </summary>
  bool CheckResources ()
  {
    desaturateMaterial = CheckShaderAndCreateMaterial(desaturateShader, desaturateMaterial);
    return desaturateMaterial;
  }

  // Called by camera
  void OnRenderImage (RenderTexture source, RenderTexture destination)
  {
    if (CheckResources() == false)
    {
      Graphics.Blit(source, destination);
      return;
    }
    desaturateMaterial.SetFloat("_Saturation", saturationAmount);
    Graphics.Blit(source, destination, desaturateMaterial, 0);
  }
}
