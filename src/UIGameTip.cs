/*
 * Shows a text tip by enabling its label, its optional background and its UIPanel, and hides the
 * tip by disabling the panel. Awake disables the panel so the tip starts hidden. ShowTip with a
 * positive time schedules DelayHidden through Invoke.
 */
using UnityEngine;

public class UIGameTip : MonoBehaviour
{
    public UISprite background;
    public UILabel labelTip;
    public float spaceWidth = 12;
    public float spaceHeight = 12;
    UIPanel panel;
    bool IsInit = false;

    void Awake()
    {
        Init();
        if (panel != null)
            panel.enabled = false;
    }

    void Init()
    {
        if (!IsInit)
        {
            panel = GetComponent<UIPanel>();
            IsInit = false;
        }
    }

    public void ShowTip(string tip)
    {
        ShowTip(tip, 0);
    }

    public void ShowTip(string tip, float showTime)
    {
        Init();

        // Any pending hide is cancelled first, so a new tip gets its full time instead of
        // vanishing on the previous tip's timer.
        if (IsInvoking("DelayHidden"))
        {
            CancelInvoke("DelayHidden");
        }
        labelTip.text = tip;
        labelTip.enabled = true;
        if (background != null)
        {
            background.enabled = true;
        }
        if (panel != null)
        {
            panel.enabled = true;
        }

        if (showTime > 0)
        {
            // A time of 0 or less leaves the tip up until HiddenTip is called.
            Invoke("DelayHidden", showTime);
        }
    }

    void DelayHidden()
    {
        Init();
        panel.enabled = false;
    }

    public void HiddenTip()
    {
        Init();
        panel.enabled = false;
    }
}
