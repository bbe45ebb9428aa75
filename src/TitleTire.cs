/*
 * Makes a title-screen tire bounce when tapped. An input-polling coroutine runs while the object
 * is enabled and raycasts each press against layer 0. If that ray hit this tire, it starts a
 * half-second pulse from 1.5 times its scale back down.
 */
using UnityEngine;
using System.Collections;

public class TitleTire : MonoBehaviour {

    public AudioCrumb bumpCrumb;
    Vector3 startScale;

    void OnEnable () {
        StartCoroutine("HandleInput");
    }

    void OnDisable() {
        // The loop was started by name, so stopping it by name ends it, and re-enabling the object
        // does not stack a second loop.
        StopCoroutine("HandleInput");
    }

    
    bool Raycast(Vector3 pos, int layerNum, out RaycastHit hitDetails) {
        Ray testRay = Camera.main.ScreenPointToRay(pos);
        LayerMask layerMask = 1 << layerNum;
        return Physics.Raycast(testRay, out hitDetails, Mathf.Infinity, layerMask);
    }

    IEnumerator HandleInput () {
        while (true) {
            while ( ! Inputx.InputDown()) {
                yield return null;
            }

            if (Inputx.InputDown()) {
                RaycastHit hitDetails;
                bool hit = Raycast (Inputx.InputPosition(), 0, out hitDetails);
                if (hit) {              
                
                    // Only a tap on this tire starts its bounce.
                    if (hitDetails.collider.gameObject.GetComponent(typeof(TitleTire)) as TitleTire == this) {
                        StartCoroutine("TouchTire");
                        // Waiting half a second after a hit lets the pulse finish before another
                        // tap counts.
                        yield return new WaitForSeconds(.5f);
                    }
                }

                yield return null;
            }
            
            // Holding the input does nothing more, because the loop waits for release before the
            // next press.
            while (Inputx.InputDown()) {
                yield return null;
            }
        }
    }

    IEnumerator TouchTire () {
        float timer = 0;
        float length = .5f;
        startScale = transform.localScale;
        bumpCrumb.Play();
        while (timer < length)
        {
            float scale = Mathfx.Berp(1.5f, 1f, timer/length);
            transform.localScale = new Vector3(startScale.x*scale,startScale.y*scale,startScale.z*scale);
            timer += Time.deltaTime;
            yield return null;
        }
        transform.localScale = startScale;
    }
}
