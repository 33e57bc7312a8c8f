using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The table and the hand rules, driven through cmd 4 messages from the
// stand-in server. Tile values: 10..18 条, 21..29 万, 32..40 筒; laizi 25 and pizi 24 throughout.
public class TableTests
{
    const string Btn = "UI Root/UIOperHelper/root/btn/";
    const string Hand13 = "10 10 12 12 12 24 24 32 33 36 37 38 39";

    // A joined friend table (2_106 reply, MessageLogic's DESK block): key 123456, me at seat 0.
    static Harness Seated()
    {
        Harness h = new Harness();
        string players = string.Concat(Enumerable.Range(0, 4).Select(s =>
            " b:" + s + " i:" + (10001 + s) + " s36:P" + s + " b:1 b:0 l:100 l:100 i:0 s36:city i:3 i:2 i:1700000000"));
        h.Push("send 2 106 b:0 i:1 s6:123456 b:0 b:0 i:2 b:0 b:4" + players);
        h.Sent("4_60");
        return h;
    }

    // The 4_60 answer (GameMsg.DealMsg_4_60), a hand in progress: my tiles (the last one drawn last),
    // 13 for the others; waitfor 1 = my turn, 0 = seat `turn` acts, 2 = the others answer the last
    // record; records: the table's past moves, 4 bytes each (oper, seat, tile, discarding seat), the
    // first being the pizi flip; play type 2 = the two-player table.
    static string Snapshot(string hand, int waitfor, int turn = 1, string records = "", int playType = 0)
    {
        byte[] tiles = hand.Split(' ').Select(byte.Parse).ToArray();
        string[] moves = records.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string s = "send 4 60 s15:J1 b:0 b:" + playType + " i:2 s6:123456 i:8 b:2 b:" + tiles.Length + " b:13 b:13 b:13";
        foreach (var g in tiles.GroupBy(t => t))
        {
            s += " b:" + g.Key + " b:" + g.Count();
        }
        s += " b:3 b:4 b:0 b:0 b:24 b:1 b:25 b:0 b:" + moves.Length / 4 + string.Concat(moves.Select(m => " b:" + m)) + " b:" + waitfor + " b:60 b:0 i:0 l:0 l:0 l:0 l:0 b:0 b:0 b:0";
        return s + " b:" + turn + " b:15 b:15 b:0 b:" + tiles.Last() + " b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:1";
    }

    // 4_50 (GameMsg.DealMsg_4_50): type 1 = the room is over; per seat the hu score and the total.
    static string Score(int type, long[] hu, long[] total)
    {
        string s = "send 4 50 b:0 b:" + type + " i:1 i:4 i:1 b:0 b:0 b:0 b:14 b:0 b:0 b:4";
        for (int i = 0; i < 4; i++)
        {
            s += " l:" + (hu[i] > 0 ? 40 : 0) + " i:0 i:0 i:0 l:0 l:0 l:0 l:0 l:" + hu[i] + " l:" + Math.Min(0, hu[i]) + " l:" + total[i] + " h:0 h:0"
                + string.Concat(Enumerable.Repeat(" h:0", 33)) + " l:" + total[i] + " l:0 b:0 b:0 b:0 b:0 b:0";
        }
        return s + " i:1700000000";
    }

    static List<Majiang> Mine => GameRun.Self.playerHandsPai.MyPaiArr;

    static string Ops => string.Join(",", MJHelper.CurrOper.Select(o => o.Oper.ToString().Substring(5) + ":" + o.Pai));

    // Slots 1..n hold the hand in order (laizi first); slot 0 the drawn tile.
    static void AssertSortedHand(int count)
    {
        List<Majiang> hand = Mine.Skip(1).Where(m => m.Visible).ToList();
        Assert.Equal(count, hand.Count + (Mine[0].Visible ? 1 : 0));
        Assert.Equal(hand.OrderBy(m => m.isLaizi ? 0 : 1).ThenBy(m => m.PaiVal).Select(m => m.PaiVal), hand.Select(m => m.PaiVal));
    }

    // The path of my last hand tile of this value, read off the screen (its face: {25}, or {25_lz} for a laizi).
    static string TilePath(Harness h, byte val)
    {
        string line = h.Do("show Game/HandsPai/keypoint/trans_Hands_0").Split('\n').Last(l => l.EndsWith("/render {" + val + "}") || l.EndsWith("/render {" + val + "_lz}"));
        return line.Substring(0, line.LastIndexOf("/render"));
    }

    // A finger taps a hand tile twice (TouchManager: the first tap arms it, the second plays it).
    static void Tap(Harness h, byte val)
    {
        string tile = TilePath(h, val);
        for (int i = 0; i < 2; i++)
        {
            h.Do("press " + tile + " true");
            h.Frames(0.1f);
            h.Do("press " + tile + " false");
        }
    }

    // Deal (4_10, answered 4_10 after the animation), start of turn (4_20), discard by touching
    // a tile (4_21), peng on another's discard via the button, then the server's auto-discard (4_90).
    [Fact]
    public void PlaysAHand()
    {
        using (Harness h = Seated())
        {
            h.Push("send 4 10 s15:J1 b:0 b:0 b:3 b:4 b:0 b:0 b:0 b:14 b:10 b:11 b:12 b:13 b:14 b:15 b:16 b:17 b:18 b:26 b:26 b:32 b:33 b:35 i:1 i:8 b:24 b:25");
            h.Frames(12);
            Assert.Equal("00", h.Sent("4_10"));
            AssertSortedHand(14);
            h.Push("send 4 20 b:0 i:0 b:0 i:83 b:0");
            Assert.Equal("00032300", h.Sends("4_21", () => Tap(h, 35)));
            AssertSortedHand(13);
            h.Push("send 4 21 b:0 b:3 b:35 b:0 b:0 b:0");
            h.Push("send 4 20 b:1 i:0 b:5 i:82 b:0");
            h.Push("send 4 21 b:1 b:3 b:26 b:1 b:0 b:0");
            Assert.True(h.Shown(Btn + "peng"));
            Assert.Equal("00071a00", h.Sends("4_21", () => h.Do("click " + Btn + "peng/Btn")));
            h.Push("send 4 21 b:0 b:7 b:26 b:1 b:0 b:0");
            AssertSortedHand(11);
            Assert.Equal("00032000", h.Sends("4_21", () => h.Push("send 4 90 b:0 b:3 b:32")));
            AssertSortedHand(10);

            // Resumes (4_60) while the others may answer: my last discard is shown, not sent again;
            // after seat 1's laizi gang, before any discard of its own, its next discard is claimable.
            h.Push(Snapshot(Hand13, 2, records: "3 0 24 0 3 0 36 0"));
            h.Push(Snapshot(Hand13, 2, records: "3 0 24 0 12 1 25 1"));
            h.Push("send 4 21 b:1 b:3 b:10 b:1 b:0 b:0");
            Assert.Equal("PENG:10", Ops);
            h.Sends("4_21", () => h.Do("click " + Btn + "peng/Btn"));
            Assert.Equal(new[] { "00032300", "00071a00", "00032000", "00070a00" }, h.SentAll("4_21"));
            Assert.Empty(h.Errors);
        }
    }

    // The claim and self-draw rules, each from a rebuilt hand (4_60, seat 1 to act).
    // Steps: server pushes ("4 21 ...") or touches on my tiles ("tap N"); then the offered operations
    // and the buttons they show; last the action taken (button or tap) and the 4_21 it sends.
    [Theory]
    [InlineData("peng on a pair; pass", "4 21 b:1 b:3 b:10 b:1 b:0 b:0", "PENG:10", "BtnGuo", "00010000")]
    [InlineData("an gang on four in hand", "4 20 b:0 i:0 b:12 i:50 b:0", "AGANG:12", "gang/Btn", "000a0c00")]
    [InlineData("bu gang on a drawn peng tile", "4 21 b:0 b:7 b:10 b:1 b:0 b:0;tap 37;4 21 b:0 b:3 b:37 b:0 b:0 b:0;4 20 b:0 i:0 b:10 i:50 b:0", "BGANG:10", "gang/Btn", "00090a00")]
    [InlineData("laizi gang", "4 20 b:0 i:0 b:25 i:50 b:0", "", "tap 25", "000c1900")]
    [InlineData("pizi: chaotian only", "4 21 b:3 b:3 b:24 b:3 b:0 b:0", "PIZI:24", "chaotian/Btn", "000b1800")]
    [InlineData("no gang on an empty wall (claim)", "4 20 b:1 i:0 b:5 i:0 b:0;4 21 b:1 b:3 b:12 b:1 b:0 b:0", "PENG:12", "peng/Btn", "00070c00")]
    [InlineData("no gang on an empty wall (draw)", "4 20 b:0 i:0 b:12 i:0 b:0", "", "", "")]
    [InlineData("no hu without the server's flag", "4 20 b:0 i:0 b:34 i:50 b:0", "", "", "")]
    [InlineData("hu with the server's flag", "4 20 b:0 i:0 b:34 i:50 b:1", "HU:34", "hu/Btn", "000f2200")]
    public void ClaimAndSelfDrawRules(string rule, string steps, string ops, string action, string sent)
    {
        using (Harness h = Seated())
        {
            h.Push(Snapshot(Hand13, 0));
            Action<string> act = a =>
            {
                if (a.StartsWith("tap "))
                {
                    Tap(h, byte.Parse(a.Substring(4)));
                }
                else if (a.StartsWith("4 "))
                {
                    h.Push("send " + a);
                }
                else
                {
                    h.Do("click " + Btn + a);
                }
            };
            foreach (string step in steps.Split(';'))
            {
                act(step);
            }
            Assert.True(ops == Ops, rule + ": " + Ops);
            Assert.Equal(ops.Contains("PENG"), h.Shown(Btn + "peng"));
            Assert.Equal(ops.Contains("GANG"), h.Shown(Btn + "gang"));
            Assert.Equal(ops.Contains("PIZI"), h.Shown(Btn + "chaotian"));
            Assert.Equal(ops.Contains("HU"), h.Shown(Btn + "hu"));
            if (action != "")
            {
                Assert.Equal(sent, h.Sends("4_21", () => act(action)));
                Assert.False(h.Shown(Btn + "BtnGuo"));
            }
            Assert.Empty(h.Errors);
        }
    }

    // A reconnect (4_60) on my turn rebuilds the same hand, sorted with the laizi
    // first and the last drawn tile apart, and offers the an gang it holds.
    [Fact]
    public void ReconnectRebuildsTheHand()
    {
        using (Harness h = Seated())
        {
            h.Push(Snapshot("12 25 10 10 12 12 24 24 32 33 36 37 38 12", 1));
            Assert.Equal(new byte[] { 25, 10, 10, 12, 12, 12, 24, 24, 32, 33, 36, 37, 38 }, Mine.Skip(1).Where(m => m.Visible).Select(m => m.PaiVal));
            Assert.Equal(12, Mine[0].PaiVal);
            Assert.Equal("AGANG:12", Ops);
            Assert.Empty(h.Errors);
        }
    }

    // The hints of 4_25 (sent before my draw) mark the tiles that lead to a ready hand;
    // a finger resting on one lists its winning tiles with the counts left, beside that tile (moved onto
    // the next hinted tile, the list moves with it); dragging it off the hand
    // discards it and leaves the Hutips button. The laizi icon opens its tip.
    [Fact]
    public void WinningTileHintsAndLaiziInfo()
    {
        using (Harness h = Seated())
        {
            h.Push(Snapshot("10 10 12 12 12 24 24 32 33 34 36 37 38", 0));
            h.Push("send 4 25 b:2 b:36 b:2 b:14 b:3 b:17 b:1 b:37 b:2 b:14 b:3 b:17 b:1 b:0 b:0");
            h.Push("send 4 20 b:0 i:0 b:36 i:50 b:0");
            Majiang tile = Mine.First(m => m.Visible && m.PaiVal == 36);
            Assert.True(tile.isCanting);
            h.Do("press " + TilePath(h, 36) + " true");
            h.Frames(0.1f);
            Assert.True(h.Shown("UI Root/UITingPai/root"));
            Assert.Equal("3", h.Label("UI Root/UITingPai/root/bg/ZhangNum/num0"));
            Assert.Equal("1", h.Label("UI Root/UITingPai/root/bg/ZhangNum/num1"));
            Assert.False(h.Shown("UI Root/UITingPai/root/bg/ZhangNum/num2"));
            Func<float> panelX = () => h.Find("UI Root/UITingPai/root/bg").transform.localPosition.x;
            float at36 = panelX();
            h.Do("drag " + TilePath(h, 37));
            Assert.True(panelX() > at36, "the panel follows the tile to its right");
            h.Do("drag " + TilePath(h, 36));
            h.Do("drag");
            Assert.Equal("00032400", h.Sends("4_21", () => h.Do("press false")));
            Assert.True(h.Shown("UI Root/UIHuTips/root/BtnHu/Hutips"));
            h.Do("click UI Root/UIHuTips/root/BtnHu/Hutips");
            Assert.True(h.Shown("UI Root/UITingPai/root"));

            Assert.False(h.Shown("UI Root/UILaizi/BottomLeft/bg"));
            h.Do("click UI Root/UILaizi/BottomLeft/Laizi");
            Assert.True(h.Shown("UI Root/UILaizi/BottomLeft/bg"));
            Assert.Empty(h.Errors);
        }
    }

    // A gang payment pops up (4_15) and the payer's coins scatter 10-20 units around its
    // lose point (off its player node); the round end lays the hands down and answers 4_16,
    // the leftover wall answers 4_49; the scores (4_50) open the settlement whose 下一局 sends ready.
    [Fact]
    public void RoundSettlementAndNextRound()
    {
        using (Harness h = Seated())
        {
            h.Push(Snapshot(Hand13, 0));
            Transform lose = h.Find("Game/GoldAni/2D/player0/lose").transform;
            lose.localPosition = new Vector3(-120, -60, 0);
            h.Push("send 4 15 b:8 b:1 l:6 l:0 l:0 b:1 b:0 l:-6 l:0");
            Assert.Equal("+6", h.Label("UI Root/ShowUserFen/root1/user_gfen1/gangfen"));
            Assert.Equal("-6", h.Label("UI Root/ShowUserFen/root0/user_gfen0/gangfen"));
            Assert.All(Enumerable.Range(1, 9).Select(i => lose.Find("gold" + i).localPosition.magnitude), d => Assert.InRange(d, 10f, 20f));
            h.Push("send 4 16 b:2 b:1 b:1 l:12 l:0 l:0 b:14 l:16 b:2 b:14 b:14 b:3 b:0 l:-4 l:0 b:0 b:2 l:-4 l:0 b:0 b:3 l:-4 l:0 b:0");
            h.Frames(5);
            Assert.Equal("02", h.Sent("4_16"));
            h.Push("send 4 49 b:0 b:1 b:1 b:14 l:16 b:1 b:2 b:5 b:6 b:0");
            h.Frames(6);
            Assert.Equal("00", h.Sent("4_49"));
            h.Push(Score(0, new long[] { -4, 12, -4, -4 }, new long[] { -4, 12, -4, -4 }));
            Assert.True(h.Shown("UI Root/UISuanFen/root/BtnNext"));
            Assert.False(h.Shown("UI Root/UISuanFen/root/BtnOver"));
            h.Frames(4);
            Assert.Equal("P1", h.Label("UI Root/UISuanFen/root/user1/lbname"));
            Assert.Equal("硬自摸 12", h.Label("UI Root/UISuanFen/root/user1/hupailb") + " " + h.Label("UI Root/UISuanFen/root/user1/hupaiFen"));
            Assert.Equal("被胡 -4", h.Label("UI Root/UISuanFen/root/user2/hupailb") + " " + h.Label("UI Root/UISuanFen/root/user2/hupaiFen"));
            Assert.Equal("+12", h.Label("UI Root/UISuanFen/root/user1/lbdefen"));
            Assert.Equal("-4", h.Label("UI Root/UISuanFen/root/user0/lbdefen"));
            h.Do("click UI Root/UISuanFen/root/BtnNext");
            Assert.Equal("14", h.Sent("4_1"));
            Assert.False(h.Shown("UI Root/UISuanFen/root"));
            Assert.Equal("", h.Find("UI Root/UISuanFen").transform.Find("root/user1/hupailb").GetComponent<UILabel>().text);

            // A two-player table's leftover wall (the last tile is the laiyou) goes to seats 0 and 2.
            h.Push(Snapshot(Hand13, 0, playType: 2));
            h.Push("send 4 49 b:0 b:0 b:0 b:4 b:5 b:6 b:7 b:8 b:0");
            h.Frames(6);
            Func<int, string> pool = s => string.Join(" ", h.Do("show Game/DachuPai/keypoint/trans_Dachu_" + s).Split('\n').Where(l => l.EndsWith("}")).Select(l => l.Substring(l.LastIndexOf('{'))));
            Assert.Equal(new[] { "{5} {7}", "", "{6}", "" }, Enumerable.Range(0, 4).Select(pool));
            Assert.Empty(h.Errors);
        }
    }

    // The last round's scores (4_50 type 1) lead to the room's final settlement: players,
    // totals, 大赢家 and 土豪 marks; it is shared as a picture and left for the hall.
    [Fact]
    public void RoomSettlementShareAndBackToHall()
    {
        using (Harness h = Seated())
        {
            List<string> logLines = Harness.Logs();
            h.Push(Snapshot(Hand13, 0));
            h.Push(Score(1, new long[] { 12, -4, -4, -4 }, new long[] { 30, 0, -8, -22 }));
            Assert.False(h.Shown("UI Root/UISuanFen/root/BtnNext"));
            Assert.True(h.Shown("UI Root/UISuanFen/root/BtnOver"));
            h.Do("click UI Root/UISuanFen/root/BtnOver");
            Assert.Equal(0, h.Find("UI Root/GamblingSunfen").transform.localPosition.y);
            Assert.Equal("123456", h.Label("UI Root/GamblingSunfen/TableKey"));
            Assert.Equal("P0", h.Label("UI Root/GamblingSunfen/user0/lbname"));
            Assert.Equal("-22", h.Label("UI Root/GamblingSunfen/user3/lbdefen"));
            Func<int, string> tip = i => h.Find("UI Root/GamblingSunfen/user" + i + "/WinTip").GetComponent<UISprite>().spriteName;
            Assert.Equal("tips_dayingjia", tip(0));
            Assert.Equal("tips_tuhao", tip(3));
            Assert.False(h.Shown("UI Root/GamblingSunfen/user1/WinTip"));
            h.Do("click UI Root/GamblingSunfen/BtnShare");
            h.RunUntil(() => { lock (logLines) return logLines.Any(l => l.StartsWith("ShareSDK share to WeChat") && l.Contains("hhmjShare.png")); });
            h.Do("click UI Root/GamblingSunfen/BtnReturn");
            Assert.True(h.Shown("UI Root/UIHall"));
            Assert.Empty(h.Errors);
        }
    }

    // A pause from the server (4_85) reaches StopGame: the notice shows and my tiles lock;
    // the resume notice closes after 2 s.
    [Fact]
    public void PauseNoticeShows()
    {
        using (Harness h = Seated())
        {
            h.Push(Snapshot(Hand13, 0));
            h.Push("send 4 85 b:1 b:0");
            Assert.True(h.Shown("UI Root/StopGame/Stop"));
            Assert.Equal("牌局暂停", h.Label("UI Root/StopGame/Stop/Info"));
            Assert.DoesNotContain(Mine, m => m.EventsEnable);
            h.Push("send 4 85 b:0 b:0");
            Assert.Equal("牌局开始", h.Label("UI Root/StopGame/Stop/Info"));
            h.Frames(2.1f);
            Assert.False(h.Shown("UI Root/StopGame/Stop"));
            Assert.Empty(h.Errors);
        }
    }

    // The on-device log file keeps every log line, here the Bugly report of a broken version
    // answer.
    [Fact]
    public void LogFileKeepsTheBuglyReport()
    {
        using (Harness h = new Harness(login: false, version: "{\"result\":200}"))
        {
            h.RunUntil(() => Directory.GetFiles(h.Data, "gahhmj_Log_*.txt").Any(f => File.ReadAllText(f).Contains("BuglyAgent.ReportException KeyNotFoundException")));
        }
    }

    // The test-hand tool (配牌器, shown by its inspector flag in a developer build) sends the 13
    // picked tiles as 4_1 opt 90, then gets ready.
    [Fact]
    public void TestHandToolSendsTheHand()
    {
        using (Harness h = Seated())
        {
            new GameObject("MatchPaiTool").AddComponent<MatchPaiTool>().isShowTool = true;
            foreach (string t in "1万 2万 3万 4万 5万 6万 7万 8万 9万 1筒 2筒 3筒 1条 配牌".Split(' '))
            {
                GUI.Presses.Enqueue(t);
            }
            h.Sent("4_1", 2);
            string hand = "21|22|23|24|25|26|27|28|29|32|33|34|10";
            Assert.Equal(new[] { "5a26" + Convert.ToHexString(System.Text.Encoding.ASCII.GetBytes(hand)).ToLowerInvariant(), "14" }, h.SentAll("4_1"));
            Assert.Empty(h.Errors);
        }
    }
}
