/*
 * Shows a share overlay with WeChat friends and WeChat moments buttons over a mask. Awake hides
 * it, Show and Hide toggle its root, and clicks go to GameBridge share calls.
 */
using UnityEngine;

public class UIShare : MonoBehaviour
{
    private GameObject wechatFriendsGo;
    private GameObject wechatMomentsGo;
    private GameObject maskGo;

    public static UIShare Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        Instance = this;
        this.wechatFriendsGo = this.transform.Find("WeChatFriends").gameObject;
        this.wechatMomentsGo = this.transform.Find("WeChatMoments").gameObject;
        this.maskGo = this.transform.Find("Mask").gameObject;

        UIEventListener.Get(this.wechatFriendsGo).onClick = OnClick;
        UIEventListener.Get(this.wechatMomentsGo).onClick = OnClick;
        UIEventListener.Get(this.maskGo).onClick = OnClick;

        Hide();
    }

    /// <summary>
    /// Only a click on the mask closes the overlay. After either share call the overlay stays open
    /// until the mask is clicked or Hide is called.
    /// </summary>
    void OnClick(GameObject go)
    {
        if (go == this.maskGo)
        {
            Hide();
        }
        else if (go == this.wechatFriendsGo)
        {
            // The share call goes through the GameBridge singleton.
            GameBridge.Instance.ShareToWeChatFriends();//分享给好友
        }
        else if (go == this.wechatMomentsGo)
        {
            GameBridge.Instance.ShareToWeChatMoments();//分享到朋友圈
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }
}
