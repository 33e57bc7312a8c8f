using UnityEngine;
using Xunit;

public class ChatTests
{
    // A friend desk 123456: me (10001) at site 0, 玩家10002 at site 1; the 4_60 snapshot of a desk before its first hand.
    const string Table =
        "on 2_106\n" +
        "send 2 106 b:0 i:7 s6:123456 b:1 b:1 i:1 b:0 b:2 " +
        "b:0 i:10001 s36:玩家10001 b:1 b:0 l:100 l:0 i:0 s36:武汉 i:3 i:2 i:1700000000 " +
        "b:1 i:10002 s36:玩家10002 b:2 b:0 l:200 l:0 i:2130706433 s36:北京 i:40 i:25 i:1700049600\n" +
        "on 4_60\n" +
        "send 4 60 s15:J1 b:1 b:1 i:1 s6:123456 i:8 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 i:0 " +
        "l:0 l:0 l:0 l:0 b:0 b:0 b:0 b:0 b:0 b:10 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:0 b:1\n";

    // Joins desk 123456 from the hall (2_106) and waits for the snapshot (the voice button shows after it).
    static Harness AtTable()
    {
        Harness h = new Harness(Table);
        h.Do("click UI Root/UIHall/Center/Main/Btns/joinBtn");
        for (int i = 1; i <= 6; i++)
        {
            h.Do("click UI Root/UIJoinDesk/Num" + i);
        }
        h.Do("click UI Root/UIJoinDesk/btnOk");
        h.RunUntil(() => h.Shown("UI Root/UIVoice/VoiceRoot/VoiceButton"));
        return h;
    }

    static readonly string NoText = Harness.Hex("", 128);

    // A phrase and an expression from the chat window go out as 3_10 (3,3) and (3,1); the same
    // broadcasts from seat 1 show the phrase's bubble (3 s) and the expression at that seat.
    [Fact]
    public void QuickPhrasesAndExpressions()
    {
        using (Harness h = AtTable())
        {
            h.Do("click UI Root/UIChat/ChatRoot/ChatButton");
            h.Do("click UI Root/UIChat/Window/QuickText/DragContent/3");
            Assert.Equal("0303" + "00000000" + "03000000" + NoText, h.Sent("3_10"));
            Assert.False(h.Shown("UI Root/UIChat/Window"));
            h.Do("click UI Root/UIChat/ChatRoot/ChatButton");
            h.Do("click UI Root/UIChat/Window/BtnExpress");
            h.Do("click UI Root/UIChat/Window/Expressions/4");
            Assert.Equal("0301" + "00000000" + "04000000" + NoText, h.Sent("3_10", 2));

            h.Push("send 3 10 b:3 b:3 b:0 b:1 b:0 i:3 s128:");
            Assert.Equal("这牌打得漂亮", h.Label("UI Root/UIChat/QuickText1/bg/Text"));
            Assert.False(h.Shown("UI Root/UIChat/QuickText0"));
            h.Push("send 3 10 b:3 b:1 b:0 b:1 b:0 i:4 s128:");
            Assert.True(h.Shown("UI Root/UIUserInfo/user1/bg/head/4"));
            h.Frames(3.2f);
            Assert.False(h.Shown("UI Root/UIChat/QuickText1"));
            Assert.False(h.Shown("UI Root/UIUserInfo/user1/bg/head/4"));
            h.NoFaults();
        }
    }

    // Seat 1's card shows the player; a prop thrown from it goes out as 3_10 (3, 4, tool, uid, site);
    // the tool broadcast flies the prop from the sender's seat and removes it after about 3 s.
    [Fact]
    public void PlayerCardAndProps()
    {
        using (Harness h = AtTable())
        {
            h.Do("click UI Root/UIUserInfo/user1/bg");
            Assert.Equal("玩家10002", h.Label("UI Root/UIPlayerInfoCard/GameUI/Sex/Name"));
            Assert.Equal("10002", h.Label("UI Root/UIPlayerInfoCard/GameUI/labID"));
            Assert.Equal("北京", h.Label("UI Root/UIPlayerInfoCard/GameUI/labAdress"));
            Assert.Equal("127.0.0.1", h.Label("UI Root/UIPlayerInfoCard/GameUI/labIP"));
            Assert.Equal("65", h.Label("UI Root/UIPlayerInfoCard/GameUI/labJuShu"));
            Assert.Equal("2023/11/15", h.Label("UI Root/UIPlayerInfoCard/GameUI/labRegister"));
            Assert.Equal(5, Desk.Me.GameWinNum + Desk.Me.GameLoseNum); // the hall profile keeps the login's record
            Assert.False(h.Shown("UI Root/UIPlayerInfoCard/GameUI/ScrollView/gray"));
            h.Do("click UI Root/UIPlayerInfoCard/GameUI/ScrollView/Item2");
            Assert.Equal("0304" + "02000000" + "12270000" + "01" + NoText, h.Sent("3_10"));
            Assert.False(h.Shown("UI Root/UIPlayerInfoCard"));

            h.Push("send 3 10 b:3 b:4 b:0 b:0 b:1 i:2 s128:");
            Assert.True(h.Shown("UI Root/UIChat/Bomb(Clone)"));
            h.Frames(3.5f);
            Assert.False(h.Shown("UI Root/UIChat/Bomb(Clone)"));
            h.NoFaults();
        }
    }

    // Holding the voice button records, releasing on it sends the clip and plays it at my seat;
    // another player's clip plays at their seat and their card's voice button replays it.
    [Fact]
    public void VoiceChat()
    {
        using (Harness h = AtTable())
        {
            h.Do("press UI Root/UIVoice/VoiceRoot/VoiceButton true");
            Assert.True(h.Shown("UI Root/UIVoice/VoiceAnimate"));
            h.Frames(2);
            h.Do("press UI Root/UIVoice/VoiceRoot/VoiceButton false");
            Assert.False(h.Shown("UI Root/UIVoice/VoiceAnimate"));
            h.RunUntil(() => h.Shown("UI Root/UIVoice/Voice0"));
            h.Frames(3);

            h.Do("voice 10002 2000 http://voice/10002.amr");
            h.RunUntil(() => h.Shown("UI Root/UIVoice/Voice1"));
            h.Frames(3);
            Assert.False(h.Shown("UI Root/UIVoice/Voice1"));
            h.Do("click UI Root/UIUserInfo/user1/bg");
            h.Do("click UI Root/UIPlayerInfoCard/GameUI/lababg/btn");
            Assert.False(h.Shown("UI Root/UIPlayerInfoCard"));
            h.NoFaults();
        }
    }

    // event_RollChat: a broadcast of type 1 scrolls on the hall's line; other types do not.
    [Fact]
    public void BroadcastScrollsInTheHall()
    {
        using (Harness h = new Harness())
        {
            h.Push("send 3 10 b:2 b:2 b:0 b:0 b:0 i:0 s128:不显示");
            Assert.Equal("", h.Label("UI Root/UIHall/Top/rollText/Label"));
            h.Push("send 3 10 b:1 b:0 b:0 b:0 b:0 i:0 s128:恭喜玩家10002获得一等奖");
            Assert.Equal("恭喜玩家10002获得一等奖", h.Label("UI Root/UIHall/Top/rollText/Label"));
        }
    }
}
