/*
 * Combat-record window with a friend tab, a match tab and a shared loading overlay. Show lazily
 * finds the children and wires the buttons, then always opens on the friend tab. IsFriendConShow
 * records the active tab. It decides which panel TabSelect swaps in and which panel's open detail
 * view blocks closing. The forwarding methods reach the panels only after Show has run Init.
 */
using UnityEngine;

public class UICombat : MonoBehaviour
{

	private static UICombat self;
    private Transform selfTran;

    private UISprite friendSprite;
    private UISprite matchSprite;

    private UIFriendCombat _UIFriendCombat;
    private UIMatchCombat _UIMatchCombat;

    private UILoadWait _UILoadWait;
        
    private bool IsInit;
    private bool IsFriendConShow;

    public static UICombat Self {
        get { return self;}
    }

	void Awake() 
	{
		// Only the first instance to wake becomes Self; later instances leave it unchanged. Every
		// instance still starts hidden.
		if (null == self)
		{
			self = this;
		}
        selfTran = transform;
        selfTran.gameObject.SetActive(false);
    }

    private void Init()
    {
        // Runs once, so repeated Show calls neither find children again nor add handlers again.
        // Until it runs, the child fields are null.
        if (!IsInit)
        {
            IsInit = true;
            Transform tabTran = selfTran.FindChild("tabs");
            friendSprite = tabTran.FindChild("friendTab/Sprite").GetComponent<UISprite>();
            matchSprite = tabTran.FindChild("matchTab/Sprite").GetComponent<UISprite>();

            GameObject iconCloseGo = selfTran.FindChild("background/BtnClose").gameObject;
            _UILoadWait = selfTran.FindChild("LoadWait").GetComponent<UILoadWait>();
            _UILoadWait.Init();

            Transform contentTran = selfTran.FindChild("contents");
            _UIFriendCombat = contentTran.FindChild("friendCon").GetComponent<UIFriendCombat>();
            _UIMatchCombat = contentTran.FindChild("matchCon").GetComponent<UIMatchCombat>();
            _UIFriendCombat.Init();
            _UIMatchCombat.Init();

            UIEventListener.Get(iconCloseGo).onClick = CloseCombat;
            UIEventListener.Get(friendSprite.gameObject).onClick = TabSelect;
            UIEventListener.Get(matchSprite.gameObject).onClick = TabSelect;
        }
    }

    public void Show()
    {
        // Init must come first because TabSelect reads friendSprite. Hide clears IsFriendConShow,
        // so TabSelect's early return does not skip this friend-tab selection.
        Init();
        selfTran.gameObject.SetActive(true);
        TabSelect(friendSprite.gameObject);
    }

    /// <summary>
    /// Needs Show to have run Init; before that _UIFriendCombat is null.
    /// </summary>
    public void ShowFriendCombatDetail(string offlineKey)
    {
        _UIFriendCombat.ShowDetails(offlineKey);
    }

    public void ShowMatchCombatDetail(int matchId, MatchRankRecordData rankData)
    {
        _UIMatchCombat.ShowDetail(matchId, rankData);
    }

    public void ShowLoading(float time, ExeFunction callback = null)
    {
        // Without a callback, a default one that just hides the overlay is supplied. Both branches
        // pass the same message and 15.
        if (null == callback)
        {
            _UILoadWait.ShowWaitingMsg("正在加载中...", 15f, delegate()
            {
                _UILoadWait.HideUI();
            });
        }
        else
        {
            _UILoadWait.ShowWaitingMsg("正在加载中...", 15f, callback);
        }
    }

    public void HideLoading()
    {
        _UILoadWait.HideUI();
    }

    public void ShowCopyTip()
    {
        _UIFriendCombat.ShowCopyTip();
    }

    public void Hide()
    {
        // The sub-panels are hidden only after Init, since their fields are null before it.
        // Resetting IsFriendConShow lets the next Show reselect the friend tab.
        StopAllCoroutines();
        if (IsInit)
        {
            _UILoadWait.HideUI();
            _UIMatchCombat.Hide(true);
            _UIFriendCombat.Hide(true);
        }
        IsFriendConShow = false;
        selfTran.gameObject.SetActive(false);
    }

    private void CloseCombat(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        // The close button does nothing while the active tab's panel reports an open detail view.
        if (IsFriendConShow)
        {
            if (_UIFriendCombat.IsDetailShow())
            {
                return;
            }
        }
        else
        {
            if (_UIMatchCombat.IsDetailShow())
            {
                return;
            }
        }
        Hide();
    }

    private void TabSelect(GameObject obj)
    {
        bool isFriendTab = (obj == friendSprite.gameObject);
        bool isMatchTab = (obj == matchSprite.gameObject);
        // Clicking the tab that is already active does nothing. After Show, a friend-tab click
        // returns here, while a match-tab click falls through.
        if (isFriendTab && IsFriendConShow)
        {
            return;
        }
        if (isMatchTab && !IsFriendConShow)
        {
            return;
        }
        // The active tab gets the selected sprite and depth 2, and the other tab depth 1, so the
        // active tab draws on top.
        friendSprite.spriteName = isFriendTab ? "bg_recharge_s" : "bg_recharge_nor";
        matchSprite.spriteName = isMatchTab ? "bg_recharge_s" : "bg_recharge_nor";
        if (isFriendTab)
        {
            IsFriendConShow = true;
            friendSprite.depth = 2;
            matchSprite.depth = 1;
            _UIFriendCombat.Show();
            _UIMatchCombat.Hide(false);
        }
        else if (isMatchTab)
        {
            IsFriendConShow = false;
            friendSprite.depth = 1;
            matchSprite.depth = 2;
            _UIFriendCombat.Hide(false);
            _UIMatchCombat.Show();
        }
    }

}
