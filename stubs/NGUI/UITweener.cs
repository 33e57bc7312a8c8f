// Stand-in for NGUI: tweens. They move nothing: a played tween is finished on its next Update, which runs
// onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool playing;

    public void PlayForward()
    {
        enabled = true;
        playing = true;
    }

    public void PlayReverse()
    {
        enabled = true;
        playing = true;
    }

    public void ResetToBeginning()
    {
    }

    protected void Update()
    {
        if (playing)
        {
            playing = false;
            EventDelegate.Execute(onFinished);
        }
    }
}

public class TweenAlpha : UITweener
{
}

public class TweenPosition : UITweener
{
}

public class TweenRotation : UITweener
{
}
