/*
 * Shows the player's boost count and tank fill level. Each frame it polls BoostManager and writes
 * to the text and to the bar's alpha texture offset only when a value has changed. Awake captures
 * the starting values along with the start position and scale, and Animate, ScaleUp and
 * ScaleDownHelper all measure from those. Show and Hide slide the panel in or out along x. ScaleUp
 * and ScaleDown switch an enlarged, jittering tank on and off, and the scaledUp flag lets a later
 * ScaleUp cut off a shrink that is still running.
 */
using UnityEngine;
using System.Collections;

public class BoostsUI : SingletonScript<BoostsUI> {
	
	public TextMesh boostText;
	public GameObject boostBar;
	public GameObject straps;
    public GameObject background;
    public TextMesh xText;

    public GameObject tank;
    float size;

    int boosts;
    Vector3 startScale;
    Vector3 startPos;
    Jitter tankJitter;
    bool scaledUp;

	void Awake () {		
		boosts = BoostManager.i.Boosts;
		boostText.text = boosts.ToString("n0");
        startScale = transform.localScale;
        startPos = transform.position;
        tankJitter = tank.GetComponent<Jitter>();
        size = BoostManager.i.CurrentBoostTankAmount;
        // The tank amount maps to the alpha texture's x offset: 0 gives 0.42, 1 gives -0.28 and
        // 0.5 gives 0.07. Update repeats the same formula whenever the amount changes.
        boostBar.renderer.material.SetTextureOffset("_AlphaTex",new Vector2(Mathf.Lerp(0.42f, -0.28f, size),0));
	}

	void Start () {
	}

    void Update() {
        // The cached copies mean the text is rebuilt and the material offset reset only on frames
        // where the value actually differs.
        if (boosts != BoostManager.i.Boosts) {
			boosts = BoostManager.i.Boosts;
            boostText.text = BoostManager.i.Boosts.ToString("n0");
        }
        if (size != BoostManager.i.CurrentBoostTankAmount) {
			size = BoostManager.i.CurrentBoostTankAmount;
            boostBar.renderer.material.SetTextureOffset("_AlphaTex",new Vector2(Mathf.Lerp(0.42f, -0.28f, size),0));
        }
    }
	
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
        boostText.gameObject.SetActive(true);
        xText.gameObject.SetActive(true);
		boostBar.gameObject.SetActive(true);
		background.gameObject.SetActive(true);
        straps.SetActive(true);
    }

	/// <summary>
	/// Passing false only slides the panel 2 units right over one second and leaves its parts
	/// active. Passing true deactivates them at once without moving anything.
	/// </summary>
	public void Hide (bool hideImmediately) {
		if (!hideImmediately) {
			StartCoroutine(Animate(0.0f, 2.0f));
		} else {
            boostText.gameObject.SetActive(false);
            xText.gameObject.SetActive(false);
            boostBar.gameObject.SetActive(false);
            background.gameObject.SetActive(false);
            straps.SetActive(false);
        }
    }

    public void ScaleUp() {
        transform.localScale = new Vector3(startScale.x*1.2f,startScale.y*1.2f,startScale.z);
        scaledUp = true;
        tankJitter.enabled = true;
    }

    public void ScaleDown () {
        StartCoroutine("ScaleDownHelper");
    }

    IEnumerator ScaleDownHelper () {
        float timer = 0;
        float length = .2f;
        scaledUp = false;
        tankJitter.enabled = false;

        while (timer < length)
        {   
            // A ScaleUp during the shrink sets scaledUp again, so this coroutine quits and leaves
            // the enlarged scale and jitter in place.
            if (scaledUp) {
                yield break;
            }
            float scale = Mathfx.Berp(1.2f, 1f, timer/length);
            transform.localScale = new Vector3(startScale.x*scale,startScale.y*scale,startScale.z);
            timer += Time.deltaTime;
            yield return null;
        }
        if (!scaledUp) {
            transform.localScale = startScale;
            tankJitter.enabled = false;
        }      

    }

    public void QuickJitter() {
        StartCoroutine("QuickJitterHelper");
    }

    IEnumerator QuickJitterHelper() {
        tankJitter.enabled = true;
        yield return new WaitForSeconds(.4f);
        tankJitter.enabled = false;
    }
}
