/*
 * Shows one loading indicator with a message and a spinning icon. It is driven only through static
 * members that point at the single instance set in Awake, so Awake must run before any static
 * call. ShowMsg activates the object and starts the spin coroutine, SetMsgTimer arms an optional
 * timeout whose callback runs when that coroutine ends, and Hide stops the coroutine and clears
 * the timer. The ExeFunction delegate declared here is also used by UIMsgInfo for its button
 * callbacks.
 */
using UnityEngine;
using System.Collections;

public delegate void ExeFunction(); 
public class UIFrmProgress: MonoBehaviour
{
    static GameObject selfObj;
    static UIFrmProgress self;

    static UILabel tipMsgLabel;
    static Transform iconTran;
    static bool IsShow;
    static ExeFunction callbackFn = null;     //超时回调函数
    /// <summary>
    /// Remaining seconds; 0 or less means no timeout is counting down.
    /// </summary>
    static float RequstTimeLimit = 0f;            //超时时间

    void Awake()
    {
        self = this;

        selfObj = gameObject;

        tipMsgLabel = transform.FindChild("Label").GetComponent<UILabel>();
        iconTran = transform.FindChild("icon");
        // Starts hidden. Hide also clears any callback and time limit.
        Hide();
    }

    /// <summary>
    /// 显示进度条
    /// </summary>
    /// <param name="tipMsg"></param>
    public static void ShowMsg(string tipMsg)
    {
        tipMsgLabel.text = tipMsg;
        // A repeat call while shown only updates the text, so at most one spin coroutine runs.
        if (IsShow)
        {
            return;
        }
        selfObj.SetActive(true);
        IsShow = true;
        self.StartCoroutine(self.RotationLoading());
    }

    /// <summary>
    /// 显示进度状态框 timeoutCall 是超时调用的方法 time是超时时间
    /// </summary>
    /// <param name="tipMsg"></param>
    /// <param name="time"></param>
    /// <param name="timeoutCall"></param>
    public static void ShowMsgTimer(string tipMsg, float time, ExeFunction timeoutCall)
    {
        ShowMsg(tipMsg);
        SetMsgTimer(time, timeoutCall);
    }
    /// <summary>
    /// 设置状态框超时限制 
    /// </summary>
    /// <param name="time"></param>
    /// <param name="timeoutCall"></param>
    public static void SetMsgTimer(float time, ExeFunction timeoutCall)
    {
        RequstTimeLimit = time;
        callbackFn = timeoutCall;
    }

    //停止提示框的计时
    public static void StopTimerOutEvent()
    {
        RequstTimeLimit = 0F;
        callbackFn = null;
    }

    //隐藏框
    public static void Hide()
    {   
        self.StopAllCoroutines();
        selfObj.SetActive(false);
        callbackFn = null;
        IsShow = false;
        RequstTimeLimit = 0F;
    }

    /// <summary>
    /// Each frame the icon turns another 10 degrees. When a limit is set, deltaTime is subtracted
    /// from it, and the loop breaks once the limit reaches 0; the stored callback then runs. With a
    /// 3 second limit at 60 fps, this happens after about 180 frames. Hide stops this coroutine, so
    /// a hidden box never fires its callback.
    /// </summary>
    IEnumerator RotationLoading()
    {
        float tm = 0f;
        while (selfObj.activeSelf)
        {
            if (RequstTimeLimit > 0F)
            {
                //超时调用事件
                RequstTimeLimit -= Time.deltaTime;
                if (RequstTimeLimit <= 0F)
                {
                    break;
                }
            }

            tm += Time.deltaTime;
            iconTran.localRotation =  iconTran.localRotation* Quaternion.Euler(0, 0, -10);
            // Any value that is not a yield instruction resumes the coroutine on the next frame,
            // so the spin speed depends on the frame rate.
            yield return 5;
        }
        if (callbackFn != null)
        {
            callbackFn();
        }
    }
}
