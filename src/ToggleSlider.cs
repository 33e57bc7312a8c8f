using UnityEngine;
using System.Collections;

/// <summary>
/// 滑动开关: the child "thumb" sits between offX (percent 0) and onX (percent 1). Sample places it
/// at percent at once; PlayEffects slides it to the isOn end.
/// </summary>
public class ToggleSlider : MonoBehaviour
{
    public float offX = -30f;
    public float onX = 30f;
    public float duration = 0.2f;

    private Transform thumb;
    private float mPercent;

    public bool isOn { get; set; }

    public float percent
    {
        get { return mPercent; }
        set { mPercent = Mathf.Clamp01(value); }
    }

    void Awake()
    {
        thumb = transform.FindChild("thumb");
    }

    public void Sample()
    {
        Vector3 pos = thumb.localPosition;
        pos.x = Mathf.Lerp(offX, onX, mPercent);
        thumb.localPosition = pos;
    }

    public void PlayEffects()
    {
        StopAllCoroutines();
        StartCoroutine(Slide(isOn ? 1f : 0f));
    }

    IEnumerator Slide(float to)
    {
        while (mPercent != to)
        {
            float step = Time.deltaTime / duration;
            // to is 0 or 1, so the clamp in percent stops the thumb at the end.
            percent = mPercent < to ? mPercent + step : mPercent - step;
            Sample();
            yield return null;
        }
    }
}
