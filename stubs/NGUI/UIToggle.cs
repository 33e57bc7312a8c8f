// Stand-in for NGUI: the checkbox. value is kept.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public bool value;

    // NGUI's click message: a click on the toggle's own object flips it (the host calls this).
    public void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}
