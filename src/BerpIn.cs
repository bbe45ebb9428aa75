using UnityEngine;
using System.Collections;

/// <summary>
/// Scales from startScale times the current scale up to the full scale over length seconds, then
/// removes itself.
/// </summary>
public class BerpIn : MonoBehaviour
{
    public float length = 1.0f;
    public float startScale = 0.01f;

    public bool scaleX = true;
    public bool scaleY = true;
	public bool scaleZ = false;
    
    private Vector3 startScaleVec;
    void OnEnable()
    {
        // OnEnable runs before Start, so this stores the full scale that the object grows back to.
        startScaleVec = transform.localScale;
    }

    void OnDisable()
    {
		// Disabling the object mid-animation snaps it back to full scale.
		transform.localScale = startScaleVec;
    }

    IEnumerator Start()
    {
        float timer = 0.0f;
        Vector3 targetScale = startScaleVec * startScale;

        while (timer < length)
        {
            Vector3 scaleVec = Vector3x.Berp(targetScale, startScaleVec, timer / length);

            transform.localScale = 
                new Vector3(scaleX ? scaleVec.x : startScaleVec.x, 
                            scaleY ? scaleVec.y : startScaleVec.y, 
                            scaleZ ? scaleVec.z : startScaleVec.z);

            // Dividing by timeScale keeps the timing in real time, but a timeScale of 0 makes this
            // divide by zero.
            timer += Time.deltaTime / Time.timeScale;
            yield return null;
        }

        Destroy(this);
    }

    public static BerpIn BerpInTransform(Transform trans, float l, float s)
    {
		if (!trans.gameObject.activeInHierarchy)
			return null;

        // Replacing the component restarts any animation already running.
        BerpIn b = trans.gameObject.ReplaceComponent<BerpIn>();
        b.length = l;
        b.startScale = s;
		return b;
    }

    /// <summary>
    /// Like BerpInTransform, but safe to call again mid-animation and on an object that is already
    /// drawn: the running pop-in is ended first, so the new one grows to the full scale rather than
    /// to the half-grown one, and the object is shrunk at once rather than drawn at full size until
    /// Start runs on the next frame.
    /// </summary>
    public static BerpIn RestartBerpIn(Transform trans, float l, float s)
    {
        StopBerpIn(trans);

        BerpIn b = BerpInTransform(trans, l, s);
        // The scale Start begins from; z keeps its full size, as scaleZ is off by default.
        if (b != null)
            trans.localScale = new Vector3(b.startScaleVec.x * s, b.startScaleVec.y * s, b.startScaleVec.z);
        return b;
    }

    /// <summary>
    /// Ends a pop-in running on trans at once and leaves it at full scale.
    /// </summary>
    public static void StopBerpIn(Transform trans)
    {
        BerpIn b = trans.GetComponent<BerpIn>();

        // DestroyImmediate calls OnDisable now, which puts back the full scale; Destroy would wait
        // for the end of the frame.
        if (b != null)
            DestroyImmediate(b);
    }

    public static void BerpInChildren(Transform trans, float length, float startScale, float offset)
    {
        int i = 0;
        foreach (Transform child in trans)
        {
			if (!child.gameObject.activeInHierarchy)
                continue;

            BerpIn b = child.gameObject.ReplaceComponent<BerpIn>();
            // Each later child takes offset seconds longer; for example, with length 1 and offset
            // 0.1 the third child takes 1.2 seconds.
            b.length = length + i * offset;
            b.startScale = startScale;
            ++i;
        }
    }

    public static void ReverseBerpInChildren(Transform trans, float length, float startScale, float offset)
    {
        // Counting starts from the last active child, so the first child gets the longest
        // duration.
        int i = trans.ActiveChildCount() - 1;
        foreach (Transform child in trans)
        {
            if (!child.gameObject.activeInHierarchy)
                continue;

            BerpIn b = child.gameObject.ReplaceComponent<BerpIn>();
            b.length = length + i * offset;
            b.startScale = startScale;
            --i;
        }
    }
}
