// Stand-in for NGUI: the progress bar and slider. value (0..1) is kept and onChange runs when it changes
// while the slider is active.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = System.Math.Clamp(value, 0f, 1f);
            if (v == mValue)
            {
                return;
            }
            mValue = v;
            if (isActiveAndEnabled)
            {
                EventDelegate.Execute(onChange);
            }
        }
    }
}

public class UISlider : UIProgressBar
{
}
