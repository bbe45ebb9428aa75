/*
 * Widens and heightens the object with its distance ahead of the main camera along z, scaled
 * between 5 and 50 units.
 */
using UnityEngine;

public class CarLight : MonoBehaviour
{
    Vector3 startScale = Vector3.zero;
    
    Rangef xScaleRange = new Rangef(0.6f, 2.2f);
    Rangef yScaleRange = new Rangef(1.0f, 2.0f);
    
    Rangef distanceRange = new Rangef(5.0f, 50.0f);

    Camera mainCamera;

    void OnEnable()
    {
        startScale = transform.localScale;
        mainCamera = Camera.main;
    }

    void LateUpdate()
    {
        float distance = transform.position.z - mainCamera.transform.position.z;
        // InverseLerp clamps to 0..1, so nearer than 5 units uses the low ends and past 50 the
        // high ends; 27.5 units gives 0.5.
        float amount = Mathf.InverseLerp(distanceRange.min, distanceRange.max, distance);
        transform.localScale = new Vector3(startScale.x * xScaleRange.Lerp(amount), startScale.y * yScaleRange.Lerp(amount), startScale.z); 
    }
}
