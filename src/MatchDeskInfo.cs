/*
 * MatchDeskInfo runs the panel shown between StartMatchDesk and MatchDeskSucc. StartMatchDesk
 * turns on TableTranManager's numbers, hides the position words and dice, starts the match timer
 * and launches the MatchInfo coroutine. That coroutine fills in the play type and stake, shows a
 * random tip, brings up matchAni after 0.6 s and then swaps tips every 3 s without end. Init stops
 * the coroutine and hides everything; MatchDeskSucc, PlayGameStartAni and each new StartMatchDesk
 * call it. The return button sends the leave messages once per exit request.
 */
using UnityEngine;
using System.Collections;


public class MatchDeskInfo : MonoBehaviour
{
    private static MatchDeskInfo self;
    public static MatchDeskInfo Self { get { return self; } }

    public GameObject matchAni;
    private UILabel cointype;
    private UILabel playtype;
    private UILabel dijintype;

    private UILabel m_tipsLabel;


    private GameObject btnRreturnHall;
    private GameObject matchInfo;

    private IEnumerator matchDeskIEnum;
    private Transform selfTran;
    private GameObject[] peopleIcons = new GameObject[4];

    void Awake()
    {
        // Only the first instance becomes Self, and selfTran is set only for that instance. Later
        // instances still look up their children and run Init.
        if (self == null)
        {
            selfTran = transform;
            self = this;
        }

        // These child paths and matchAni's Plane0..Plane3 children must exist, and matchAni must
        // be assigned before Awake, or the lookups throw.
        cointype = transform.FindChild("MatchInfo/cointype").GetComponent<UILabel>();
        playtype = transform.FindChild("MatchInfo/playtype").GetComponent<UILabel>();
        dijintype = transform.FindChild("MatchInfo/dijin").GetComponent<UILabel>();

        m_tipsLabel = transform.FindChild("MatchInfo/root/tips").GetComponent<UILabel>();

        btnRreturnHall = transform.FindChild("MatchInfo/btnReturnHall").gameObject;
        string iconName;
        for (int i = 0; i < peopleIcons.Length; i++)
        {
            iconName = string.Format("{0}{1}", "Plane", i);
            peopleIcons[i] = matchAni.transform.FindChild(iconName).gameObject;
        }

        matchInfo = transform.FindChild("MatchInfo").gameObject;

        UIEventListener.Get(btnRreturnHall).onClick = ClickBtnReturnHall;
        Init();
    }

    

    private string[] tipsBlood = new string[]{
        "雀神麻将中不做大胡，也没有七小对、碰碰胡及其他特殊胡牌牌型",
        "雀神麻将使用的是108张数字牌",
        "游戏过程中不允许吃牌，是不是更放心了呢？",
        "桌面上碰出的牌上的箭头指向送碰的玩家",
        "玩家胡牌后点击该玩家面前的牌可以查看他每次出牌时的手牌",
        "如果觉得玩家出牌可疑，可以点击左上角举报",
        "有不明白的地方可以点击左上角帮助，巡场员24小时在线哦",
        "记牌器可以告诉您当前每张麻将牌还剩下多少张未出现",
        "觉得选择困难的时候可以试试托管",
        "每个牌局都支持视频回放，可以查询牌局过程中的任意细节",
        "漏胡以后在有新的进张之前不能胡牌哦",
        "抢杠胡或许是最悲伤的事情，不仅收不到钱，还要按照自摸支付给胡牌玩家",
        "每局游戏随机庄家",
        "血战玩法是指一家胡牌后还可以继续打，直到三家胡牌或者流局"
    };


    private string[] tipsTwo = new string[]{
        "二人雀神使用的是36张万字牌和28张风牌",
        "二人雀神增加了吃牌和听牌的操作，牌局节奏更明快",
        "二人雀神增加了碰碰胡、七小对、清一色、不求人、全求人等大胡，多种大胡翻倍结算",
        "二人雀神中听牌以后，可以看到对方的手牌哦",
        "二人雀神的具体规则可以在游戏规则页面查看",
    };


    public void Init()
    {
        if (matchDeskIEnum != null)
        {
            // Stopping the stored enumerator keeps a second tip loop from starting alongside the
            // first, and it is how the endless MatchInfo loop gets ended.
            StopCoroutine(matchDeskIEnum);
            matchDeskIEnum = null;
        }

        cointype.text = string.Empty;
        playtype.text = string.Empty;
        dijintype.text = string.Empty;

        matchInfo.SetActive(false);
        btnRreturnHall.SetActive(false);
        matchAni.SetActive(false);
    }

    private void ClickBtnReturnHall(GameObject go)
    {
        if (GameRun.Self.IsRequestExiting == false)
        {
            // The flag is set before sending, so further clicks send nothing while it stays true.
            // The desk message goes out only when Deskid is positive; the room message is always
            // sent.
            GameRun.Self.IsRequestExiting = true;
            if (Desk.Deskid > 0)
            {
                MessageLogic.SendMsg_3_1((byte)RoomType.Match, Desk.Deskid, 0);
            }
            MessageLogic.SendMsg_2_11((byte)RoomType.Match, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
        }

    }

    //匹配成功
    public void StartMatchDesk()
    {
        Init();

        TableTranManager.Self.SetNumberVisible(true);
        TableTranManager.Self.SetPosWordEnable(false);
        Saizi.Self.ShowTouZi(false);

        UIDaojishi.Self.StartMatchTimer();
        
        matchDeskIEnum = MatchInfo();
        StartCoroutine(matchDeskIEnum);
    }

    public void MatchDeskSucc()
    {
        UIDaojishi.Self.Init();

        TableTranManager.Self.SetNumberVisible(false);
        TableTranManager.Self.SetPosWordEnable(true);
        Saizi.Self.ShowTouZi(true);

        Init();
    }


    private IEnumerator MatchInfo()
    {
        
        matchInfo.SetActive(true);
        btnRreturnHall.SetActive(true);
        matchInfo.transform.localPosition = new Vector3(0,0,0);

        
        // Any play type other than playMj_2 is shown as XueZhan. The stake line shows diJin and
        // twice diJin, each passed through ToDecimal.
        playtype.text = Room.currRoomInfo.MJPlayType != (byte)GameMJPlayType.playMj_2 ? GameString.cnString.playType_XueZhan : GameString.cnString.playType_Two;
        dijintype.text = GameString.cnString.Sf_dijin + GameSDK.ToDecimal(Room.currRoomInfo.diJin) + "/" + GameSDK.ToDecimal(Room.currRoomInfo.diJin * 2);


        int length = tipsBlood.Length;
        // length comes from the same play-type test that picks the array below, so index always
        // falls inside the array it indexes.
        if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
        {
            length = tipsTwo.Length;
        }

        // Random.Range with int bounds excludes the upper one, so every tip can be picked. For
        // example, length 5 gives index 0..4.
        int index = UnityEngine.Random.Range(0, length);
        if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
        {
            m_tipsLabel.text = "提示:" + tipsTwo[index];
        }
        else
        {
            m_tipsLabel.text = "提示:" + tipsBlood[index];
        }

        yield return new WaitForSeconds(0.6f);
        // matchAni is set up only if it is not already showing. In two-player mode, icons 1 and 3
        // are hidden and 0 and 2 sit at opposite offset corners; otherwise all four show, with 0
        // and 2 placed on the z axis.
        if (matchAni.activeInHierarchy == false)
        {
            if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
            {
                peopleIcons[0].transform.localPosition = new Vector3(0.045f,0.004f,-0.025f);
                peopleIcons[2].transform.localPosition = new Vector3(-0.054f, 0.004f, 0.025f);
                peopleIcons[1].SetActive(false);
                peopleIcons[3].SetActive(false);
            }
            else
            {
                peopleIcons[0].transform.localPosition = new Vector3(0,0.004f,-0.055f);
                peopleIcons[2].transform.localPosition = new Vector3(0,0.004f,0.055f);
                peopleIcons[1].SetActive(true);
                peopleIcons[3].SetActive(true);
            }
            matchAni.SetActive(true);
        }

        //切换提示
        float lastTipTime = Time.time;
        while (true)
        {
            // This is checked every frame. A new tip, which may repeat the last one, appears once
            // more than 3 seconds have passed.
            if (Time.time - lastTipTime > 3)//提示切换时间
            {
                index = UnityEngine.Random.Range(0, length);
                if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
                {
                    m_tipsLabel.text = "提示:" + tipsTwo[index];
                }
                else
                {
                    m_tipsLabel.text = "提示:" + tipsBlood[index];
                }

                lastTipTime = Time.time;
            }

            // Yielding 5 only waits one frame; the loop never exits by itself.
            yield return 5;
        }
    }

    //实际开始游戏
    public void PlayGameStartAni(float time)
    {
        // time is not used; starting the game only clears the panel through Init.
        Init();
    }

}
