/*
 * Animates local scale with Vector3x.Berp from the scale captured on enable to targetScale over
 * length seconds, then removes itself. Static helpers add it to one transform or to each active
 * child. OnDisable snaps to the target, so the removal at the end, or any earlier disable, leaves
 * the final scale.
 */
using UnityEngine;
using System.Collections;

public class BerpTo : MonoBehaviour
{
    public float length = 1.0f;
    public Vector3 targetScale;

    private Vector3 startScaleVec;
    void OnEnable()
    {
        startScaleVec = transform.localScale;
    }

    void OnDisable()
    {
		transform.localScale = targetScale;
    }

    IEnumerator Start()
    {
        float timer = 0.0f;

        while (timer < length)
        {
            Vector3 scaleVec = Vector3x.Berp(startScaleVec, targetScale, timer / length);
            transform.localScale = new Vector3(scaleVec.x, scaleVec.y, scaleVec.z);

            // Dividing by timeScale counts unscaled time, so the animation keeps normal speed in
            // slow motion.
            timer += Time.deltaTime / Time.timeScale;
            yield return null;
        }

        Destroy(this);
    }

    public static BerpTo BerpToTransform(Transform trans, float l, Vector3 s)
    {
		if (!trans.gameObject.activeInHierarchy)
			return null;

        BerpTo b = trans.gameObject.ReplaceComponent<BerpTo>();
        b.length = l;
        b.targetScale = s;
		return b;
    }

    public static void BerpToChildren(Transform trans, float length, Vector3 target, float offset)
    {
        int i = 0;
        foreach (Transform child in trans)
        {
			if (!child.gameObject.activeInHierarchy)
                continue;

            BerpTo b = child.gameObject.ReplaceComponent<BerpTo>();
            // Lengths are staggered: with length 1 and offset 0.2, the third active child takes
            // 1.4 seconds.
            b.length = length + i * offset;
            b.targetScale = target;
            ++i;
        }
    }

    public static void ReverseBerpToChildren(Transform trans, float length, Vector3 target, float offset)
    {
        // Counting down from the last index gives the first active child the longest length.
        int i = trans.ActiveChildCount() - 1;
        foreach (Transform child in trans)
        {
            if (!child.gameObject.activeInHierarchy)
                continue;

            BerpTo b = child.gameObject.ReplaceComponent<BerpTo>();
            b.length = length + i * offset;
            b.targetScale = target;
            --i;
        }
    }
}
