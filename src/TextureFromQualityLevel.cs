using UnityEngine;
using System;

[Serializable]
public class QualitySetting {
    public int minimumLevel;
    public string textureName;
}

/// <summary>
/// Swaps in a texture picked by quality level once, then removes itself.
/// </summary>
public class TextureFromQualityLevel : MonoBehaviour {

    public QualitySetting[] settings;
    public Renderer rend;

    void Awake() {
        QualitySetting setting = null;
        // Entries are checked in order and the last one whose minimumLevel the current level
        // reaches wins, so order matters.
        for (int i = 0; i < settings.Length; i++) {
            if (QualitySettings.GetQualityLevel() >= settings[i].minimumLevel) {
                setting = settings[i];
            }
        }

        if (setting != null) {
            rend.material.mainTexture = Resources.Load(setting.textureName) as Texture2D;
        }

        // Only needed once, so the component is removed after Awake.
        Destroy (this);
    }
}
