/*
 * After a 0.1 s delay, checks every 0.3 s where the sign stands relative to the main camera. It
 * hides the sign once the camera has passed it in z or it lies more than 410 units away, and shows
 * it otherwise.
 */
using UnityEngine;
using System.Collections;

public class Sign : MonoBehaviour {
    public Sign() {
        
    }

    void Start () {
        StartCoroutine(CullHelper());
    }
    
    IEnumerator CullHelper() {
        yield return new WaitForSeconds(0.1f);
        while (true) {
            float cameraPos = Camera.main.transform.position.z;
            
            float distance = Mathf.Abs(transform.position.z - cameraPos);
            if (distance > 410 || cameraPos > transform.position.z) {
                Screenx.SetVisibility(transform, false);
            } else {
                Screenx.SetVisibility(transform, true);
            }
            yield return new WaitForSeconds(0.3f);
        }
    }
}
