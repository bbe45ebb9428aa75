/*
 * Shakes the object's local rotation around its rotation at Start, using smooth noise scaled by a
 * magnitude that Add raises and each late update decays. It disables itself once the magnitude
 * drops below zero. The static instance is set on enable, cleared on disable and looked up in the
 * scene when empty.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public Vector3 angularRange = new Vector3(5.0f, 5.0f, 5.0f);
    public float noiseSpeed = 5.0f;
    
    Quaternion startLocalRotation;
    Transform myTransform;
    float magnitude;
    float quellRate = 5.0f;
    
    private static CameraShake s_Instance = null;
    public static CameraShake instance
    {
        get
        {
            if( s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(CameraShake)) as CameraShake;
                if (s_Instance == null)
                    Debug.Log ("Error: There needs to be exactly one CameraShake in the scene.");
            }
            return s_Instance;
        }
    }

    void OnDisable()
    {
        s_Instance = null;
    }

    void OnEnable()
    {
        s_Instance = this;
    }

    void Start()
    {
        myTransform = transform;
        startLocalRotation = myTransform.localRotation;
    }

    public void Add(float amount)
    {
        // Negative amounts add nothing; enabling restarts the decay after the shake had settled.
        magnitude += Mathf.Max(amount, 0f);
        enabled = true;
    }

    void LateUpdate()
    {
        // Lerping toward -0.1 rather than 0 lets the magnitude actually cross zero; at 60 fps each
        // frame covers about 8% of the remaining gap.
        magnitude = Mathf.Lerp(magnitude, -0.1f, Time.deltaTime * quellRate);
        if (magnitude < 0f)
        {
            magnitude = 0f;
            enabled = false;
            return;
        }
        
        Vector3 angle = SmoothRandom.GetVector3(noiseSpeed);
        // Subtracting 0.5 centres the noise: with magnitude 1, a noise value of 0.75 on x gives
        // 0.25 × 10 = 2.5 degrees.
        angle -= new Vector3(0.5f, 0.5f, 0.5f);
        angle = Vector3.Scale(angle, angularRange * 2.0f * magnitude);
        
        myTransform.localRotation = startLocalRotation;
        myTransform.Rotate(angle);
    }
}
