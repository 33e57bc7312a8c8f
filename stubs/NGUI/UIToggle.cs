// Stand-in for NGUI: the checkbox. value is kept and onChange runs when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (value == mValue)
            {
                return;
            }
            mValue = value;
            EventDelegate.Execute(onChange);
        }
    }

    // NGUI's click message: a click on the toggle's own object flips it (the host calls this).
    public void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}
