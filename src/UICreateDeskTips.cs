/*
 * Message popup for room-creation problems with one content label and one action button whose
 * sprite and caption change per message. ShowRoomNotFound and ShowDiamondNotEnough fill the texts,
 * call Show, then set their own flag, and the close button hides the popup.
 */
using UnityEngine;

public class UICreateDeskTips : MonoBehaviour
{
    private GameObject closeGo;
    private GameObject buttonGo;
    private UISprite buttonSprite;
    private UILabel buttonLabel;
    private UILabel contentLabel;

    public static UICreateDeskTips Instance { get;private set; }

    void Awake()
    {
        // Each Awake overwrites Instance and then hides the popup.
        Instance = this;
        closeGo = transform.Find("BtnClose").gameObject;
        buttonGo = transform.Find("button").gameObject;
        buttonSprite = transform.Find("button/Background").GetComponent<UISprite>();
        buttonLabel = transform.Find("button/Label").GetComponent<UILabel>();
        contentLabel = transform.Find("Content").GetComponent<UILabel>();
        UIEventListener.Get(closeGo).onClick = OnClick;
        UIEventListener.Get(buttonGo).onClick = OnClick;
        Hide();
    }

    private void OnClick(GameObject go)
    {
        // The close and action buttons share this handler and are told apart by object identity.
        if (go == closeGo)
        {
            Hide();
        }
        else if (go == buttonGo)
        {
            if (isRetype)
            {                                
            }

            if (isRechage)
            {                
            }
        }
    }
 
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Show clears both flags, so a flag has to be set after calling it, as both message methods
    /// do. A plain Show leaves both false.
    /// </summary>
    public void Show()
    {
        isRetype = false;
        isRechage = false;
        gameObject.SetActive(true);
    }

    private bool isRetype = false;
    public void ShowRoomNotFound()
    {
        buttonSprite.spriteName = "btn_start_nor";
        buttonLabel.text = "重新输入";
        contentLabel.text = "您输入的房间号不存在，请重新输入。";
        Show();
        isRetype = true;
    }

    private bool isRechage = false;
    public void ShowDiamondNotEnough()
    {
        buttonSprite.spriteName = "btn_recharge_nor";
        buttonLabel.text = "充值";
        contentLabel.text = "您当前元宝不足，不能创建房间。";
        Show();
        isRechage = true;
    }


}
