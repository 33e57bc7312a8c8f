using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using proto.mjvideo;
using Xunit;
using static Harness;

// The hall's web requests: the stand-in web server answers the files each test writes.
public class WebTests
{
    const string Combat = "UI Root/UICombat/contents/friendCon/";
    static readonly string[] Nicks = { "玩家10001", "乙", "丙", "丁" };

    // The four players of the recorded room as the record answers list them (the owner won 12).
    static string Players()
    {
        return "[" + string.Join(",", Nicks.Select((n, i) => $$"""{"nick":"{{n}}","balance":"{{(i == 0 ? 12 : -4)}}","uid":{{10001 + i}},"siteId":{{i}}}""")) + "]";
    }

    // The query (GET) or form (POST) of the last request to a path, as the stand-in server logged it.
    static NameValueCollection Request(Harness h, string path, bool form = false)
    {
        string line = null;
        h.RunUntil(() => (line = h.Server.Requests.FindLast(l => l.Contains(" " + path + " "))) != null);
        int q = line.IndexOf(" query="), f = line.IndexOf(" form=");
        return HttpUtility.ParseQueryString(form ? line.Substring(f + 6) : line.Substring(q + 7, f - q - 7));
    }

    // The announcement rolls across the hall's top strip (server broadcasts: ChatTests); the
    // system message fills its item, its sign being the MD5 the server computes (GameMath).
    [Fact]
    public void AnnouncementRollsAndSystemMessageShows()
    {
        using (Harness h = new Harness(web: w => w.Web("Poker/Majiang/getScrollMsg.json",
            """{"result":200,"data":[{"context":"新春活动开始啦"}]}""")))
        {
            h.Shows("UI Root/UIHall/Top/rollText/Label", "新春活动开始啦");

            h.Web("Poker/Majiang/getSystemMsg.json", """{"errorCode":"10000","data":[{"context":"第一行[ENTER]第二行","ctime":"2026-12-01 10:00:00","title":"维护公告"}]}""");
            h.Do("click UI Root/UIHall/Right/BtnMessage");
            string item = "UI Root/UIMessage/ScrollView/MsgItem/";
            h.Shows(item + "title", "维护公告");
            Assert.Equal("2026-12-01", h.Label(item + "time"));
            Assert.Equal("第一行\n第二行", h.Label(item + "content"));
            NameValueCollection q = Request(h, "/Poker/Majiang/getSystemMsg");
            Assert.Equal("30000010001", q["username"]);
            Assert.Equal(GameMath.getMd5Hash(q["username"] + q["timestamp"] + GameConfig.Md5Key), q["sign"]);
            Assert.Empty(h.Errors);
        }
    }

    // Each answer code of insertAgent shows its message; a malformed code is refused before
    // any request; success locks the input on the bound code. Then an agent application is sent.
    [Fact]
    public void BindInviterCodeAndApplyForAgent()
    {
        using (Harness h = new Harness())
        {
            string bind = "UI Root/UIAgent/bindContent/";
            h.Do("click UI Root/UIHall/Right/BtnDaili");

            h.Do("input " + bind + "Input 01234");
            h.Do("click " + bind + "NowBind");
            h.Do("click UI Root/UIMsgInfo/btnCancel"); // the button labelled 确定
            h.Shows(bind + "errorLabel", "绑定失败，请确认邀请码是否正确！");
            Assert.DoesNotContain(h.Server.Requests, l => l.Contains("insertAgent"));

            foreach ((string code, string said) in new[] { ("30002", "未查询到您输入的邀请码，请重新输入！"),
                ("30001", "您已经绑定邀请码了！"), ("10001", "绑定失败！"), ("10000", "绑定成功！") })
            {
                h.Frames(1.1f);
                h.Web("Poker/Majiang/insertAgent.json", "{\"data\":{\"code\":" + code + "}}");
                h.Do("input " + bind + "Input 10234");
                h.Do("click " + bind + "NowBind");
                h.Do("click UI Root/UIMsgInfo/btnCancel");
                h.Shows(bind + "errorLabel", said);
            }
            Assert.Equal("10234", Request(h, "/Poker/Majiang/insertAgent", true)["agentid"]);
            Assert.True(h.Shown(bind + "Binded"));
            Assert.False(h.Shown(bind + "NowBind"));
            Assert.Equal("10234", h.Find(bind + "Input").GetComponent<UIInput>().value);

            string apply = "UI Root/UIAgent/applyContent/";
            h.Do("click UI Root/UIAgent/tab/apply");
            h.Do("click " + apply + "NowApply");
            h.Shows(apply + "errorLabel", "姓名不可为空！");
            h.Web("Poker/Majiang/insertAgentApply.json", """{"data":{"code":10000}}""");
            foreach (string field in new[] { "name 张三", "mobile 13800000000", "idcard 420100199001011234", "wechat wx1", "qq 10000", "desc 开店" })
            {
                h.Do("input " + apply + "input_" + field);
            }
            h.Do("click " + apply + "NowApply");
            h.Shows(apply + "errorLabel", "已提交申请信息，请等待审核！");
            NameValueCollection form = Request(h, "/Poker/Majiang/insertAgentApply", true);
            Assert.Equal("张三", form["true_name"]);
            Assert.Equal("", h.Find(apply + "input_name").GetComponent<UIInput>().value);
            Assert.Empty(h.Errors);
        }
    }

    // The shop lists the goods and the payment history; buying sends the signed WeChat order,
    // the Android stand-in never reports it paid, so after the 30 s wait the client asks 2_109 and
    // shows the count the server answers.
    [Fact]
    public void RechargeListsGoodsAndRecordsAndBuyingCreditsNothing()
    {
        using (Harness h = new Harness("on 2_109\nsend 2 109 l:8\n"))
        {
            h.Web("Api/Pay/getGoodList.json", """{"data":[{"product_id":"p1","id":7,"name":"10元宝","description":"","price":600,"sort":1,"amount":10,"bonus":3}]}""");
            h.Web("Api/Pay/getPayRecord.json", "{\"data\":[" + string.Join(",", new[] { (1, 0), (0, 10234), (7, 0) }.Select((r, i) =>
                $$"""{"tradeno":"T{{i}}","amount":"6","coin":600,"pagentid":{{r.Item2}},"order_status":{{r.Item1}},"dtime":"2026-12-01"}""")) + "]}");
            h.Web("Api/Pay/weixinOrder.json", """{"act":"order","errorCode":0,"data":{"prepay_id":"wx1"}}""");
            h.Do("click UI Root/UIHall/Left/btnAdd");
            string good = "UI Root/UIRechage/Content1/ScrollView/Grid/Item1(Clone)/";
            h.Shows(good + "Button/Price", "￥6");
            Assert.Equal("10元宝", h.Label(good + "Diamond"));
            Assert.False(h.Shown(good + "saleNum")); // the bonus shows only with an inviter
            string records = null;
            h.RunUntil(() => (records = h.Do("show UI Root/UIRechage/Content2")).Contains("T2"));
            foreach (string said in new[] { "已支付", "待支付", "支付失败", "未绑定", "\"10234\"", "\"6\"" })
            {
                Assert.Contains(said, records);
            }

            h.Do("click " + good + "Button");
            Assert.False(h.Shown("UI Root/UIRechage"));
            Assert.Equal("¥6 =", h.Label("UI Root/UIBuyDiamond/Content1/Content/rmb"));
            List<string> log = Logs();
            float paid = UnityEngine.Time.time;
            h.Do("click UI Root/UIBuyDiamond/Content1/SkipButton");
            Assert.Equal("请稍后...", h.Label("UI Root/UIFrmProgress/Label"));
            NameValueCollection order = Request(h, "/Api/Pay/weixinOrder", true);
            Assert.Equal("7", order["goodid"]);
            Assert.Equal(GameMath.getMd5Hash(order["username"] + "7" + order["timestamp"] + GameConfig.Md5Key), order["sign"]);
            h.RunUntil(() => Logged(log, "DoWeChatPay(", "wx1"));
            h.Frames(29.5f - (UnityEngine.Time.time - paid)); // the order's 30 s wait runs out
            Assert.DoesNotContain(h.Server.Received, l => l.StartsWith("recv 2_109"));
            h.Frames(1);
            h.Sent("2_109");
            // The hall shows the server's count (8, spent elsewhere meanwhile), nothing added.
            h.RunUntil(() => h.Label("UI Root/UIHall/Left/Yuanbao") == "8");
            Assert.False(h.Shown("UI Root/UIFrmProgress"));

            // The phone's pay result (here cancelled) asks 2_109 at once and takes the spinner down.
            h.Do("click UI Root/UIHall/Left/btnAdd");
            h.RunUntil(() => h.Shown(good + "Button"));
            // The reopened shop fills the history rows it kept from the top.
            string first = "UI Root/UIRechage/Content2/ScrollView/Grid/Item2(Clone)";
            h.Shows(first + "/No", "T0");
            Assert.Equal(0, h.Find(first).transform.localPosition.y);
            h.Do("click " + good + "Button");
            h.Do("click UI Root/UIBuyDiamond/Content1/SkipButton");
            Assert.True(h.Shown("UI Root/UIFrmProgress"));
            h.Do("native OnWeChatPayResult {\"errCode\":-2}");
            Assert.False(h.Shown("UI Root/UIFrmProgress"));
            h.Sent("2_109", 2);
            Assert.Empty(h.Errors);
        }
    }

    // The friend leaderboard (win tab by default) shows the ranked rows; the wealth tab asks type 2.
    // The win list, hidden (the room tab) while it loads, is asked again when shown; a late
    // answer is drawn only on its own tab; the third tab shows no rows.
    [Fact]
    public void FriendLeaderboardShowsRows()
    {
        string data = string.Join(",", "甲乙丙丁".Select((n, i) => $$"""{"uid":{{10002 + i}},"nick":"{{n}}","pcode":{{(i == 0 ? 10234 : 0)}},"num":{{30 - i}}}"""));
        using (Harness h = new Harness())
        {
            string rank = "UI Root/UIHall/Center/Main/Rank";
            string tabs = "UI Root/UIHall/Center/Main/Tabs/";
            h.Web("api/games/tableList", """{"result":"200","record":[]}""");
            h.Do("click " + tabs + "roomTab/Sprite");
            h.Web("Poker/Majiang/getRank.json", """{"result":"200","data":[""" + data + "]}");
            h.Do("click " + tabs + "rankTab/Sprite");
            h.Do("click " + tabs + "roomTab/Sprite");
            h.Do("click " + tabs + "rankTab/Sprite");
            string rows = null;
            h.RunUntil(() => (rows = h.Do("show " + rank)).Contains("\"丁\""));
            foreach (string said in new[] { "\"甲\"", "已绑定邀请码:10234", "未绑定邀请码", "\"30\"", "[icon_rank1]", "\"4\"" })
            {
                Assert.Contains(said, rows);
            }
            List<string> log = Logs();
            h.Do("click " + rank + "/tabs/richTab/Sprite");
            h.Do("click " + rank + "/tabs/lanTab/Sprite");
            h.RunUntil(() => Request(h, "/Poker/Majiang/getRank")["type"] == "2");
            h.RunUntil(() => Logged(log, "loadRankDataIEnum:result="));
            Assert.DoesNotContain("\"甲\"", h.Do("show " + rank));
            h.Do("click " + rank + "/tabs/winTab/Sprite");
            Assert.Contains("\"甲\"", h.Do("show " + rank));
            h.Do("click " + rank + "/tabs/lanTab/Sprite");
            Assert.DoesNotContain("\"甲\"", h.Do("show " + rank));
            Assert.Empty(h.Errors);
        }
    }

    static void SetupCombat(Harness h)
    {
        h.Web("Poker/Majiang/getCombatRecord.json", $$"""{"result":200,"data":[{"tabkey":"123456","offlinekey":"OFF1","dtime":"2026-12-01 20:00:00","owner":"玩家10001","players":{{Players()}},"hupai":"15,0|16,0|21,0|21,0","btsite":0,"difen":1,"ptype":"4","rounds":8}]}""");
        h.Web("Poker/Majiang/getCombatDetail.json", $$"""{"result":200,"data":[{"round":"R0001","roundid":"1","dtime":"2026-12-01 20:05:30","players":{{Players()}}}]}""");
        Replay(h, Record());
        h.Do("click UI Root/UIHall/Right/BtnRecord");
        h.RunUntil(() => h.Shown(Combat + "ScrollView/Grid/Item(Clone)/Name3"));
    }

    // A named pipe as a web answer: the stand-in server's read of it waits until the test writes it.
    [System.Runtime.InteropServices.DllImport("libc")]
    static extern int mkfifo(string path, uint mode);

    static void Replay(Harness h, byte[] bytes)
    {
        h.Web("game/webtool/req/getplayinfo.php", "");
        File.WriteAllBytes(Path.Combine(h.WebDir, "game/webtool/req/getplayinfo.php"), bytes);
    }

    // The tiles a site is dealt: the dealer (site 0) 14, the others 13.
    static List<int> Dealt(int site)
    {
        return Enumerable.Range(0, site == 0 ? 14 : 13).Select(k => 21 + (site * 11 + k) % 9).ToList();
    }

    // One round: site 0 deals and discards, site 1 draws and wins on it (gang: after the draw, an an gang
    // whose coin changes the record lacks).
    static byte[] Record(bool gang = false)
    {
        ZhjMessage m = new ZhjMessage { zj_roomid = 1, zj_deskid = 1234, zj_steps = 3, zj_acInfo = new ActInfMessage { dijin = 2, desktype = 4 } };
        for (uint s = 0; s < 4; s++)
        {
            m.zj_site.Add(s);
            m.zj_nick.Add(new Namenich { strNich = Nicks[s] });
            m.zj_uid.Add(10001 + s);
            m.zj_sex.Add(1);
            m.zj_coin.Add(100);
            List<int> dealt = Dealt((int)s);
            for (int k = 0; k < 15; k++)
            {
                m.zj_fapai.Add(k < dealt.Count ? (uint)dealt[k] : 0u);
            }
            m.zj_acInfo.endUser.Add(new PlayMessage { u_fen_hup = s == 1 ? 30 : 0, u_fen_bhup = s == 1 ? 0 : -10 });
        }
        foreach (uint x in new uint[] { 3, 4, 14, 15 })
        {
            m.zj_saiz.Add(x);
        }
        m.zj_opt.Add(new OptMessage { site = 0, opt = 3, pai = 21 });
        m.zj_opt.Add(new OptMessage { site = 1, opt = 20, pai = 33 });
        if (gang)
        {
            m.zj_opt.Add(new OptMessage { site = 1, opt = 10, pai = 23 });
        }
        m.zj_opt.Add(new OptMessage { site = 1, opt = 40, pai = 33 });
        m.zj_acInfo.winUser.Add(new PlayWinMessage { w_site = 1, w_hupai = 33 });
        using (MemoryStream ms = new MemoryStream())
        {
            ProtoBuf.Serializer.Serialize(ms, m);
            return ms.ToArray();
        }
    }

    // The replay table shows the record's room, players and dealt hands, then plays to the end.
    static void AssertReplayPlays(Harness h)
    {
        h.RunUntil(() => h.Shown("UI Root/TableInfo/topLeft/roomInfo/Tabkey"));
        Assert.False(h.Shown("UI Root/UIHall"));
        Assert.Contains("001234", h.Label("UI Root/TableInfo/topLeft/roomInfo/Tabkey"));
        string table = h.Do("show UI Root/UIUserInfo");
        foreach (string nick in Nicks)
        {
            Assert.Contains("\"" + nick + "\"", table);
        }
        HandsPai hands = GameRun.Self.playerHandsPai;
        h.RunUntil(() => h.Shown("UI Root/ReplayCtrl/slider"), 30);
        for (byte p = 0; p < 4; p++)
        {
            List<int> shown = new List<int>();
            for (byte k = 0; k < 14; k++)
            {
                Majiang mj = hands.GetHandsPai(p, k);
                if (mj.Visible)
                {
                    shown.Add(mj.PaiVal);
                }
            }
            Assert.Equal(Dealt(p).Order(), shown.Order());
        }
        h.RunUntil(() => h.Find("UI Root/ReplayCtrl/slider").GetComponent<UISlider>().value == 1f, 60);
        Assert.Equal("bg_huifang_play", h.Find("UI Root/ReplayCtrl/playBtn").GetComponent<UISprite>().spriteName);
        Assert.DoesNotContain(h.Server.Received, l => l.StartsWith("recv 4_"));
    }

    // The record lists the room with its players; its details list the rounds, a round's
    // replay code is shared and copied, the room's result card is drawn for sharing, and the
    // round's replay plays (ProtobufWrap.Deserialize).
    [Fact]
    public void CombatRecordDetailsShareAndReplay()
    {
        using (Harness h = new Harness())
        {
            SetupCombat(h);
            // The record, hidden (the match tab) while its first page loads, asks again when shown.
            h.Do("click UI Root/UICombat/background/BtnClose");
            h.Frames(0.1f);
            h.Do("click UI Root/UIHall/Right/BtnRecord");
            h.Do("click UI Root/UICombat/tabs/matchTab/Sprite");
            h.Do("click UI Root/UICombat/tabs/friendTab/Sprite");
            h.RunUntil(() => h.Shown(Combat + "ScrollView/Grid/Item(Clone)/Name3"));
            string row = Combat + "ScrollView/Grid/Item(Clone)/";
            Assert.Equal("一脚癞油", h.Label(row + "GameType"));
            Assert.Equal("乙", h.Label(row + "Name1"));
            Assert.Equal("12", h.Label(row + "Score0"));

            List<string> log = Logs();
            h.Do("click " + row + "Share");
            Assert.Equal("123456", h.Label("UI Root/GamblingSunfen/TableKey"));
            Assert.Equal("丁", h.Label("UI Root/GamblingSunfen/user3/lbname"));
            h.RunUntil(() => Logged(log, "ShareSDK share to WeChat", "hhmjShare.png"));
            Assert.True(File.Exists(Path.Combine(h.Data, "hhmjShare.png")));

            // The rounds, failed (no answer) or closed while loading, are asked again on the next open.
            string details = Path.Combine(h.WebDir, "Poker/Majiang/getCombatDetail.json");
            File.Move(details, details + ".off");
            h.Do("click " + row + "Detail");
            h.RunUntil(() => !h.Shown("UI Root/UICombat/LoadWait"));
            h.Do("click UI Root/UICombat/background/BtnClose");
            File.Move(details + ".off", details);
            h.Do("click " + row + "Detail");
            h.Do("click UI Root/UICombat/background/BtnClose");
            h.Do("click " + row + "Detail");
            string detail = Combat + "detail/";
            string round = detail + "ScrollView/Grid/Item(Clone)/";
            h.Shows(round + "Jushu", "第1局");
            Assert.Equal(" 20:05", h.Label(round + "time"));
            Assert.Equal("-4", h.Label(round + "Score3"));
            Assert.Equal("丙", h.Label(detail + "player2"));
            Assert.Equal("OFF1", Request(h, "/Poker/Majiang/getCombatDetail")["offlinekey"]);

            h.Do("click " + round + "Copy");
            Assert.True(h.Shown(detail + "ScrollView/tip"));
            Assert.True(Logged(log, "copyTextToClipboard(", "R0001"));
            h.Do("click " + round + "Share");
            h.RunUntil(() => Logged(log, "ShareSDK share to WeChat", "R0001"));

            h.Do("click " + round + "Replay");
            Assert.Equal("R0001", Request(h, "/game/webtool/req/getplayinfo.php")["replayid"]);
            AssertReplayPlays(h);
            Assert.False(h.Shown("UI Root/UICombat"));
            Assert.Empty(h.Errors);
        }
    }

    // A replay by code: an unknown code (empty answer) says so, a known one plays, its gang step
    // without recorded coin changes too.
    [Fact]
    public void ReplayByCode()
    {
        using (Harness h = new Harness())
        {
            SetupCombat(h);
            string check = Combat + "checkReplay/";
            h.Do("click " + Combat + "Left/BtnCheckJuhao");
            h.Do("click " + check + "btnOK");
            h.Shows(check + "Tips", "请输入回放码!");
            // An answer that comes after the loading has timed out loads nothing (the retry
            // below is answered).
            string play = Path.Combine(h.WebDir, "game/webtool/req/getplayinfo.php");
            File.Delete(play);
            Assert.Equal(0, mkfifo(play, (uint)(UnixFileMode.UserRead | UnixFileMode.UserWrite)));
            h.Do("input " + check + "InputJuhao R0001");
            h.Do("click " + check + "btnOK");
            h.Frames(15.5f);
            h.Shows(check + "Tips", "请求数据超时!");
            File.WriteAllBytes(play, Record());
            // A plain file takes the pipe's place at once, so the server, still answering, finds its path.
            File.WriteAllBytes(play + ".0", new byte[0]);
            File.Move(play + ".0", play, true);
            Replay(h, new byte[0]);
            h.Do("input " + check + "InputJuhao R0404");
            h.Do("click " + check + "btnOK");
            h.Shows(check + "Tips", "回放码不存在!");
            Replay(h, Record(gang: true));
            h.Do("input " + check + "InputJuhao R0001");
            h.Do("click " + check + "btnOK");
            AssertReplayPlays(h);
            Assert.Equal("R0001", Request(h, "/game/webtool/req/getplayinfo.php")["replayid"]);
            Assert.Empty(h.Errors);
        }
    }

    // The match tab lists the player's matches; a row's details list the ranking.
    [Fact]
    public void MatchRecordAndRanking()
    {
        using (Harness h = new Harness())
        {
            h.Web("Poker/Majiang/getCombatRace.json", """{"result":200,"data":[{"autoid":9,"bsname":"周赛","apptimes":2,"stime":"12-01","etime":"12-07","maxjifen":88,"maxtime":1700000000,"ranknum":3,"reward":50,"uid":10001}]}""");
            h.Web("Poker/Majiang/getCombatRaceDetail.json", """{"result":200,"data":[{"uid":10009,"nick":"冠军","apptimes":1,"maxjifen":120,"maxtime":1700000000,"ranknum":1,"reward":200}]}""");
            h.Do("click UI Root/UIHall/Right/BtnRecord");
            h.Do("click UI Root/UICombat/tabs/matchTab/Sprite");
            // Left for the friend tab before the list's reply and back: the list still loads.
            h.Do("click UI Root/UICombat/tabs/friendTab/Sprite");
            h.Do("click UI Root/UICombat/tabs/matchTab/Sprite");
            string row = "UI Root/UICombat/contents/matchCon/ScrollView/MatchRecordItem(Clone)/";
            h.Shows(row + "top/matchName", "周赛");
            Assert.Equal("12-01至12-07", h.Label(row + "top/matchTime"));
            Assert.Equal("88", h.Label(row + "center/bestScore"));

            h.Do("click " + row + "top/detailBtn");
            // Back before the ranking's reply and the same match again: the ranking still loads.
            h.Do("click UI Root/UICombat/background/BtnClose");
            h.Do("click " + row + "top/detailBtn");
            h.RunUntil(() => h.Do("show UI Root/UICombat/contents/matchCon/detail/rankList").Contains("冠军"));
            Assert.Equal("9", Request(h, "/Poker/Majiang/getCombatRaceDetail")["bsid"]);
            Assert.Empty(h.Errors);
        }
    }
}
