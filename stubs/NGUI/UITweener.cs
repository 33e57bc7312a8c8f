// Stand-in for NGUI: tweens. They move nothing: playing one only enables it.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public void PlayForward()
    {
        enabled = true;
    }

    public void PlayReverse()
    {
        enabled = true;
    }

    public void ResetToBeginning()
    {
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
