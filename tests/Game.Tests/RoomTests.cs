using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Private rooms: list, create, join, enter/resume, invite, disband, leave, observe.
public class RoomTests
{
    const string Main = "UI Root/UIHall/Center/Main/";
    const string Join = "UI Root/UIJoinDesk/";
    const string Top = "UI Root/UIFrmTop/root/";
    const string Jushu = "UI Root/TableInfo/topLeft/roomInfo/Jushu";
    const string Vote = "UI Root/UIApplyDisband";

    // MessageLogic's PLAYER block: site, uid, nick, sex, state, coin0, coin1, ip, city, wins, losses, register time.
    static string P(int site, string nick)
    {
        return " b:" + site + " i:" + (10001 + site) + " s36:" + nick + " b:1 b:0 l:0 l:50 i:0 s36:城 i:3 i:2 i:1700000000";
    }

    // MessageLogic's DESK block: desk 7, table key, coin type 0, play type 4, base score 2, my seat, players.
    static string DeskBlock(string key, int mySite, params string[] players)
    {
        return " i:7 s6:" + key + " b:0 b:4 i:2 b:" + mySite + " b:" + players.Length + string.Concat(players);
    }

    // The local player (玩家10001) sits at seat 1, so seats and the client's player indexes differ.
    static readonly string[] Four = { P(0, "阿北"), P(1, "玩家10001"), P(2, "阿南"), P(3, "阿西") };

    // GameMsg 4_60 of a friend table between hands (desk state 10): 8 rounds, rounds played, the creator flag.
    static string Snapshot(int played, int owner)
    {
        return "send 4 60 s15:J1 b:0 b:4 i:2 s6:123456 i:8 b:" + played + " b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:1 b:0"
            + " b:0 b:0 b:0 b:0 b:0 i:0 l:0 l:0 l:0 l:0 b:0 b:0 b:0 b:0 b:0 b:10 b:0 b:0 b:0 b:" + owner + " b:0 b:0 b:0 b:0 b:0 b:1";
    }

    // Seated at seat 1 of table 123456 (2_106 reply, then the 4_60 the client asks for).
    static Harness Seated(params string[] players)
    {
        Harness h = new Harness("on 4_60\n" + Snapshot(0, 1) + "\n");
        h.Push("send 2 106 b:0" + DeskBlock("123456", 1, players));
        h.Sent("4_60");
        h.RunUntil(() => h.Label(Jushu) != "");
        return h;
    }

    // The room list shows the server's tables; invite shares the room; a later poll shows a full room,
    // whose observe button sends 2_106; a touch on the second row joins that room.
    [Fact]
    public void RoomListInviteAndObserve()
    {
        using (Harness h = new Harness())
        {
            const string Second = ",{\"tabkey\":\"112233\",\"pnum\":\"2\",\"arguments\":\"5#2#8#4#1#0\"}]}";
            h.Web("api/games/tableList", "{\"result\":\"200\",\"record\":[{\"tabkey\":\"654321\",\"pnum\":\"3\",\"arguments\":\"5#2#8#4#1#0\"}" + Second);
            h.Do("click " + Main + "Tabs/roomTab/Sprite");
            string row = Main + "Room/RoomScrollView/FriendRoomItem(Clone)/";
            h.RunUntil(() => h.Shown(row + "btnInvite"));
            Assert.Equal("654321", h.Label(row + "roomId"));
            Assert.Equal("半癞", h.Label(row + "playtype"));
            Assert.Equal("3/4", h.Label(row + "num"));
            Assert.Contains("房号:654321(8局) 房主支付，底分:2，三缺一，就等你了！", h.Do("click " + row + "btnInvite"));

            h.Web("api/games/tableList", "{\"result\":\"200\",\"record\":[{\"tabkey\":\"654321\",\"pnum\":\"4\",\"arguments\":\"5#2#8#4#1#0\"}" + Second);
            h.Frames(15);
            h.RunUntil(() => h.Shown(row + "btnObserve"));
            Assert.False(h.Shown(row + "btnInvite"));
            h.Do("click " + row + "btnObserve");
            Assert.Equal(Harness.Hex("654321", 6), h.Sent("2_106"));
            Assert.Equal("加载中...", h.Label("UI Root/UIFrmProgress/Label"));
            h.Do("click " + Main + "Room/RoomScrollView/FriendRoomItem(Clone)#2");
            Assert.Equal(Harness.Hex("112233", 6), h.Sent("2_106", 2));
            h.NoFaults();
        }
    }

    // The create form shows the server's rules; a cost above the balance (10) is refused with a box; the
    // chosen rules go to createTable, whose key is joined.
    [Fact]
    public void CreateRoomWithChosenRules()
    {
        using (Harness h = new Harness("on 2_106\nsend 2 106 b:0" + DeskBlock("246810", 1, Four[1]) + "\n"))
        {
            h.Web("api/games/getConfigs", "{\"result\":\"200\",\"record\":[{\"type\":\"4\",\"args1\":\"1#2#5\",\"args2\":\"8#16\","
                + "\"args3\":\"4#40\",\"args4\":\"1#2\",\"args5\":\"0#1\",\"args6\":\"4#1#8#4#1#0\",\"args7\":\"4#5\"}]}");
            h.Web("api/games/createTable", "{\"result\":\"200\",\"record\":\"246810\"}");
            h.Do("click " + Main + "Btns/createBtn");
            const string form = "UI Root/UICreatDesk/";
            h.RunUntil(() => h.Label(form + "jushu1/Label") == "16局");
            Assert.Equal("(40个元宝)", h.Label(form + "jushu1/yuanbao"));
            Assert.Equal("半癞", h.Label(form + "gameplay1/Label"));
            h.Do("click " + form + "gameplay1");
            h.Do("click " + form + "jushu1");
            h.Do("click " + form + "btnCreat");
            Assert.Equal("[7D2F00FF]您当前元宝不足，无法创建房间。[-]", h.Label("UI Root/UIMsgInfo/Msg"));
            Assert.False(h.Shown("UI Root/UICreatDesk"));

            h.Do("click " + Main + "Btns/createBtn");
            h.Do("click " + form + "pay1");
            Assert.Equal("(10个元宝)", h.Label(form + "jushu1/yuanbao"));
            h.Do("click " + form + "btnAdd");
            Assert.Equal("2", h.Label(form + "difenLab"));
            h.Do("click " + form + "btnCreat");
            Assert.Equal(Harness.Hex("246810", 6), h.Sent("2_106"));
            Assert.Single(h.Server.Requests, r => r.Contains("createTable"));
            Assert.Contains(h.Server.Requests, r => r.Contains("createTable") && r.Contains("arguments=5%232%2316%2340%232%230"));
            h.RunUntil(() => h.Shown("UI Root/TableInfo"));
            Assert.False(h.Shown("UI Root/UICreatDesk"));
            h.NoFaults();
        }
    }

    // Six digits and OK send 2_106; a bad number shows the join panel's error (a box once the panel is
    // closed), other codes the error box, a short balance the create-desk tips.
    [Fact]
    public void JoinByNumberAndItsErrors()
    {
        using (Harness h = new Harness("on 2_106\nsend 2 106 b:17\n"))
        {
            h.Do("click " + Main + "Btns/joinBtn");
            foreach (char d in "1357924")
            {
                h.Do("click " + Join + "Num" + d);
            }
            h.Do("click " + Join + "Delete");
            h.Do("click " + Join + "Num0");
            Assert.Equal("0", h.Label(Join + "DeskNum5/lab"));
            h.Do("click " + Join + "btnOk");
            Assert.Equal(Harness.Hex("135790", 6), h.Sent("2_106"));
            h.RunUntil(() => h.Shown(Join + "errorLabel"));
            Assert.Equal("您输入的房间号不存在，请重新输入！", h.Label(Join + "errorLabel"));
            h.Frames(1.5f);
            Assert.False(h.Shown(Join + "errorLabel"));

            h.Push("send 2 106 b:18");
            h.Shows("UI Root/UIMsgInfo/Msg", "[7D2F00FF]房间已满[-]");
            h.Push("send 2 106 b:12");
            h.Shows("UI Root/UICreateDeskTips/Content", "您当前元宝不足，不能创建房间。");
            h.Do("click " + Join + "Close");
            h.Push("send 2 106 b:30");
            h.Shows("UI Root/UIMsgInfo/Msg", "[7D2F00FF]此房间已解散！[-]");
            h.NoFaults();
        }
    }

    // The join reply shows the table with the others' nicks and asks for 4_60; 4_60 fills the header.
    [Fact]
    public void EnterTableShowsPlayersAndHeader()
    {
        using (Harness h = Seated(Four))
        {
            Assert.False(h.Shown("UI Root/UIHall"));
            Assert.Equal("阿南", h.Label("UI Root/UIUserInfo/user1/bg/name"));
            Assert.Equal("阿北", h.Label("UI Root/UIUserInfo/user3/bg/name"));
            Assert.Contains("123456", h.Label("UI Root/TableInfo/topLeft/roomInfo/Tabkey"));
            Assert.Contains("1[-][FFD200B2]/8", h.Label(Jushu));
            Assert.True(MessageLogic.IsDeskOwner);
            h.NoFaults();
        }
    }

    // After the link drops at the table, the client logs in again; inDesk=1 and the desk (3_1) lead to
    // 4_60, and the snapshot passes the reconnect filter.
    [Fact]
    public void ResumeAfterDisconnect()
    {
        using (Harness h = Seated(Four))
        {
            string script = Path.Combine(h.Data, "script2.txt");
            File.WriteAllText(script, Harness.LoginBlock.Replace("l:0 b:0\n", "l:0 b:1\nsend 3 1 b:1 b:0" + DeskBlock("123456", 1, Four) + "\n")
                + "on 4_60\n" + Snapshot(3, 0) + "\n");
            h.Server.Dispose();
            h.Server = new StandInServer(4000, script, h.WebDir);
            h.Server.Start();
            h.Sent("1_1");
            h.Sent("4_60");
            h.RunUntil(() => h.Label(Jushu).Contains("4[-]"));
            Assert.False(MessageLogic.MyGameInfo.IsRecon);
            Assert.Equal("阿西", h.Label("UI Root/UIUserInfo/user2/bg/name"));
            Assert.False(h.Shown("UI Root/UIHall"));
        }
    }

    // The invite button of a table short of players shares its room, rounds, payer and base score.
    [Fact]
    public void InviteFriendsFromTheTable()
    {
        using (Harness h = Seated(Four[0], Four[1]))
        {
            Assert.Contains("房号:123456(8局) 房主支付，底分:2，三缺一，就等你了！", h.Do("click UI Root/UISeatManager/root/BtnWeiXin"));
            h.NoFaults();
        }
    }

    // Disband sends 3_72; the server's 3_72 shows the vote, agree sends 3_73, 3_73 pushes mark the
    // players, a refusal closes the vote with its reason.
    [Fact]
    public void DisbandApplyAndVote()
    {
        using (Harness h = Seated(Four))
        {
            h.Do("click " + Top + "btnMenu");
            Assert.Equal("解散牌桌", h.Label(Top + "menuPopup/btnDisband/back"));
            h.Do("click " + Top + "menuPopup/btnDisband");
            h.Sent("3_72");

            // Seat 3 asks (player index 2), seat 0 (index 3) agrees, seat 2 (index 1) refuses.
            h.Push("send 3 72 b:3 i:60");
            h.RunUntil(() => h.Shown(Vote), 5);
            Assert.Contains("阿西", h.Label(Vote + "/Content"));
            Assert.Equal("[147F16FF]同意[-]", h.Label(Vote + "/player2/state"));
            Assert.Equal("[B56D12FF]等待中[-]", h.Label(Vote + "/player3/state"));
            h.Do("click " + Vote + "/btnAgree");
            Assert.Equal("01", h.Sent("3_73"));
            h.Push("send 3 73 b:0 b:1");
            h.Shows(Vote + "/player3/state", "[147F16FF]同意[-]");
            h.Push("send 3 73 b:2 b:0");
            h.RunUntil(() => !h.Shown(Vote), 5);
            Assert.Contains("阿南", h.Label("UI Root/UIMsgInfo/Msg"));
            Assert.Contains("拒绝，房间解散失败", h.Label("UI Root/UIMsgInfo/Msg"));
            h.NoFaults();
        }
    }

    // Leaving sends not-ready (4_1) and 2_108; its reply brings back the hall with no desk.
    [Fact]
    public void LeaveRoom()
    {
        using (Harness h = Seated(Four))
        {
            h.Do("click " + Top + "btnMenu");
            h.Do("click " + Top + "menuPopup/btnQuit");
            Assert.Equal("0a", h.Sent("4_1"));
            h.Sent("2_108");
            h.Push("send 2 108 b:0");
            h.RunUntil(() => h.Shown("UI Root/UIHall"), 5);
            Assert.False(h.Shown("UI Root/TableInfo"));
            Assert.Equal(0, Desk.Deskid);
            h.NoFaults();
        }
    }

    // An observer (seat 255) gets 4_62 (seat 3 to act), turns the view to the opposite player (seat 3's
    // panel keeps the turn light beside the empty seat 1), and sits down with 2_107.
    [Fact]
    public void ObserveRotateAndSitDown()
    {
        using (Harness h = new Harness("on 2_107\nsend 2 107 b:0" + DeskBlock("123456", 1, Four) + "\n"))
        {
            h.Push("send 2 106 b:0" + DeskBlock("123456", 255, Four[0], Four[2], Four[3]));
            Assert.True(Desk.Me.IsOb);
            Assert.False(h.Shown("UI Root/ShowObBtn"));
            h.Push("send 4 62 s15:J1 i:8 b:1 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 l:0 l:0 l:0 l:0 b:0 b:3 b:15 b:12");
            h.RunUntil(() => h.Shown("UI Root/ReplayChangeView/ChangeRoot/change1"), 5);
            Assert.Equal("阿北", h.Label("UI Root/UIUserInfo/user0/bg/name"));
            h.Do("click UI Root/ReplayChangeView/ChangeRoot/change2");
            h.Frames(2);
            Assert.Equal("阿南", h.Label("UI Root/UIUserInfo/user0/bg/name"));
            Assert.True(h.Shown("UI Root/UIUserInfo/user1/light"));

            Assert.True(h.Shown("UI Root/UISeatManager/seat1/light"));
            Assert.False(h.Shown("UI Root/UISeatManager/seat0"));
            h.Do("click UI Root/UISeatManager/seat1");
            Assert.Equal("01", h.Sent("2_107"));
            h.Sent("4_60");
            Assert.False(Desk.Me.IsOb);
            Assert.Equal(1, Desk.Me.Siteid);
            Assert.Equal("玩家10001", h.Label("UI Root/UIUserInfo/user0/bg/name"));
            Assert.Equal("阿北", h.Label("UI Root/UIUserInfo/user3/bg/name"));
            Assert.False(h.Shown("UI Root/ReplayChangeView"));
            Assert.False(h.Shown("UI Root/ShowObBtn"));
            h.NoFaults();
        }
    }

    // The room-card reply to 2_109 sets the balance and the hall's label.
    [Fact]
    public void RoomCardReplyUpdatesHall()
    {
        using (Harness h = new Harness())
        {
            h.Push("send 2 109 l:25");
            h.Shows("UI Root/UIHall/Left/Yuanbao", "25");
            Assert.Equal(25, Desk.Me.FangCard);
        }
    }
}
