/*
 * Empty MonoBehaviour whose per-frame Update does nothing.
 */
using UnityEngine;

public class DebugUICamera : MonoBehaviour
{
    void Update ()
    {
	}
}
