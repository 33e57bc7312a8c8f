/*
 * Drives a hold-to-talk button. Pressing it starts recording through the web player's host page,
 * and releasing it ends recording. The button label switches between two prompts to match.
 */
using UnityEngine;
using AssemblyCSharp;

public class CSpeak : MonoBehaviour
{
    //内存       
    private GameObject m_SpeakBtn;
    private UILabel m_SpeakLabel;
    //--------------------------
    public static CSpeak Self;

    /// <summary>
    /// The first instance to wake becomes Self, and later instances leave it unchanged.
    /// </summary>
    void Awake()
    {
        if (Self == null)
        {
            Self = this;
        }
    }


    // Use this for initialization
    void Start()
    {
        m_SpeakBtn = this.gameObject.transform.FindChild("BtnSpeak").gameObject;
        m_SpeakLabel = m_SpeakBtn.transform.FindChild("Label").GetComponent<UILabel>();

        UIEventListener.Get(m_SpeakBtn).onPress = this.SpeakBtnPress;

        // The whole panel starts hidden, so something else must activate it before the button can
        // be pressed.
        this.gameObject.SetActive(false);
    }


    void SpeakBtnPress(GameObject go, bool state)
    {
        if (state)
        {
            // Recording calls go out only in the web player; on other platforms only the label
            // changes.
            if (GameSDK.IsWebPlayer())
            {
                Application.ExternalCall("startRecord");
            }

            m_SpeakLabel.text = "松开发送";
        }
        else
        {
            if (GameSDK.IsWebPlayer())
            {
                Application.ExternalCall("endRecord");
            }
            m_SpeakLabel.text = "按住说话";
        }
    }

    /// <summary>
    /// 显示说话按键
    /// </summary>
    /// <param name="flag"></param>
    public void ShowOrHide(bool flag)
    {
    }
}
