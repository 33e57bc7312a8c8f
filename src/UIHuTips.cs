/*
 * Holds the winning-tile hint button. Clicking it plays the button sound and asks UITingPai to
 * show the hint for that button. Hiding this UI also hides UITingPai when that exists, and the UI
 * starts inactive after Awake.
 */
using UnityEngine;

/// <summary>
/// 胡牌提示UI
/// </summary>
public class UIHuTips : MonoBehaviour
{
    static UIHuTips self = null;
    public GameObject btnHutips = null;

    public static UIHuTips Self { get { return self; } }

    

    void Awake()
    {
        if (self == null)
        {
            self = this;
        }
        btnHutips = transform.FindChild("root/BtnHu/Hutips").gameObject;
        UIEventListener.Get(btnHutips).onClick = CliclBtnHuTips;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// 胡牌界面的显示状态
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowHuUI(bool isShow)
    {
        gameObject.SetActive(isShow);
        if (!isShow)
        {
            if (UITingPai.Self)
                UITingPai.Self.HideUI();
        }
    }

    void CliclBtnHuTips(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        UITingPai.Self.ShowHuPaiInfo(go);
    }
}
