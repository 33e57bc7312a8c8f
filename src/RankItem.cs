using UnityEngine;

/// <summary>
/// 单个排行榜对象
/// </summary>
public class RankItem : MonoBehaviour
{
    /// <summary>
    /// The money.
    /// </summary>
    private long money;

    /// <summary>
    /// Gets or sets the money.
    /// </summary>
    /// <value>The money.</value>
    public long Money
    {
        get
        {
            return money;
        }
        set
        {
            money = value;
            moneyLabel.text = GameSDK.ToDecimal(money);
        }
    }

    /// <summary>
    /// The money label.
    /// </summary>
    private UILabel moneyLabel;

    /// <summary>
    /// The nick.
    /// </summary>
    private string nick;

    /// <summary>
    /// Gets or sets the nick.
    /// </summary>
    /// <value>The nick.</value>
    public string Nick
    {
        get
        {
            return nick;
        }
        set
        {
            nick = value;
            // Nicknames are cut to 6 characters with "..." appended so they fit the row.
            nickLabel.text = GameSDK.CutString(nick, 6, "...");
        }
    }

    /// <summary>
    /// The nick label.
    /// </summary>
    private UILabel nickLabel;

    /// <summary>
    /// The head texture.
    /// </summary>
    private UITexture headTexture;

    /// <summary>
    /// The head code.
    /// </summary>
    private int headCode;

    /// <summary>
    /// Gets or sets the head code.
    /// </summary>
    /// <value>The head code.</value>
    public int HeadCode
    {
        get
        {
            return headCode;
        }
        set
        {
            headCode = value;
            if (headCode >= 1 && headCode <= 24)
            {
                // Only codes 1 to 24 map to a bundled head image, "Head/h1" to "Head/h24".
                headTexture.mainTexture = Resources.Load<Texture>("Head/h" + headCode);
            }
            else if (headCode != 99)
            {
                // This path is lowercase "head" while Clear loads "Head"; Resources paths can be
                // case-sensitive on some platforms.
                headTexture.mainTexture = Resources.Load<Texture>("head/hp_default");
            }
        }
    }

    /// <summary>
    /// The index of the rank.
    /// </summary>
    private int rankIndex;

    /// <summary>
    /// Gets or sets the index of the rank.
    /// </summary>
    /// <value>The index of the rank.</value>
    public int RankIndex
    {
        get
        {
            return rankIndex;
        }
        set
        {
            rankIndex = value;
            // RankIndex is zero-based; the shown rank is one higher, so index 0 shows as rank 1.
            int rank = rankIndex+1;
            // Ranks 1 to 3 use their own icon and do not write rankLabel, which relies on Clear
            // having emptied it; from rank 4 on, a generic icon carries the number.
            if (rank < 4)
            {
                rankIcon.spriteName = "icon_rank_" + rank;
            }
            else
            {
                rankIcon.spriteName = "icon_rank_n";
                rankLabel.text = rank.ToString();
            }
        }
    }

    /// <summary>
    /// The rank icon.
    /// </summary>
    private UISprite rankIcon;

    /// <summary>
    /// The visible.
    /// </summary>
    private bool visible;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="RankItem"/> is visible.
    /// </summary>
    /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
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
        }
    }

    /// <summary>
    /// The rank label.
    /// </summary>
    private UILabel rankLabel;

    /// <summary>
    /// The is init.
    /// </summary>
    private bool isInit;

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            nickLabel = transform.FindChild("labNick").GetComponent<UILabel>();
            moneyLabel = transform.FindChild("labCoinNum").GetComponent<UILabel>();
            headTexture = transform.FindChild("sprHead").GetComponent<UITexture>();
            rankIcon = transform.FindChild("sprLevelIcon").GetComponent<UISprite>();
            rankLabel = rankIcon.transform.FindChild("rankNum").GetComponent<UILabel>();
        }
        // Init always clears and hides the row, so a reused row shows nothing until SetRankData is
        // called.
        Clear();
    }

    /// <summary>
    /// Clear this instance.
    /// </summary>
    private void Clear()
    {
        // Stops any coroutine still running on this row before it is blanked, so none can write
        // into it later.
        StopAllCoroutines();
        Nick = string.Empty;
        moneyLabel.text = string.Empty;
        headTexture.mainTexture = Resources.Load<Texture>("Head/hp_default");
        rankIcon.spriteName = string.Empty;
        rankLabel.text = string.Empty;
        Visible = false;
    }

    /// <summary>
    /// Sets the rank data.
    /// </summary>
    /// <param name="uid">Uid.</param>
    /// <param name="nick">Nick.</param>
    /// <param name="coin">Coin.</param>
    /// <param name="head">Head.</param>
    /// <param name="rankindex">Rankindex.</param>
    public void SetRankData(int uid, string nick, long coin, int head, int rankindex)
    {
        // The uid argument is not stored; only head, nick, coin and rank reach the row.
        HeadCode = head;
        Nick = nick;
        Money = coin;
        RankIndex = rankindex;
        // The row is shown only after every field has been filled.
        Visible = true;
    }
}
