/*
 * Shows the player's speed with a needle and a number that both ease toward the motorcycle's
 * visible speed. The number turns red above 85% of Motorcycle.MaxSpeed. With no player, the last
 * speed is kept and the display keeps settling toward it. Show and Hide slide the gauge in and out
 * along x.
 */
using UnityEngine;
using System.Collections;

public class Speedometer : MonoBehaviour {

	float speed = 55f;
    float displaySpeed = 55f;
	public GameObject background;
	public Transform needleTransform;
    public TextMesh speedText;
    bool redText = false;
    Vector3 startPos;

	void Awake () {
		startPos = transform.position;
	}
    
	void Update () {
		if (GameManager.i.Player) {
            var player = GameManager.i.Player;
            speed = player.VisibleSpeed();

            // The colour is written only when speed crosses the threshold, tracked by redText,
            // rather than on every frame.
            if (player.Speed > Motorcycle.MaxSpeed * .85f) {
                if (!redText) {
                    speedText.renderer.material.color = new Color(1,0.1f,0.1f,1);
                    redText = true;
                }
            } else {

                if (redText) {
                    speedText.renderer.material.color = new Color(1,1,1,1);
                    redText = false;
                }
            }
        }
		// The displayed speed moves at most 80 units per second toward the real one, so sudden
		// jumps sweep the needle instead of snapping it.
		displaySpeed = Mathf.MoveTowards(displaySpeed,speed, Time.smoothDeltaTime * 80f);
        if ( ((int)displaySpeed).ToString() != speedText.text) {
            speedText.text = ((int)displaySpeed).ToString();
        }
        // Speeds from 22 to 170 map to -120 to 140 degrees. At 96 the fraction is 0.5 and the
        // angle is 10, and a wobble grows with speed up to plus or minus 3 degrees at rate 15.
        float c = Mathf.InverseLerp(22,170, displaySpeed);
        float angle = Mathf.Lerp (-120,140, c);
        needleTransform.localRotation = Quaternion.Euler(0,0,-angle + Mathfx.PingPong(Mathf.Lerp(0,-3,c), Mathf.Lerp(0,3,c), Time.timeSinceLevelLoad*Mathf.Lerp(0,15,c)));

	}

	/// <summary>
	/// Slides along x from start+inOffset to start+outOffset in 1 s, then snaps to the end value;
	/// start is where the speedometer was placed, so each slide ends at the same spots.
	/// </summary>
	IEnumerator Animate (float inOffset, float outOffset) {
		float timer = 0.0f;
		float length = 1.0f;
		
		while (timer < length) {
			transform.position = new Vector3( Mathfx.Berp(startPos.x + inOffset, startPos.x + outOffset, timer/length), startPos.y, startPos.z);
			timer += Time.deltaTime;
			yield return null;
		}
		
		transform.position = new Vector3(startPos.x + outOffset, startPos.y, startPos.z);
	}

	public void Show () {
		StartCoroutine(Animate(2.0f, 0.0f));
		background.SetActive(true);
		needleTransform.gameObject.SetActive(true);
        speedText.gameObject.SetActive(true);
    }

	public void Hide (bool hideImmediately) {
		if (!hideImmediately) {
			StartCoroutine(Animate(0.0f, 2.0f));
		} else {
			background.SetActive(false);
			needleTransform.gameObject.SetActive(false);
            speedText.gameObject.SetActive(false);
        }
    }
}
