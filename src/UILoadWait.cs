/*
 * Shows a spinning wait indicator. ShowWaitingMsg activates it and starts a coroutine that rotates
 * the icon until waitTime elapses, then runs the optional timeout callback. Init must be called
 * before use, and HideUI stops the coroutine and deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class UILoadWait : MonoBehaviour
{
    //标识
    private bool IsShow;

    //提示信息
    private UILabel tipMsgLabel;

    //图片
    private Transform iconTran;

    private GameObject selfObj;

    //初始化
    private bool isInit;

    /// <summary>
    /// 创建并隐藏
    /// </summary>
    public void Init()
    {
        // isInit makes the child lookups run once, while repeated Init calls still hide the
        // indicator.
        if (!isInit)
        {
            isInit = true;
            selfObj = gameObject;
            tipMsgLabel = transform.FindChild("Label").GetComponent<UILabel>();
            iconTran = transform.FindChild("icon");
        }
        HideUI();
    }

    public void ShowWaitingMsg(string tipMsg, float waitTime, ExeFunction timeoutCall = null)
    {
        tipMsgLabel.text = tipMsg;
        // The label is updated even when already showing, but a second call keeps the first timer
        // and callback.
        if (IsShow)
        {
            return;
        }
        selfObj.SetActive(true);
        IsShow = true;

        StartCoroutine(RotationLoading(waitTime, timeoutCall));
    }

    private IEnumerator RotationLoading(float waitTime, ExeFunction timeoutCall)
    {
        float tm = 0f;
        while (selfObj.activeSelf && tm < waitTime)
        {
            // tm adds up Time.deltaTime, so waitTime is in seconds; each frame turns the icon a
            // further 10 degrees about Z.
            tm += Time.deltaTime;
            iconTran.localRotation = iconTran.localRotation * Quaternion.Euler(0, 0, -10f);
            // Yielding a plain value such as 5 makes the coroutine resume on the next frame.
            yield return 5;
        }
        // Reached when the loop ends, for example after about 60 seconds when waitTime is 60.
        if (timeoutCall != null)
        {
            timeoutCall();
        }
    }

    public void HideUI()
    {
        StopAllCoroutines();
        IsShow = false;
        selfObj.SetActive(false);
    }
}
