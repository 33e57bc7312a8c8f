using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
    const string M = "UI Root/UIHall/Center/Match/";
    const string RT = "UI Root/UIRealtimeMatch/";
    // RANK of the local player: rank 5, best 88, joined 2 of 3, next fee 6, this session 40, 12 players.
    const string MyRank = "i:10001 s36:玩家10001 i:5 i:88 b:2 b:3 i:0 i:0 i:6 i:40 i:12";
    const string Other = "i:20002 s36:高手 i:1 i:300 b:1 b:3 i:0 i:0 i:6 i:0 i:12";
    // Match 7 "周末元宝赛": running (state 1), fee 5, 12 players, 3725 s left, entries max 3 / done 0.
    const string List = "on 2_200\nsend 2 200 b:1 i:0 i:7 s36:周末元宝赛 b:1 i:5 b:0 i:12 i:3725 b:3 b:0\n";
    const string HallRank = "on 2_203\nsend 2 203 b:1 " + MyRank + " b:2 " + Other + " " + MyRank + "\n";
    // Sign-up accepted: match 7, room index 3, play type 0, base 100.
    const string SignUp = "on 2_204\nsend 2 204 b:1 b:0 i:7 i:3 b:0 i:100 s36:周末元宝赛\n";
    // The matched desk: 3_1 (sit) with DESK 55, the local player alone at seat 0.
    const string Desk = "send 3 1 b:1 b:0 i:55 s6:000000 b:1 b:0 i:100 b:0 b:1 b:0 i:10001 s36:玩家10001 b:1 b:0 l:0 l:0 i:0 s36:武汉 i:3 i:2 i:1700000000";

    // The match server's list (hall switched to the match server id).
    static void OpenMatchHall(Harness h)
    {
        h.Do("click UI Root/UIHall/Center/Main/Btns/matchBtn");
        h.Sent("2_200");
        h.RunUntil(() => h.Label(M + "NowMatch/title") != "元宝赛");
    }

    // The match button logs in again with the match game id; the current match, its countdown
    // and the ranking show; back logs in with the game id and shows the main hall.
    [Fact]
    public void MatchHallShowsCurrentMatchCountdownAndRanking()
    {
        using (Harness h = new Harness(List + HallRank))
        {
            OpenMatchHall(h);
            Assert.EndsWith("02000000", h.SentAll("1_1").Last());
            Assert.Equal("00000000", h.Sent("2_200"));
            Assert.Equal("010700000001000000", h.Sent("2_203"));
            Assert.False(h.Shown("UI Root/UIHall/Center/Main"));
            Assert.Equal("比赛结束倒计时", h.Label(M + "NowMatch/state"));
            Assert.Equal("5", h.Label(M + "NowMatch/applyBtn/applycost"));
            Assert.Equal("12人", h.Label(M + "NowMatch/joinNum"));
            Assert.Equal("01 : 02 : 05", h.Label(M + "NowMatch/time"));
            h.Frames(2.1f);
            Assert.Equal("01 : 02 : 03", h.Label(M + "NowMatch/time"));
            h.RunUntil(() => h.Shown(M + "rank/myinfo"));
            Assert.Equal("5", h.Label(M + "rank/myinfo/rankId"));
            Assert.Equal("最佳成绩:88", h.Label(M + "rank/myinfo/score"));
            Assert.Equal("高手", h.Label(M + "rank/rankList/MatchRankItem(Clone)/nick"));

            // The prize table; the hall shown again (a new login) moves on to a match with a shorter
            // table, which gets rows of its own.
            h.Do("click " + M + "tabs/rewardTab/Sprite");
            h.Sent("2_202");
            h.Push("send 2 202 b:2 i:1 i:1 i:100 i:2 i:10 i:20");
            h.Push(Harness.LoginBlock.Split('\n')[1]);
            h.RunUntil(() => h.Shown(M + "rank/myinfo"));
            h.Push("send 2 200 b:1 i:0 i:8 s36:夜场 b:1 i:5 b:0 i:12 i:3725 b:3 b:0");
            h.Do("click " + M + "tabs/rewardTab/Sprite");
            Assert.Equal("08000000", h.Sent("2_202", 2));
            h.Push("send 2 202 b:1 i:1 i:1 i:100");
            Assert.Null(h.Find(M + "reward/rewardList/MatchRewardItem(Clone)#2"));

            h.Do("click " + M + "backBtn");
            h.RunUntil(() => h.Shown("UI Root/UIHall/Center/Main"));
            Assert.EndsWith("01000000", h.SentAll("1_1").Last());
            Assert.False(h.Shown(M.TrimEnd('/')));
            h.NoFaults();
        }
    }

    // The detail pop-up and the prize table of the current match.
    [Fact]
    public void MatchDetailAndPrizeTable()
    {
        using (Harness h = new Harness(List + "on 2_201\nsend 2 201 s36:周末元宝赛 i:1781000000 i:1781007200 i:5 b:5 s128:每局结算积分\n"
            + "on 2_202\nsend 2 202 b:2 i:1 i:1 i:100 i:2 i:10 i:20\n"))
        {
            OpenMatchHall(h);
            h.Do("click " + M + "NowMatch/detailBtn");
            Assert.Equal("07000000", h.Sent("2_201"));
            h.RunUntil(() => h.Label(M + "MatchDetail/details/content/lblname") == "周末元宝赛");
            string from = DateTimeOffset.FromUnixTimeSeconds(1781000000).LocalDateTime.ToString("yyyy/MM/dd HH:mm");
            string to = DateTimeOffset.FromUnixTimeSeconds(1781007200).LocalDateTime.ToString("yyyy/MM/dd HH:mm");
            Assert.Equal(from + "至" + to, h.Label(M + "MatchDetail/details/content/lbltime"));
            Assert.Equal("5元宝起", h.Label(M + "MatchDetail/details/content/lblcost"));
            Assert.Equal("半癞", h.Label(M + "MatchDetail/details/content/lblptype"));
            Assert.Equal("赛事规则：\n每局结算积分", h.Label(M + "MatchDetail/details/content/lblrule"));
            h.Do("click " + M + "MatchDetail/background/BtnClose");
            Assert.False(h.Shown(M + "MatchDetail"));

            h.Do("click " + M + "tabs/rewardTab/Sprite");
            Assert.Equal("07000000", h.Sent("2_202"));
            h.RunUntil(() => h.Find(M + "reward/rewardList/MatchRewardItem(Clone)") != null);
            string rows = h.Do("show " + M + "reward/rewardList");
            Assert.Contains("\"第1名\"", rows);
            Assert.Contains("\"第2名  ~  第10名\"", rows);
            Assert.Contains("\"20\"", rows);
            h.NoFaults();
        }
    }

    // A match not yet running takes no sign-up; the countdown's end reloads the list; an empty
    // list shows the empty tip.
    [Fact]
    public void CountdownEndReloadsAndEmptyListShowsTip()
    {
        using (Harness h = new Harness())
        {
            h.Do("click UI Root/UIHall/Center/Main/Btns/matchBtn");
            h.Sent("2_200");
            h.Push("send 2 200 b:1 i:0 i:8 s36:夜场 b:0 i:5 b:0 i:0 i:2 b:0 b:0");
            Assert.Equal("比赛开始倒计时", h.Label(M + "NowMatch/state"));
            Assert.Contains("no touchable object", h.Do("click " + M + "NowMatch/applyBtn"));
            h.Frames(2.5f);
            h.Sent("2_200", 2);
            h.Push("send 2 200 b:0");
            Assert.Equal("新一轮的比赛暂未开始\n可以在战绩中查看之前的比赛战绩", h.Label(M + "emptyTip"));
            Assert.Equal("暂无比赛", h.Label(M + "NowMatch/state"));
            h.NoFaults();
        }
    }

    // Sign-up goes through a confirm box (2_204 type 1); the accepted reply hides the hall and
    // shows the waiting screen; leaving the queue sends 2_11 (type RoomType.Match, the room index),
    // no 3_1 without a desk, and the reply brings back the match hall.
    [Fact]
    public void SignUpWaitsForMatchmakingAndLeavesTheQueue()
    {
        using (Harness h = new Harness(List + SignUp + "on 2_11\nsend 2 11 b:2 b:0\n"))
        {
            OpenMatchHall(h);
            h.Do("click " + M + "NowMatch/applyBtn");
            Assert.Contains("周末元宝赛", h.Label("UI Root/UIMsgInfo/Msg"));
            h.Do("click UI Root/UIMsgInfo/btnQueryCenter");
            Assert.Equal("0107000000", h.Sent("2_204"));
            h.RunUntil(() => h.Shown("UI Root/MatchDeskInfo/MatchInfo"));
            Assert.False(h.Shown("UI Root/UIHall"));
            Assert.Equal(1, Room.currRoomInfo.IsInMatch);
            Assert.Equal("血战到底", h.Label("UI Root/MatchDeskInfo/MatchInfo/playtype"));
            Assert.Equal("底金:100/200", h.Label("UI Root/MatchDeskInfo/MatchInfo/dijin"));
            Assert.StartsWith("提示:", h.Label("UI Root/MatchDeskInfo/MatchInfo/root/tips"));

            h.Do("click UI Root/MatchDeskInfo/MatchInfo/btnReturnHall");
            Assert.Equal("02" + "03000000" + "00000000" + "00" + "00" + "00000000", h.Sent("2_11"));
            Assert.DoesNotContain(h.Server.Received, l => l.StartsWith("recv 3_1"));
            h.RunUntil(() => h.Shown(M + "NowMatch"));
            Assert.False(h.Shown("UI Root/MatchDeskInfo/MatchInfo"));
            Assert.Equal(0, Room.currRoomInfo.IsInMatch);
            h.NoFaults();
        }
    }

    // At the entry limit sign-up stops at a notice; a sign-up the server refuses shows its error
    // and stays in the match hall.
    [Fact]
    public void SignUpRefusedAtTheEntryLimitOrByTheServer()
    {
        using (Harness h = new Harness("on 2_204\nsend 2 204 b:1 b:12\n"))
        {
            h.Do("click UI Root/UIHall/Center/Main/Btns/matchBtn");
            h.Sent("2_200");
            h.Push("send 2 200 b:1 i:0 i:7 s36:周末元宝赛 b:1 i:5 b:0 i:12 i:3725 b:3 b:3");
            h.Do("click " + M + "NowMatch/applyBtn");
            Assert.Contains("参与次数已达上限", h.Label("UI Root/UIMsgInfo/Msg"));
            h.Do("click UI Root/UIMsgInfo/btnQueryCenter");
            Assert.DoesNotContain(h.Server.Received, l => l.StartsWith("recv 2_204"));

            h.Push("send 2 200 b:1 i:0 i:7 s36:周末元宝赛 b:1 i:5 b:0 i:12 i:3725 b:3 b:2");
            h.Do("click " + M + "NowMatch/applyBtn");
            h.Do("click UI Root/UIMsgInfo/btnQueryCenter");
            h.Sent("2_204");
            h.RunUntil(() => h.Shown("UI Root/UIMsgInfo"));
            Assert.Contains("您的筹码不足", h.Label("UI Root/UIMsgInfo/Msg"));
            Assert.Equal(0, Room.currRoomInfo.IsInMatch);
            Assert.True(h.Shown(M + "NowMatch"));
            h.NoFaults();
        }
    }

    // The matched desk ends the wait and shows the in-match panel; its ranking asks 2_203 type 2;
    // the result push shows my scores and, with entries left, the next session (2_204 type 1); at
    // the last entry only "back", which returns to the match hall.
    [Fact]
    public void InMatchRankingResultNextSessionAndBack()
    {
        using (Harness h = new Harness(List + SignUp))
        {
            OpenMatchHall(h);
            h.Do("click " + M + "NowMatch/applyBtn");
            h.Do("click UI Root/UIMsgInfo/btnQueryCenter");
            h.RunUntil(() => h.Shown("UI Root/MatchDeskInfo/MatchInfo"));
            h.Push(Desk);
            h.RunUntil(() => h.Shown(RT + "anchor/matchBtn"));
            Assert.False(h.Shown("UI Root/MatchDeskInfo/MatchInfo"));

            h.Do("click " + RT + "anchor/matchBtn");
            Assert.Equal("02" + "07000000" + "01000000", h.Sent("2_203", 2));
            h.Push("send 2 203 b:2 " + MyRank + " b:1 " + Other);
            h.RunUntil(() => h.Find(RT + "rank/list/rankList/RankItem(Clone)") != null);
            Assert.Equal("高手", h.Label(RT + "rank/list/rankList/RankItem(Clone)/nick"));
            Assert.Equal("5", h.Label(RT + "rank/myinfo/currRank"));
            // Closed and opened again: page one fills the rows kept, from the top.
            h.Do("click " + RT + "rank/closeBtn");
            h.Do("click " + RT + "anchor/matchBtn");
            h.Sent("2_203", 3);
            h.Push("send 2 203 b:2 " + MyRank + " b:1 " + Other);
            Assert.Equal(110f, h.Find(RT + "rank/list/rankList/RankItem(Clone)").transform.localPosition.y);

            h.Push("send 2 205 " + MyRank);
            Assert.Equal("40", h.Label(RT + "rank/myinfo/currJf"));
            Assert.Equal("88", h.Label(RT + "rank/myinfo/bestJf"));
            Assert.Equal("12", h.Label(RT + "rank/myinfo/joinNum"));
            Assert.Equal("6", h.Label(RT + "rank/applyBtn/cost"));
            Assert.True(h.Shown(RT + "rank/backBtn"));
            h.Do("click " + RT + "rank/applyBtn");
            Assert.Equal("0107000000", h.Sent("2_204", 2));
            h.RunUntil(() => h.Shown("UI Root/MatchDeskInfo/MatchInfo"));
            Assert.False(h.Shown(RT.TrimEnd('/')));

            h.Push(Desk);
            h.Push("send 2 205 i:10001 s36:玩家10001 i:5 i:88 b:3 b:3 i:0 i:0 i:6 i:40 i:12");
            Assert.False(h.Shown(RT + "rank/applyBtn"));
            h.Do("click " + RT + "rank/backBtn");
            h.RunUntil(() => h.Shown(M + "NowMatch"));
            Assert.False(h.Shown(RT.TrimEnd('/')));
            h.NoFaults();
        }
    }

    // Auto-play pushed by the server shows the robot button, which cancels it (4_5 2); quitting
    // from the top menu ("退出比赛", with the refund notice) sends 2_204 type 2 and returns to the hall.
    [Fact]
    public void CancelAutoPlayAndQuitTheMatch()
    {
        using (Harness h = new Harness(List + "on 2_204\nsend 2 204 b:2 b:0\n"))
        {
            OpenMatchHall(h);
            h.Push("send 2 204 b:1 b:0 i:7 i:3 b:0 i:100 s36:周末元宝赛");
            h.Push(Desk);
            h.Push("send 4 5 b:1 b:0 i:10001");
            Assert.True(h.Shown("UI Root/UIOperHelper/root/tuoGuan"));
            h.Do("click UI Root/UIOperHelper/root/tuoGuan/robotBtn");
            Assert.Equal("02", h.Sent("4_5"));
            h.Push("send 4 5 b:0 b:0 i:10001 b:0");
            Assert.False(h.Shown("UI Root/UIOperHelper/root/tuoGuan"));

            h.Do("click UI Root/UIFrmTop/root/btnMenu");
            Assert.Equal("退出比赛", h.Label("UI Root/UIFrmTop/root/menuPopup/btnQuit/back"));
            Assert.False(h.Shown("UI Root/UIFrmTop/root/menuPopup/btnDisband"));
            h.Do("click UI Root/UIFrmTop/root/menuPopup/btnQuit");
            Assert.Contains("退出比赛会退还本次报名费用", h.Label("UI Root/UIMsgInfo/Msg"));
            h.Do("click UI Root/UIMsgInfo/btnCancel");
            Assert.Equal("0207000000", h.Sent("2_204"));
            h.RunUntil(() => h.Shown(M + "NowMatch"));
            Assert.False(h.Shown("UI Root/UIFrmTop"));
            h.NoFaults();
        }
    }
}
