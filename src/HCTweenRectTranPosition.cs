using System;
using UnityEngine;

/// <summary>
/// The open tween of a panel: moves its RectTransform's local position from one point to another
/// over duration seconds, run in Update. PlayForward replays it from the start and OnComplete runs
/// when it ends.
/// </summary>
public class HCTweenRectTranPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 0.3f;
    public Action OnComplete;

    private float time;
    private bool playing;

    public void PlayForward()
    {
        time = 0f;
        playing = true;
        transform.localPosition = from;
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }
        time += Time.deltaTime;
        transform.localPosition = Vector3.Lerp(from, to, time / duration);
        if (time >= duration)
        {
            playing = false;
            if (OnComplete != null)
            {
                OnComplete();
            }
        }
    }
}
