/*
 * Shows a spinning loading indicator by activating this object and enabling the TweenRotation on
 * its Loading child, and Hide disables both. Init looks the child up once. Show returns early when
 * the tween is missing or the spinner is already active and turning, so repeated calls do not
 * restart it.
 */
using UnityEngine;

/// <summary>
/// 等待倒计时UI
/// </summary>
public class UILoading : MonoBehaviour 
{
    UISprite spriteLoading;
    TweenRotation tweenRotation;
    bool isInit = false;

    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            spriteLoading = transform.Find("Loading").GetComponent<UISprite>();
            tweenRotation = transform.Find("Loading").GetComponent<TweenRotation>();
        }
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        Init();
        if (tweenRotation == null)
            return;

        if (gameObject.activeSelf && tweenRotation.enabled == true)
            return;
        gameObject.SetActive(true);
        StartRotation();
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        StopRotation();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 开始转动
    /// </summary>
    public void StartRotation()
    {
        tweenRotation.enabled = true;
        tweenRotation.PlayForward();
    }

    /// <summary>
    /// 停止转动
    /// </summary>
    public void StopRotation()
    {
        // The null check lets Hide work even when Init never ran or found no tween.
        if (tweenRotation != null)
            tweenRotation.enabled = false;
    }
}
