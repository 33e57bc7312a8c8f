/*
 * Manages a per-player check toggle on a slide-out strip, and the strip's slide animation. The
 * toggle's value is saved in PlayerPrefs under the player's Uid followed by "Per" and read back
 * when the strip is shown. A click on the strip plays a tween forward or back and blocks further
 * clicks until PlayAniOnFinished re-enables them and turns the arrow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class perOpert : MonoBehaviour
{
    private static perOpert self;

    public static perOpert Self
    {
        get { return self; }
    }

    public UIToggle BtnperOper;

    private GameObject jiantou;
    private GameObject Btnbg;

    private TweenPosition tpBg;
    bool isPlayIn = true;

    Vector3 arrowInEuler = new Vector3(0, 0, 0);
    Vector3 arrowOutEuler = new Vector3(0, 0, 180);

    void Awake()
    {
        // The first instance to wake becomes Self; later instances leave it unchanged.
        if (self == null)
            self = this;

        BtnperOper = transform.FindChild("BtnPerPlay/percheck").GetComponent<UIToggle>();

        jiantou = transform.FindChild("BtnPerPlay/jiantou").gameObject;
        Btnbg = transform.FindChild("BtnPerPlay").gameObject;

        tpBg = transform.FindChild("BtnPerPlay").GetComponent<TweenPosition>();

        // The strip starts hidden.
        ShowPerOperUI(false);
    }

    void Start()
    {
        UIEventListener.Get(Btnbg).onClick = ClickBG;
    }

    public void checkoper_OnCheck()
    {
        if (BtnperOper.value)
        {
            // Checked saves 0 and unchecked saves -1. Desk.Me must not be null here, since its Uid
            // forms the key.
            PlayerPrefs.SetInt(Desk.Me.Uid + "Per", 0);
        }
        else
        {
            PlayerPrefs.SetInt(Desk.Me.Uid + "Per", -1);
        }

        PlayerPrefs.Save();
    }

    public void ShowPerOperUI(bool isshow)
    {
        Btnbg.SetActive(isshow);

        if (isshow && Desk.Me != null)
        {
            // Only a saved 0 or -1 changes the toggle; with no key saved, the toggle keeps its
            // current value.
            if (PlayerPrefs.HasKey(Desk.Me.Uid + "Per") && PlayerPrefs.GetInt(Desk.Me.Uid + "Per") == 0)
            {
                BtnperOper.value = true;
            }
            else if (PlayerPrefs.HasKey(Desk.Me.Uid + "Per") && PlayerPrefs.GetInt(Desk.Me.Uid + "Per") == -1)
            {
                BtnperOper.value = false;
            }
        }

    }

    void ClickBG(GameObject go)
    {
        isPlayIn = !isPlayIn;

        // Clicks stay blocked until PlayAniOnFinished re-enables the collider, so a second click
        // cannot reverse a tween partway.
        Btnbg.GetComponent<BoxCollider>().enabled = false;
        if (isPlayIn)
        {
            tpBg.PlayForward();
        }
        else
        {
            tpBg.PlayReverse();
        }
    }

    public void PlayAniOnFinished()
    {
        Btnbg.GetComponent<BoxCollider>().enabled = true;
        if (isPlayIn)
        {
            // The arrow sits at 0 degrees when played in and is turned 180 degrees around z when
            // played out.
            jiantou.transform.localRotation = Quaternion.Euler(arrowInEuler);
        }
        else
        {
            jiantou.transform.localRotation = Quaternion.Euler(arrowOutEuler);
        }
    }

    public void PlayBackAni()
    {
        StartCoroutine(PlayFlyIn());
    }

    IEnumerator PlayFlyIn()
    {
        // Slides forward, holds for 3 seconds, then reverses; isPlayIn is set so it matches the
        // reversed position, wherever the strip started.
        Btnbg.GetComponent<BoxCollider>().enabled = false;
        tpBg.PlayForward();
        yield return new WaitForSeconds(3.0f);
        tpBg.PlayReverse();
        isPlayIn = false;
    }
}
