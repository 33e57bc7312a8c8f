/*
 * Animates and shows the laizi tile for a round. MoveLaizi starts a coroutine that reveals the
 * large centre tile, shrinks it and slides it onto the corner badge, then shows the badge and a
 * small copy in the tips panel. RecShowLaizi sets that final state at once after a reconnect.
 * InitLaizi undoes both, and the badge opens the tips panel only once a laizi value is set.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 赖子UI
/// </summary>
public class UILaizi : MonoBehaviour
{
    Majiang laizi;
    IEnumerator moveLaiziIE;

    public Camera uiCamera;
    public Camera gameCamera;
    Vector3 startPos;

    GameObject laiziBg;
    TweenAlpha laiziBgTweenAlpha;
    Majiang laiziMajiang;
    GameObject laiziTips;
    Transform mjTrans = null;
    public GameObject Mask;
    /// <summary>
    /// Centre tile scales: startScale while it is shown large in the centre, endScale once it rests
    /// on the badge.
    /// </summary>
    Vector3 startScale = new Vector3(3800, 3800, 3800);
    Vector3 endScale = new Vector3(1150, 1150, 1150);
    public static UILaizi Instance { get; private set; }

    void Awake()
    {
        Instance = this;
        Mask = transform.FindChild("BottomLeft/bg/Panel/Mask").gameObject;
        laiziTips = transform.FindChild("BottomLeft/bg").gameObject;
        laiziMajiang = transform.FindChild("BottomLeft/bg/mj").GetComponent<Majiang>();
        laiziBg = transform.FindChild("BottomLeft/Laizi").gameObject;
        laiziBgTweenAlpha = transform.FindChild("BottomLeft/Laizi").GetComponent<TweenAlpha>();
        laizi = transform.FindChild("Center/laizi").GetComponent<Majiang>();
        mjTrans = transform.FindChild("Center").transform;
        // World position captured once so InitLaizi can return the tile to the centre after a
        // move.
        startPos = laizi.transform.position;
        InitLaizi();
        ShowLaizi(false);
        UIEventListener.Get(laiziBg).onClick = btnlaiziOnClick;
        UIEventListener.Get(Mask).onClick = OnClickMask;

        // Tile back colour is read from the key UISettings writes, as the other tile views do.
        SetBackColor(PlayerPrefs.GetInt("gahhmajiang_Pai", 0));
    }
    /// <summary>
    /// 点击背景 关闭按钮
    /// </summary>
    /// <param name="go"></param>
    void OnClickMask(GameObject go)
    {
        laiziTips.SetActive(false);
    }
    void btnlaiziOnClick(GameObject go)
    {
        // Clicks are ignored until a laizi value has been set on the centre tile.
        if(!laizi.isLaizi)
        {
            return;
        }
        SoundHelper.Self.PlayButtonVolume();
        laiziTips.SetActive(!laiziTips.activeSelf);
    }

    /// <summary>
    /// 初始化赖子
    /// </summary>
    public void InitLaizi()
    {
        // Restores Center as the parent, since RecShowLaizi briefly moves the tile under the
        // badge's parent.
        laizi.transform.parent = mjTrans;
        laiziBgTweenAlpha.ResetToBeginning();
        laiziBg.SetActive(false);
        laiziTips.SetActive(false);
        laiziMajiang.isLaizi = false;
        laiziMajiang.Visible = false;
        laizi.isLaizi = false;
        laizi.transform.position = startPos;
        laizi.transform.localScale = startScale;
        laizi.Visible = false;
        // Stops a running fly-in and its shrink so a reset mid-animation doesn't let them move or
        // scale the tile afterwards.
        if (moveLaiziIE != null)
        {
            StopAllCoroutines();
            moveLaiziIE = null;
        }
    }

    void Test()
    {
        ShowLaizi(true);
        MoveLaizi(32);
    }

    /// <summary>
    /// 设置赖子背景
    /// </summary>
    /// <param name="index"></param>
    public void SetBackColor(int index)
    {
        // Does nothing until Awake has found the centre tile; only the centre tile gets this back
        // colour, not the small copy in the tips panel.
        if (laizi != null)
        {
            laizi.BackColorIndex = index;
        }
    }

    /// <summary>
    /// 设置碰杠提示的赖子
    /// </summary>
    /// <param name="lazi"></param>
    void SetMajiangData(byte lazi)
    {
        laiziMajiang.isLaizi = true;
        laiziMajiang.PaiVal = lazi;
        laiziMajiang.Visible = true;
    }

    /// <summary>
    /// 移动赖子
    /// </summary>
    /// <param name="val"></param>
    public void MoveLaizi(byte val)
    {
        // Kept so InitLaizi can tell that an animation may still be running and stop it.
        moveLaiziIE = LaiziMoveAni(val);
        StartCoroutine(moveLaiziIE);
    }

    IEnumerator LaiziMoveAni(byte lazi)
    {
        // Timeline: 0.2 s wait, reveal, 1.1 s hold, 0.5 s shrink, then a 0.8 s slide, about 2.6 s
        // before the badge appears.
        yield return new WaitForSeconds(0.2f);
        laizi.isLaizi = true;
        laizi.PaiVal = lazi;
        laizi.Visible = true;
        yield return new WaitForSeconds(1.1f);
        StartCoroutine(tweenScaleAni(0.5f, laizi.gameObject));
        yield return new WaitForSeconds(0.5f);

        float val = 0f;
        float smoothval = 0f;
        float bTime = Time.time;
        float time = 0.8f;
        // Lerping from the current position by a growing fraction eases out: at 0.4 s the fraction
        // is 0.5 and closes half the remaining gap. Once the time passes 0.8 s the fraction
        // reaches 1 and the tile lands exactly on the badge.
        while (val < time)
        {
            val = Time.time - bTime;
            smoothval = val / time;
            laizi.transform.position = Vector3.Lerp(laizi.transform.position, laiziBg.transform.position, smoothval);
            // Yielding a plain value resumes the coroutine on the next frame.
            yield return 2;
        }

        laiziBg.SetActive(true);
        laiziBgTweenAlpha.PlayForward();
        SetMajiangData(lazi);
        // In replay, SetReplayState is called only after the badge is shown, so the replay state
        // changes only once the animation has ended.
        if(ReplayCtrl.Self.IsReplay)
        {
            ReplayCtrl.Self.SetReplayState(ReplayState.State_Wait, ReplayState.State_Opt, 0);
        }
    }

    IEnumerator tweenScaleAni(float totalTime, GameObject go)
    {
        float val = 0f;
        float smoothval = 0f;
        float bTime = Time.time;
        while (val < totalTime)
        {
            val = Time.time - bTime;
            smoothval = val / totalTime;
            // Same eased Lerp as the slide, moving toward endScale; the final pass, with the
            // fraction at 1 or more, sets the scale exactly.
            go.transform.localScale = Vector3.Lerp(go.transform.localScale, endScale, smoothval);
            yield return 2;
        }
    }


    /// <summary>
    /// 赖子显示
    /// </summary>
    /// <param name="show"></param>
    public void ShowLaizi(bool show)
    {
        gameObject.SetActive(show);
    }

    void SetLaizi(byte val)
    {
        laizi.isLaizi = true;
        laizi.PaiVal = val;
        laizi.Visible = true;
    }

    /// <summary>
    /// 重连赖子状态
    /// </summary>
    /// <param name="val"></param>
    public void RecShowLaizi(byte val)
    {
        // Only values 1 to 40 are applied; 0 or anything above 40 leaves the laizi UI unchanged.
        if (val > 0 && val < 41)
        {
            // Places the tile on the badge at final scale under the badge's parent; DelaySetParent
            // moves it back under Center one frame later.
            laizi.transform.parent = laiziBg.transform.parent;
            laizi.transform.position = laiziBg.transform.position;
            laizi.transform.localScale = endScale;

            laiziBg.SetActive(true);
            laiziBgTweenAlpha.PlayForward();

            ShowLaizi(true);
            SetLaizi(val);
            SetMajiangData(val);
            StartCoroutine(DelaySetParent());
        }
    }
    IEnumerator DelaySetParent()
    {
        yield return 1;
        laizi.transform.parent = mjTrans;
    }
}
