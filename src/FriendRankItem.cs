/*
 * Shows one row of a friend ranking: a rank badge, nickname, a count, whether an invite code is
 * bound, and a head picture. Init finds the child widgets once and then clears the row.
 * SetRankInfo fills the row from a FriendRankData and makes it visible, and making it visible with
 * a nonzero user id starts a coroutine that downloads the head image. Every property setter writes
 * straight into its widget, so Init must run before any property is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class FriendRankItem : MonoBehaviour
{
    private int rankid = 0;
    public int RankId
    {
        get { return rankid; }
        set
        {
            rankid = value;
            // Rank 0 shows placeholder text on the plain background sprite. Ranks 1 to 3 use a
            // sprite named after the rank with an empty label, so rank 2 gives icon_rank2. Rank 4
            // or higher prints the number on the plain background.
            if (rankid == 0)
            {
                rankIdLabel.text = "暂无";
                rankIconSprite.spriteName = "bg_rank_num";
            }
            else if (rankid < 4)
            {
                rankIdLabel.text = string.Empty;
                rankIconSprite.spriteName = string.Format("icon_rank{0}", rankid);
            }
            else
            {
                rankIdLabel.text = rankid.ToString();
                rankIconSprite.spriteName = "bg_rank_num";
            }
            // Resizes the sprite to the pixel size of whichever sprite was just chosen.
            rankIconSprite.MakePixelPerfect();
        }
    }

    private string nick;
    public string Nick
    {
        get { return nick; }
        set
        {
            nick = value;
            nickLabel.text = nick;
        }
    }

    private int joinnum = 0;
    public int JoinNum
    {
        get { return joinnum; }
        set
        {
            joinnum = value;
            joinLabel.text = joinnum.ToString();
        }
    }

    private int agentid = 0;
    public int AgentId
    {
        get { return agentid; }
        set
        {
            agentid = value;
            // An agent id of 0 shows the not-bound text; any other value is shown inside the
            // bound-code text.
            if (agentid == 0)
            {
                agentLabel.text = "未绑定邀请码";
            }
            else
            {
                agentLabel.text = string.Format("已绑定邀请码:{0}", agentid);
            }
        }
    }

    private bool visible = false;
    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
            gameObject.SetActive(visible);

            // A download starts only for a real user, so clearing the row, which sets user id 0,
            // never fetches a head.
            if (visible && _userId != 0)
            {
                StartCoroutine(DownloadHeadTexture());
            }
        }
    }

    /// <summary>
    /// 排行榜label
    /// </summary>
    private UILabel agentLabel;
    private UILabel rankIdLabel;
    private UISprite rankIconSprite;
    private UITexture headTexture;
    private UILabel nickLabel;
    private UILabel joinLabel;
    private bool isInit = false;
    private Transform selfTran;
    /// <summary>
    /// 用户id
    /// </summary>
    private int _userId;
    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            selfTran = transform;
            rankIdLabel = selfTran.FindChild("rankid").GetComponent<UILabel>();
            rankIconSprite = selfTran.FindChild("rankid/icon").GetComponent<UISprite>();
            nickLabel = selfTran.FindChild("nick").GetComponent<UILabel>();
            agentLabel = selfTran.FindChild("agentid").GetComponent<UILabel>();
            joinLabel = selfTran.FindChild("num").GetComponent<UILabel>();
            headTexture = selfTran.FindChild("head").GetComponent < UITexture > ();
        }
        // Clear runs on every call, not only the first, so a reused item loses its old data and is
        // hidden.
        Clear();
    }

    public void SetRankInfo(FriendRankData data)
    {
        // The default head is set first, so a reused item does not keep its previous picture while
        // the new one downloads.
        headTexture.mainTexture = Resources.Load<Texture>("Head/hp_default");
        // _userId is set before Visible = true below, because the Visible setter reads it to
        // decide whether to download.
        _userId = data.userId;
        RankId = data.rankId;
        AgentId = data.agentId;
        Nick = data.userNick;
        JoinNum = data.num;
        Visible = true;
    }

    private void Clear()
    {
        // Stops a pending head download before the user id is zeroed, so it cannot finish later
        // and put a texture on the cleared row.
        StopAllCoroutines();
        _userId = 0;
        RankId = 0;
        AgentId = 0;
        Nick = string.Empty;
        JoinNum = 0;
        Visible = false;
    }

    /// <summary>
    /// 下载头像
    /// </summary>
    /// <returns></returns>
    IEnumerator DownloadHeadTexture()
    {
        string url = string.Format(GameConfig.URL_WECHAT_HEAD, _userId);
        // The tick count added as a query value makes each URL distinct, so caches treat every
        // request as new.
        WWW www = new WWW(url + "?t=" + System.DateTime.Now.Ticks);
        yield return www;
        // On failure the error is only logged, and the head keeps whatever texture it already had.
        if (www.error != null)
        {
            Debug.Log("DownloadHeadTexture error:" + www.error);
        }
        else
        {
            headTexture.mainTexture = www.texture;
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
