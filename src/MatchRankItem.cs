/*
 * Shows one row of a match leaderboard: a rank badge, nickname, best score, join count, a time and
 * a head picture. Init finds the widgets once and then clears the row. SetRankInfo copies a
 * MatchRankRecordData into the properties and shows the row last, and showing it with a nonzero
 * user id starts a coroutine that downloads the head image. The setters write straight into the
 * widgets, so Init must run before any of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 比赛排行榜
public class MatchRankItem : MonoBehaviour
{
    /// <summary>
    /// 排名ID
    /// </summary>
    private int rankid = 0;
    public int RankId
    {
        get { return rankid; }
        set
        {
            rankid = value;
            // Rank 0 shows placeholder text on the plain background sprite. Ranks 1 to 3 show a
            // sprite named after the rank with an empty label, so rank 3 gives icon_rank3. Rank 4
            // or higher prints the number.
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

    /// <summary>
    /// 昵称
    /// </summary>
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

    /// <summary>
    /// 参赛次数
    /// </summary>
    private int joinnum = 0;
    public int JoinNum
    {
        get { return joinnum; }
        set
        {
            joinnum = value;
            joinLabel.text = string.Format("参赛次数:{0}",joinnum);
        }
    }

    /// <summary>
    /// 成绩
    /// </summary>
    private int score;
    public int Score
    {
        get { return score; }
        set
        {
            score = value;
            scoreLabel.text = string.Format("最佳成绩:{0}",score);
        }
    }

    /// <summary>
    /// 晋级时间
    /// </summary>
    private int jftime = 0;
    public int JFTime
    {
        get { return jftime; }
        set
        {
            jftime = value;
            // A time of 0 leaves the label empty; other values are passed as a string to
            // GameSDK.GetNoralTime and shown down to the second.
            if (jftime == 0)
            {
                jfTimeLabel.text = string.Empty;
            }
            else
            {
                jfTimeLabel.text = GameSDK.GetNoralTime(jftime.ToString()).ToString("yyyy/MM/dd HH:mm:ss");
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

            // _userid must be set before Visible becomes true, as SetRankInfo does, or no download
            // starts.
            if (visible && _userid != 0)
            {
                StartCoroutine(DownloadHeadTexture());
            }
        }
    }

    /// <summary>
    /// 排行榜label
    /// </summary>
    private UILabel rankIdLabel;
    private UISprite rankIconSprite;
    private UITexture headTexture;
    private UILabel nickLabel;
    private UILabel joinLabel;
    private UILabel scoreLabel;
    private UILabel jfTimeLabel;
    private bool isInit = false;
    private Transform selfTran;
    /// <summary>
    /// 用户id
    /// </summary>
    private int _userid;
    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            selfTran = transform;
            rankIdLabel = selfTran.FindChild("rankId").GetComponent<UILabel>();
            rankIconSprite = selfTran.FindChild("rankId/icon").GetComponent<UISprite>();
            nickLabel = selfTran.FindChild("nick").GetComponent<UILabel>();
            scoreLabel = selfTran.FindChild("score").GetComponent<UILabel>();
            joinLabel = selfTran.FindChild("joinnum").GetComponent<UILabel>();
            jfTimeLabel = selfTran.FindChild("jftime").GetComponent<UILabel>();
            headTexture = selfTran.FindChild("head").GetComponent<UITexture>();
        }
        // Clear runs on every Init, so a reused row starts empty and hidden.
        Clear();
    }

    public void SetRankInfo(MatchRankRecordData data)
    {
        // The user id is set first so the Visible setter at the end of this method can see it.
        _userid = data.uid;
        RankId = data.rankId;
        Nick = data.nick;
        Score = data.jifen;
        JoinNum = data.haveJoin;
        JFTime = data.jftime;
        Visible = true;
    }

    /// <summary>
    /// 清空排行榜
    /// </summary>
    private void Clear()
    {
        // Stopping coroutines first keeps an unfinished download from setting a texture on the
        // cleared row.
        StopAllCoroutines();
        _userid = 0;
        RankId = 0;
        Nick = string.Empty;
        Score = 0;
        JoinNum = 0;
        JFTime = 0;
        Visible = false;
    }

    /// <summary>
    /// 下载头像
    /// </summary>
    /// <returns></returns>
    IEnumerator DownloadHeadTexture()
    {
        string url = string.Format(GameConfig.URL_WECHAT_HEAD, _userid);
        // The tick count added as a query value makes each URL distinct, so caches treat every
        // request as new.
        WWW www = new WWW(url + "?t=" + System.DateTime.Now.Ticks);
        yield return www;
        // On failure the error is only logged, and the head keeps its current texture.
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
        // Only the head download stops: the labels may never have been found (no Init), and
        // the object's state is not changed while it is destroyed.
        StopAllCoroutines();
    }
}
