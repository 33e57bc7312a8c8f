/*
 * Runs the in-game chat panel. A chat button opens a window with an expressions tab and a
 * quick-phrase tab, and clicking an entry sends its number through MessageLogic and closes the
 * window. Chat events that come back go through ChatMsg: expressions are shown by UIUserInfo, and
 * phrases appear in a per-seat bubble that hides after three seconds. SendTool flies a tool prefab
 * from the sender's seat to the receiver's seat, and RollMsg feeds scrolling text. When the local
 * player is an observer, seats are mapped through ReplayChangeView. Awake caches every child by
 * path, subscribes the three MessageLogic events (OnDestroy removes them) and starts with the
 * window and button hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIChat : MonoBehaviour
{
    /// <summary>
    /// Ten quick-phrase entries found under children named 0 to 9. Each child's name is parsed as
    /// the phrase number sent on click, and its Text label gives the bubble text.
    /// </summary>
    private GameObject[] textsGo = new GameObject[10];
    /// <summary>
    /// Awake fills one slot per child of Window/Expressions, so that node must have no more than
    /// twelve children.
    /// </summary>
    private GameObject[] expresstionsGo = new GameObject[12];
    /// <summary>
    /// One phrase bubble per view seat 0 to 3, found as QuickText0 to QuickText3.
    /// </summary>
    private GameObject[] playersQuickTextGo = new GameObject[4];
    private GameObject maskGo, chatWindowGo, chatBtnGo, chatBtnRoot;

	private GameObject btnExpress,btnDuanyu; 
	private GameObject ExpressCheck,DuanyuCheck; 
	private GameObject Expressbg,Duanyubg; 
    private GameObject ExpressContent, DuanyuContent;
    private UIScrollView DuanyuScrollView;

    private UILabel expressLabel;
    private UILabel quickLabel;
    /// <summary>
    /// Only the newest bubble's hide timer is tracked here, together with its seat in
    /// lastPlayQuickTextIndex, so HideDuanyu or a repeat phrase on that seat can stop it.
    /// </summary>
    private System.Collections.IEnumerator hideQuickTextEnumerator = null;
    private byte lastPlayQuickTextIndex = 0;

    /// <summary>
    /// The running tool flight, its receiver's view seat and its instance. A new tool aimed at the
    /// same receiver cancels and destroys the previous one.
    /// </summary>
    private System.Collections.IEnumerator toolEnumerator = null;
    private byte lastReceiveIndex = 0;
    private GameObject lastPlayTool = null;
    private UIRollText _UIRollText;

    public static UIChat Instance { get; private set; }

    /// <summary>
    /// Expression instances now on screen. UIExpression adds and removes them, so HideExpress can
    /// clear them all at once.
    /// </summary>
    public List<GameObject> ExpressObjects = new List<GameObject>();

    private void Awake()
    {
        Instance = this;

        chatBtnRoot = transform.Find("ChatRoot").gameObject;
        chatBtnGo = transform.Find("ChatRoot/ChatButton").gameObject;
		
        chatWindowGo = transform.Find("Window").gameObject;
        maskGo = transform.Find("Window/Mask").gameObject;

        // Awake assumes every listed path exists; a missing child makes transform.Find return null
        // and the .gameObject access throws.
        for (int i = 0; i < textsGo.Length; i++)
        {
            textsGo[i] = transform.Find("Window/QuickText/DragContent/" + i).gameObject;
            UIEventListener.Get(textsGo[i]).onClick = OnClickText;
        }

        Transform expressions = transform.Find("Window/Expressions");
        for (int i = 0; i < expressions.childCount; i++)
        {
            expresstionsGo[i] = expressions.GetChild(i).gameObject;
            UIEventListener.Get(expresstionsGo[i]).onClick = OnClickExpression;
        }

        for (int i = 0; i < playersQuickTextGo.Length; i++)
        {
            playersQuickTextGo[i] = transform.Find("QuickText" + i).gameObject;
            playersQuickTextGo[i].SetActive(false);
        }


		// DuanyuScrollView and DuanyuContent are both the QuickText node, so tab switching hides
		// the scroll view itself.
		DuanyuScrollView =  transform.Find("Window/QuickText").GetComponent<UIScrollView>();
		ExpressContent = transform.Find("Window/Expressions").gameObject;
		DuanyuContent = transform.Find("Window/QuickText").gameObject;
		btnExpress = transform.Find("Window/BtnExpress").gameObject;
		btnDuanyu = transform.Find("Window/BtnDuanyu").gameObject;
		ExpressCheck = transform.Find("Window/BtnExpress/check").gameObject;
		DuanyuCheck = transform.Find("Window/BtnDuanyu/check").gameObject;
		Expressbg = transform.Find("Window/BtnExpress/bg").gameObject;
		Duanyubg = transform.Find("Window/BtnDuanyu/bg").gameObject;
        expressLabel = transform.Find("Window/BtnExpress/Label").GetComponent<UILabel>();
        quickLabel = transform.Find("Window/BtnDuanyu/Label").GetComponent<UILabel>();

        _UIRollText = transform.FindChild("rollText").GetComponent<UIRollText>();
        _UIRollText.Init();
        _UIRollText.CloseRoll();

        UIEventListener.Get(chatBtnGo).onClick = OnClickChatButton;
        UIEventListener.Get(maskGo).onClick = OnClickMask;
        UIEventListener.Get(btnExpress).onClick = OnClickExpress;
        UIEventListener.Get(btnDuanyu).onClick = OnClickDuanyu;

        MessageLogic.event_Chat += ChatMsg;
        MessageLogic.event_chat_tool += SendTool;
        MessageLogic.event_RollChat += RollMsg;

        // Puts both tab buttons into the phrase-tab state, which matches the tab Show opens.
        InitLabelState(true);

        Hide();
        ShowChatBtn(false);
    }

    private void OnDestroy()
    {
        MessageLogic.event_Chat -= ChatMsg;
        MessageLogic.event_chat_tool -= SendTool;
        MessageLogic.event_RollChat -= RollMsg;
    }
    /// <summary>
    /// true is used for the phrase tab and false for the expressions tab. With true, the phrase
    /// button shows its bg object and an outlined label, while the express button shows its check
    /// object and a plain label; false swaps them.
    /// </summary>
    private void InitLabelState(bool show)
    {
        Expressbg.SetActive(!show);
        ExpressCheck.SetActive(show);
        Duanyubg.SetActive(show);
        DuanyuCheck.SetActive(!show);

        expressLabel.effectStyle = show ? UILabel.Effect.None : UILabel.Effect.Outline;
        quickLabel.effectStyle = show ? UILabel.Effect.Outline : UILabel.Effect.None;
    }

    public void HideExpress()
    {
        // Unity's object truth test skips entries whose objects were already destroyed elsewhere;
        // the list is cleared either way.
        if (ExpressObjects.Count > 0)
        {
            for (int i = 0; i < ExpressObjects.Count; i++)
            {
                if (ExpressObjects[i])
                {
                    GameObject.Destroy(ExpressObjects[i]);
                }
            }
            ExpressObjects.Clear(); 
        }
    }

    /// <summary>
    /// Stops the pending hide timer first so it cannot run later, then hides all four bubbles.
    /// </summary>
    public void HideDuanyu()
    {
        if (hideQuickTextEnumerator != null)
        {
            StopCoroutine(hideQuickTextEnumerator);
            hideQuickTextEnumerator = null;
        }
        for (int i = 0; i < 4; i++)
        {
            playersQuickTextGo[i].SetActive(false);
        }
    }
    
    private void OnClickExpress(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        InitLabelState(false);
        ExpressContent.SetActive(true);
        DuanyuContent.SetActive(false);
    }
    private void OnClickDuanyu(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        InitLabelState(true);
        DuanyuContent.SetActive(true);
		DuanyuScrollView.ResetPosition();
        ExpressContent.SetActive(false);
    }
    /// <summary>
    /// Ignored outside the game view. The text is added when either type equals 1.
    /// </summary>
    void RollMsg(int type1, int type2, byte range, string msg)
    {
        if (MessageLogic.CurrView != CurrGameView.Game) return;
        if (type1 == 1 || type2 == 1)
        { 
            _UIRollText.AddText(msg, false);
        }
    }
    /// <summary>
    /// Only quick-chat messages are handled. type2 1 is an expression and 3 is a phrase, the same
    /// values OnClickExpression and OnClickText send. effID is the entry number, and any other
    /// type2 is dropped.
    /// </summary>
    void ChatMsg(int type1, int type2, byte siteId, int effID, string msg)
    {
        if (type1 == (int)ChatType.equickchat)
        {
            switch (type2)
            {
                case 1: ShowExpression(siteId, effID);
                    break;
                case 3: ShowQuikText(siteId, effID);
                    break;
            }
        }
    }

    void SendTool(int type1, int type2, int toolId, int sendSiteId, int toSiteId)
    {
        // Only the all-players send-tool notification is handled; every other message type returns
        // at once.
        if (type1 != (int)MsgType.Send_Buy_Tool_Message__None || type2 != (int)SendBuyToolMesOpt.SEND_BUY_TOOL_MES_OPT__ALL_SEND_BUY_TOOL_REQ) return;
        byte orgIndex = Desk.GetPlayerIndexBySiteId((byte)sendSiteId);
        byte targetIndex = Desk.GetPlayerIndexBySiteId((byte)toSiteId);
        byte toolSendIndex = orgIndex;
        byte toolReceIndex = targetIndex;
        // Observers see the table rotated, so both seats are converted to view seats before being
        // used for screen positions.
        if (Desk.Me.IsOb)
        {
            toolSendIndex = ReplayChangeView.Self.GetChangeViewPlayerId(orgIndex);
            toolReceIndex = ReplayChangeView.Self.GetChangeViewPlayerId(targetIndex);
        }
        // A second tool at the same receiver replaces the first one mid-flight. Tools aimed at
        // different receivers overlap, and only the newest is tracked.
        if (lastReceiveIndex == toolReceIndex && toolEnumerator != null)
        {
            StopCoroutine(toolEnumerator);
            if (lastPlayTool != null)
                Destroy(lastPlayTool);
            toolEnumerator = null;
            lastPlayTool = null;
            // Frees the prefab assets whose instances were just destroyed.
            Resources.UnloadUnusedAssets();
        }
        GameObject toolObj = null;
        string soundName = string.Empty;
        switch (toolId)
        {
            case (int)GameTool.CHICKEN:
                toolObj = Instantiate(Resources.Load("Prefabs/tools/Chicken")) as GameObject;
                soundName = "t_zhuaji";
                break;
            case (int)GameTool.BOMB:
                toolObj = Instantiate(Resources.Load("Prefabs/tools/Bomb")) as GameObject;
                soundName = "t_zhadan";
                break;
            case (int)GameTool.WATER:
                toolObj = Instantiate(Resources.Load("Prefabs/tools/Water")) as GameObject;
                soundName = "t_poshui";
                break;
            case (int)GameTool.FLOWER:
                toolObj = Instantiate(Resources.Load("Prefabs/tools/Rose")) as GameObject;
                soundName = "t_meigui";
                break;
            case (int)GameTool.TOMATO:
                toolObj = Instantiate(Resources.Load("Prefabs/tools/Tomato")) as GameObject;
                soundName = "t_fanqie";
                break;
			case (int)GameTool.HAND:
				toolObj = Instantiate(Resources.Load("Prefabs/tools/Hand")) as GameObject;
				soundName = "t_woshou";
				break;
			case (int)GameTool.CHEER:
				toolObj = Instantiate(Resources.Load("Prefabs/tools/Cheer")) as GameObject;
				soundName = "t_ganbei";
				break;
        }
        // An unknown toolId leaves toolObj null, and nothing is shown or played.
        if (null != toolObj)
        {
            toolObj.transform.parent = this.transform;
            toolObj.transform.position = UIUserInfo.Self.GetUserPos(toolSendIndex);
            // The rose prefab is drawn at 70% scale; all other tools use their prefab's own size.
            toolObj.transform.localScale = toolId == (int)GameTool.FLOWER ? new Vector3(0.7f, 0.7f, 0.7f) : Vector3.one;
            lastPlayTool = toolObj;
            lastReceiveIndex = toolReceIndex;

            // Works out the landing point; for water it may also flip the sprite before the flight
            // starts.
            Vector3 endPos = SetToolEndPos(toolObj, (GameTool)toolId, toolReceIndex);
            // The flight takes 0.6 seconds.
            toolEnumerator = SendToolAni(toolId, toolObj.transform, endPos, 0.6f, soundName);
            StartCoroutine(toolEnumerator);
        }
    }
    /// <summary>
    /// 设置道具结束位置
    /// </summary>
    /// <param name="go"></param>
    /// <param name="toolId"></param>
    private Vector3 SetToolEndPos(GameObject go, GameTool toolId, byte index)
    {
        Vector3 endPos = UIUserInfo.Self.GetUserPos(index);
        switch (toolId)
        {
            case GameTool.CHICKEN:
                if (index != 1)
                {
                    endPos += new Vector3(0.07f, 0.05f, 0f);
                }
                else
                {
                    endPos += new Vector3(0f, 0.05f, 0f);
                }
                break;
            case GameTool.WATER:
                if (index != 1)
                {
                    go.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
                    endPos += new Vector3(0.05f, 0.1f, 0f);
                }
                else
                {
                    endPos += new Vector3(-0.05f, 0.1f, 0f);
                }
                break;
            case GameTool.TOMATO:
                if (index != 1)
                {
                    endPos += new Vector3(0f, -0.08f, 0f);
                }
                else
                {
                    endPos += new Vector3(0f, -0.08f, 0f);
                }
                break;
            default:
                break;
        }
        return endPos;
    }

    /// <summary>
    /// Moves the tool with val = elapsed / time. With time 0.6 and a 0.02 s frame, the first step
    /// gives val ≈ 0.033. The last frame can push val past 1, but Vector3.Lerp clamps it, so the
    /// tool stops exactly on endPos.
    /// </summary>
    IEnumerator SendToolAni(int toolId, Transform targetTran, Vector3 endPos,float time,string soundName)
    {
        float val = 0;
        float tm = 0;
        Vector3 beginPos = targetTran.position;
        while (tm < time)
        {
            tm += Time.deltaTime;
            val = tm / time;
            targetTran.position = Vector3.Lerp(beginPos, endPos, val);
            yield return 1;
        }
        // The rose's animation sits on its first child; every other tool has it on its root.
        if (toolId == (int)GameTool.FLOWER)
        {
            targetTran.GetChild(0).GetComponent<UISpriteAnimation>().enabled = true;
        }
        else
        {
            targetTran.GetComponent<UISpriteAnimation>().enabled = true;
        }
        // Bomb and tomato play their sound on impact and then wait 1.5 s. The others wait 0.5 s,
        // play, then wait 1 s. Both paths add 1 s more, so the tool is destroyed 2.5 s after
        // landing.
        if (toolId == (int)GameTool.BOMB || toolId == (int)GameTool.TOMATO)
        {
            SoundHelper.Self.PlaySound(soundName,SoundType.uiSound);
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            SoundHelper.Self.PlaySound(soundName,SoundType.uiSound);
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForSeconds(1f);
        Object.Destroy(targetTran.gameObject);
    }
    private void OnClickMask(GameObject go)
    {
        Hide();
    }
    private void OnClickChatButton(GameObject go)
    {
		SoundHelper.Self.PlayButtonVolume();
        Show();
    }

    /// <summary>
    /// Only the window is deactivated; bubbles and tools already on screen keep running.
    /// </summary>
    public void Hide()
    {
        chatWindowGo.SetActive(false);
    }
    /// <summary>
    /// Every opening resets the window to the phrase tab, whatever tab was open last time.
    /// </summary>
    public void Show()
    {
        InitLabelState(true);
        ExpressContent.SetActive(false);
        DuanyuContent.SetActive(true);
        chatWindowGo.SetActive(true);
    }
    public void ShowMsg(string str)
    {
        _UIRollText.AddText(str, false);
    }
    public void ShowChatBtn(bool show)
    {
        chatBtnRoot.SetActive(show);
    }

    /// <summary>
    /// Converts the sender's seat to a view seat for observers and shows the expression only for
    /// view seats 0 to 3.
    /// </summary>
    public void ShowExpression(byte siteId, int i)
    {
        byte playerIndex = Desk.GetPlayerIdxBySiteId(siteId);
        byte viewIndex = playerIndex;
        if (Desk.Me.IsOb)
        {
            viewIndex = ReplayChangeView.Self.GetChangeViewPlayerId(playerIndex);
        }
        if (viewIndex >= 0 && viewIndex < 4)
        {
            UIUserInfo.Self.ShowExpression(viewIndex, i);
        }
    }

    public void ShowQuikText(byte siteId, int i)
    {
        CreateShowQuickText(siteId, i);
    }

    private void CreateShowQuickText(byte siteId, int i)
    {
        // playerIndex stays the real seat and picks the speaker's voice. viewIndex is the view
        // seat and picks the bubble.
        byte playerIndex = Desk.GetPlayerIdxBySiteId(siteId);
        byte viewIndex = playerIndex;
        if (Desk.Me.IsOb)
        {
            viewIndex = ReplayChangeView.Self.GetChangeViewPlayerId(playerIndex);
        }

        // A new phrase on the same seat stops the old timer and hides that bubble at once. A
        // phrase on another seat overwrites the tracked timer, so the earlier one still runs and
        // hides its own bubble three seconds after it started.
        if (lastPlayQuickTextIndex == viewIndex && hideQuickTextEnumerator != null)
        {
            StopCoroutine(hideQuickTextEnumerator);
            playersQuickTextGo[lastPlayQuickTextIndex].SetActive(false);
            hideQuickTextEnumerator = null;
        }
        if (viewIndex < 4)
        {
            // i indexes the local phrase list, so it must be 0 to 9.
            string phraseText = textsGo[i].transform.Find("Text").GetComponent<UILabel>().text;

            playersQuickTextGo[viewIndex].SetActive(true);
            playersQuickTextGo[viewIndex].transform.Find("bg/Text").GetComponent<UILabel>().text = phraseText;

            // The voice comes from the speaker's real seat, while the bubble appears at the view
            // seat.
            SoundHelper.Self.PlayChatSound("duanyu" + i,Desk.Players[playerIndex].SoundID);

            lastPlayQuickTextIndex = viewIndex;

            hideQuickTextEnumerator = HideQuickText(viewIndex);
            StartCoroutine(hideQuickTextEnumerator);
        }
    }

    /// <summary>
    /// The tracked reference is not cleared here. A later same-seat phrase may therefore stop an
    /// already finished timer and hide the bubble before showing it again.
    /// </summary>
    private IEnumerator HideQuickText(byte index)
    {
        yield return new WaitForSeconds(3);
        playersQuickTextGo[index].SetActive(false);
    }
    
    /// <summary>
    /// The clicked child's name must parse as a byte; it becomes the expression number sent with
    /// type2 1.
    /// </summary>
    private void OnClickExpression(GameObject go)
    {
		SoundHelper.Self.PlayButtonVolume();
        // 向对方发表表情
        MessageLogic.SendMsg_3_10((byte)ChatType.equickchat, 1, 0, byte.Parse(go.name), string.Empty);
        Hide();
    }
    private void OnClickText(GameObject go)
    {
		SoundHelper.Self.PlayButtonVolume();
        // 向对方发短语
        MessageLogic.SendMsg_3_10((byte)ChatType.equickchat, 3, 0, byte.Parse(go.name), string.Empty);
        Hide();
    }
}
