/*
 * A panel of three choice buttons. Each button's handler sends GameMsg.SendMsg_4_9 with option 1,
 * 2 or 3 and hides the panel. Start registers the first instance as Self and hides it.
 * ShowLazhuang shows the panel and all buttons. Hide(byte) sends option 1 only if the panel is
 * still visible, then hides it.
 */
using UnityEngine;

/// <summary>
/// 懒庄
/// </summary>
public class UIFrmLazhuang : MonoBehaviour
{
    private static UIFrmLazhuang self;
    public static UIFrmLazhuang Self
    {
        get { return self; }
    }
    /// <summary>
    /// Assigned in the inspector; ShowLazhuang re-activates every entry.
    /// </summary>
    [SerializeField]
    private GameObject[] btnLazhuang;

    void Start()
    {
        if (self == null)
            self = this;
        gameObject.SetActive(false);
    }

    public void ShowLazhuang()
    {
        gameObject.SetActive(true);
        foreach (GameObject go in btnLazhuang)
        {
            go.SetActive(true);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the default option 1 only while the panel is still open, so a choice already made is
    /// not sent twice.
    /// </summary>
    public void Hide(byte oper)
    {
        if (gameObject.activeSelf)
        {
            GameMsg.Self.SendMsg_4_9(1);
            gameObject.SetActive(false);
        }
    }

    private void sm_btn0_click()
    {

        GameMsg.Self.SendMsg_4_9(1);//操作权限
        Hide();
    }
    private void sm_btn1_click()
    {
        GameMsg.Self.SendMsg_4_9(2);
        Hide();

    }
    private void sm_btn2_click()
    {
        GameMsg.Self.SendMsg_4_9(3);
        Hide();
    }
 }
