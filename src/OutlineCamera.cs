using UnityEngine;

/// <summary>
/// Holds no behaviour; only its type is there to be attached or looked up.
/// </summary>
public class OutlineCamera : MonoBehaviour {
}
