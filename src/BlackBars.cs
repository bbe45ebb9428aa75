/*
 * Slides a top and a bottom bar between their scene positions and points 0.6 units further out, up
 * for the top and down for the bottom, either at once or over time; hiding also turns their
 * renderers off at the end.
 */
using UnityEngine;
using System.Collections;

public class BlackBars : SingletonScript<BlackBars>
{
    public Transform topBar = null;
    public Transform bottomBar = null;

    Vector3 topBarVisiblePos;
    Vector3 bottomBarVisiblePos;

    Vector3 topBarOutPos;
    Vector3 bottomBarOutPos;

    void Awake()
    {
        // The positions at Awake become the shown ones, so the bars must be placed where they
        // should appear when visible.
        topBarVisiblePos = topBar.position;
        bottomBarVisiblePos = bottomBar.position;

        topBarOutPos = topBar.position + Vector3.up * 0.6f;
        bottomBarOutPos = bottomBar.position + Vector3.up * -0.6f;
    }

    public void ShowImmediately()
    {
        topBar.renderer.enabled = true;
        bottomBar.renderer.enabled = true;
        
        topBar.position = topBarVisiblePos;
        bottomBar.position = bottomBarVisiblePos;
    }

    public void Show(float length)
    {
        StartCoroutine(ShowBlackBars(length));
    }

    IEnumerator ShowBlackBars(float length)
    {
        // With length 0 the loop is skipped and the bars jump straight to their end positions.
        float timer = 0.0f;

        // Renderers are turned on first so the bars are drawn while sliding in.
        topBar.renderer.enabled = true;
        bottomBar.renderer.enabled = true;

        while (timer < length)
        {
            topBar.position = Vector3x.Berp(topBarOutPos, topBarVisiblePos, timer / length);
            bottomBar.position = Vector3x.Berp(bottomBarOutPos, bottomBarVisiblePos, timer / length);

            // Uses scaled time, so a timeScale of 0 stalls the slide.
            timer += Time.deltaTime;

            yield return null;
        }

        // timer/length never reaches 1 inside the loop, so the exact end positions are set here.
        topBar.position = topBarVisiblePos;
        bottomBar.position = bottomBarVisiblePos;
    }

    public void Hide(float length)
    {
        StartCoroutine(HideBlackBars(length));
    }

    IEnumerator HideBlackBars(float length)
    {
        float timer = 0.0f;

        while (timer < length)
        {
            topBar.position = Vector3x.Berp(topBarVisiblePos, topBarOutPos, timer / length);
            bottomBar.position = Vector3x.Berp(bottomBarVisiblePos, bottomBarOutPos, timer / length);

            timer += Time.deltaTime;

            yield return null;
        }

        topBar.position = topBarOutPos;
        bottomBar.position = bottomBarOutPos;

        topBar.renderer.enabled = false;
        bottomBar.renderer.enabled = false; 
    }
}
