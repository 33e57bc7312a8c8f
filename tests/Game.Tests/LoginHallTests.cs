// The login screen and the hall: version check, WeChat login, invitation link, log-out and exit,
// profile card, menu panels, settings, share, gold-coin button; and the start itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using static Harness;

public class LoginHallTests
{
    const string Box = "UI Root/UIMsgInfo";
    const string Login = "UI Root/UILogin";
    const string WeChatUser = "{\"openid\":\"o-abc\",\"nickname\":\"小明\",\"sex\":1,\"headimgurl\":\"https://img.example/a.jpg\"}";
    const string WeChatAnswer = "{\"result\":200,\"record\":{\"username\":\"30000010002\",\"password\":\"pw2\"}}";
    // The join reply: desk 5, key 123456, play type 1, base 1, my seat 0, one player (me).
    const string JoinAnswer = "on 2_106\nsend 2 106 b:0 i:5 s6:123456 b:0 b:1 i:1 b:0 b:1 b:0 i:10001 s36:玩家10001 b:1 b:0 l:10 l:0 i:2130706433 s36:荆州 i:3 i:2 i:1700000000\n";

    static string VersionJson(string version, string force, string push) => "{\"result\":200,\"data\":{\"version\":\"" + version + "\",\"force\":\"" + force + "\",\"push\":\"" + push
            + "\",\"download\":\"https://dl.example/mj.apk\",\"domain\":\"" + Harness.Host + "\",\"port\":\"4000\"}}";

    static void Menu(Harness h, string button)
    {
        h.Do("click UI Root/UIHall/Right/BtnMenu");
        h.Do("click UI Root/UIHall/Right/Menu/" + button);
    }

    static void WeChatReady(Harness h)
    {
        File.WriteAllText(Path.Combine(h.Data, "sharesdk-user.json"), WeChatUser);
        h.Web("api/account/wechatlogin.json", WeChatAnswer);
    }

    // What "show" prints of the UI (the network's log lines left out).
    static string Screens(Harness h) =>
        string.Join("\n", h.Do("show UI Root").Split('\n').Where(l => l.StartsWith("UI Root")));

    static string LaiziBack() =>
        UILaizi.Instance.transform.Find("Center/laizi/render").GetComponent<MeshFilter>().mesh?.name;

    // The version check passes, the stored visitor account logs in and the hall
    // shows the player; every singleton the screens reach is set after the start and nothing is logged as an
    // error; the data files give the version label, the game id sent, the robot names and the game texts.
    [Fact]
    public void StartSetsEverySingletonAndLoadsTheDataFiles()
    {
        using (Harness h = new Harness())
        {
            Thread.Sleep(300);
            h.Frames(1);
            // No code reaches these singletons (UIGameSet.Self is null-checked, Majiang.AddAni is never called).
            string[] unreached = { "MJAniRes", "CSpeak", "ChatBoxex", "ExpressionManager", "ExpressionUtil", "HandManager", "MatchPaiTool",
                "NativeCallBridge", "RecordTotalCoin", "ShowBtnJieSuan", "UIFeedback", "UIFrmLazhuang",
                "UIGameStart", "perOpert", "ChangeCol", "UIGameSet" };
            BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly;
            foreach (Type t in typeof(GameRun).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !unreached.Contains(t.Name)))
            {
                PropertyInfo p = t.GetProperties(all).FirstOrDefault(m => m.PropertyType == t);
                FieldInfo f = t.GetFields(all).FirstOrDefault(m => m.FieldType == t && m.IsPublic);
                if (p != null || f != null)
                {
                    Assert.True((p != null ? p.GetValue(null) : f.GetValue(null)) != null, t.Name + " has no instance");
                }
            }
            Assert.Equal("v1.0.0", UILogin.Self.transform.Find("Bottom/Label").GetComponent<UILabel>().text);
            Assert.Contains("gameid=1&", h.Server.Requests.First(r => r.Contains("getVersionConfig")));
            Assert.Equal(Hex("xxp-30000010001", 36) + Hex("123456", 36) + "01000000", h.Sent("1_1"));
            Assert.True(h.Shown("UI Root/UIHall"));
            Assert.False(h.Shown(Login));
            Assert.Contains("玩家10001", h.Do("show UI Root/UIHall"));
            Assert.Contains(ConstString.GetRobtName(7), ConstString.nameArr);
            Assert.Equal("底金:", GameString.cnString.Sf_dijin);
            Assert.Empty(h.Errors);
        }
    }

    // A newer version with push on asks to update: forced = one button that opens the download and exits,
    // optional = 确认更新 / 暂不更新, where 暂不更新 goes on to the login. Push off, or an older server version
    // (review mode: ActiveApplePay), goes straight on.
    [Theory]
    [InlineData("2.0.0", "1", "1", "forced")]
    [InlineData("2.0.0", "0", "1", "optional")]
    [InlineData("2.0.0", "1", "0", "login")]
    [InlineData("0.9.0", "1", "1", "review")]
    public void VersionCheck(string version, string force, string push, string expected)
    {
        using (Harness h = new Harness(login: false, version: VersionJson(version, force, push)))
        {
            List<string> log = Logs();
            h.RunUntil(() => h.Shown(Box) || h.Shown(Login + "/Bottom/wechat"));
            Assert.Equal(expected == "review", GameConfig.ActiveApplePay);
            if (expected == "login" || expected == "review")
            {
                Assert.False(h.Shown(Box));
                return;
            }
            Assert.Equal("[7D2F00FF]检测到有新版本，请更新！[-]", h.Label(Box + "/Msg"));
            if (expected == "forced")
            {
                Assert.False(h.Shown(Box + "/btnCancel"));
                h.Do("click " + Box + "/btnQueryCenter");
                Assert.True(Logged(log, "Application.OpenURL https://dl.example/mj.apk"));
                Assert.True(Logged(log, "java.lang.System.exit(0)"));
            }
            else
            {
                Assert.Equal("确认更新", h.Label(Box + "/btnQuery/Label"));
                Assert.Equal("暂不更新", h.Label(Box + "/btnCancel/Label"));
                h.Do("click " + Box + "/btnCancel");
                Assert.True(h.Shown(Login + "/Bottom/wechat"));
            }
        }
    }

    // When the version request fails, the retry box asks again; a good answer then goes on to the login.
    [Fact]
    public void VersionCheckFailureOffersRetry()
    {
        using (Harness h = new Harness(login: false, web: w => File.Delete(Path.Combine(w.WebDir, "Poker/Game/getVersionConfig.json"))))
        {
            h.RunUntil(() => h.Shown(Box));
            Assert.Equal("[7D2F00FF]网络连接失败，请重试![-]", h.Label(Box + "/Msg"));
            Assert.False(h.Shown(Login + "/Bottom/wechat"));
            h.Web("Poker/Game/getVersionConfig.json", Harness.Version);
            h.Do("click " + Box + "/btnQueryCenter");
            h.RunUntil(() => h.Shown(Login + "/Bottom/wechat"));
            Assert.Equal(2, h.Server.Requests.Count(r => r.Contains("getVersionConfig")));
        }
    }

    // The agreement opens and closes; with the terms unticked login is refused; ticked, WeChat signs in,
    // wechatlogin (9089) returns the account, which logs in over TCP and is kept for the next start.
    [Fact]
    public void WeChatLoginAfterTickingTheTerms()
    {
        using (Harness h = new Harness(login: false))
        {
            WeChatReady(h);
            h.RunUntil(() => h.Shown(Login + "/Bottom/wechat"));
            h.Do("click " + Login + "/Bottom/wechat/btnClause/Label");
            Assert.True(h.Shown(Login + "/statement"));
            h.Do("click " + Login + "/statement/BtnClose");
            Assert.False(h.Shown(Login + "/statement"));

            h.Do("click " + Login + "/Bottom/wechat/btnClause");
            h.Do("click " + Login + "/Bottom/wechat/btnLogin");
            Assert.Equal("[7D2F00FF]请确认并同意用户协议![-]", h.Label(Box + "/Msg"));
            Assert.False(h.Shown("UI Root/UIFrmProgress"));
            h.Do("click " + Box + "/btnQueryCenter");

            h.Do("click " + Login + "/Bottom/wechat/btnClause");
            h.Do("click " + Login + "/Bottom/wechat/btnLogin");
            Assert.StartsWith(Harness.Hex("xxp-30000010002", 36) + Harness.Hex("pw2", 36), h.Sent("1_1"));
            h.RunUntil(() => h.Shown("UI Root/UIHall"));
            Assert.False(h.Shown(Login));
            string form = h.Server.Requests.Single(r => r.Contains("wechatlogin"));
            Assert.StartsWith("https 9089 POST /api/account/wechatlogin", form);
            Assert.Contains("openId=o-abc", form);
            Assert.Contains("loginType=1", form);
            Assert.DoesNotContain("uuid=" + int.MaxValue + "&", form); // a random id up to 1e14, not an int's overflow
            Assert.Equal("xxp-30000010002", PlayerPrefs.GetString(Harness.Host + "_1_VISITORUID"));
        }
    }

    // The app opened by an invitation link before login: WeChat login starts by itself, the hall joins the
    // link's room (2_106), and after the reply a second return to the hall does not send it again.
    [Fact]
    public void InvitationLinkJoinsTheRoomOnce()
    {
        using (Harness h = new Harness(JoinAnswer, login: false))
        {
            WeChatReady(h);
            h.Do("native UrlSchemesLogin gahhmj://join?TableKey=123456");
            Assert.Equal(Harness.Hex("123456", 6), h.Sent("2_106"));
            h.RunUntil(() => MessageLogic.CurrView == CurrGameView.Game);
            Assert.Contains("123456", h.Do("show UI Root/TableInfo"));
            h.Push("send 2 108 b:0");
            h.RunUntil(() => h.Shown("UI Root/UIHall"));
            Thread.Sleep(200);
            h.Frames(0.2f);
            Assert.Single(h.Server.Received, l => l.StartsWith("recv 2_106"));
            Assert.DoesNotContain(h.Server.Received, l => l.StartsWith("recv 4_57")); // no location, no 4_57
        }
    }

    // 退出登录 in the hall settings brings back the login view, drops the link and forgets the account.
    [Fact]
    public void LogOffReturnsToTheLoginView()
    {
        using (Harness h = new Harness())
        {
            Menu(h, "BtnSet");
            h.Do("click UI Root/UISettings/HallUI/btnLoginOff");
            Assert.True(h.Shown(Login + "/Bottom/wechat"));
            Assert.False(h.Shown("UI Root/UIHall"));
            Assert.False(PlayerPrefs.HasKey(Harness.Host + "_1_VISITORUID"));
            Thread.Sleep(200);
            h.Frames(0.5f);
            Assert.False(MessageManage.IsConnected);
            Assert.Single(h.Server.Received, l => l.StartsWith("recv 1_1"));
        }
    }

    // 返回 in the hall menu asks first; 取消 keeps the game, 确定 drops the link and exits through Android.
    [Fact]
    public void ExitAsksThenExits()
    {
        using (Harness h = new Harness())
        {
            List<string> log = Logs();
            Menu(h, "BtnBack");
            Assert.Equal("[7D2F00FF]是否要退出游戏？[-]", h.Label(Box + "/Msg"));
            Assert.Equal("取消", h.Label(Box + "/btnQuery/Label"));
            h.Do("click " + Box + "/btnQuery");
            Assert.False(h.Shown(Box));
            Assert.True(MessageManage.IsConnected);
            Assert.False(Logged(log, "java.lang.System.exit"));
            Menu(h, "BtnBack");
            h.Do("click " + Box + "/btnCancel");
            Assert.True(Logged(log, "java.lang.System.exit(0)"));
            Assert.False(MessageManage.IsConnected);
        }
    }

    // The hall avatar opens the profile card: the login reply's data and the city of the native
    // location, which goes to the server as 4_57 (longitude, latitude, city) on entering a desk. The
    // card opened while the hall still loads the same avatar gets it too (here the default: the server has
    // none); closed while its own load runs, the card loads the avatar again when opened next.
    [Fact]
    public void AvatarOpensTheProfileCard()
    {
        using (Harness h = new Harness(JoinAnswer))
        {
            h.Do("native SetMyLocation 30.33|112.23|湖北省荆州市");
            h.Do("click UI Root/UIHall/Left/Head");
            const string Card = "UI Root/UIPlayerInfoCard/HallUI";
            Assert.Equal("玩家10001", h.Label(Card + "/Sex/Name"));
            Assert.Equal("10001", h.Label(Card + "/labID"));
            Assert.Equal("127.0.0.1", h.Label(Card + "/labIP"));
            Assert.Equal("5", h.Label(Card + "/labJuShu"));
            Assert.Equal("湖北省荆州市", h.Label(Card + "/labAdress"));
            Assert.StartsWith("2023/11/1", h.Label(Card + "/labRegister"));
            UITexture avatar = h.Find(Card + "/Avatar").GetComponent<UITexture>();
            h.RunUntil(() => avatar.mainTexture == ImageDownloader.DefaultAvatar);
            h.Web("qlws/images/1/10001.jpg", "jpg");
            h.Do("click UI Root/UIPlayerInfoCard/Mask");
            h.Do("click UI Root/UIHall/Left/Head");
            h.Do("click UI Root/UIPlayerInfoCard/Mask"); // while the card's own load runs
            h.Do("click UI Root/UIHall/Left/Head");
            h.RunUntil(() => avatar.mainTexture.name.Contains("/qlws/images/1/10001.jpg"));
            h.Do("native UrlSchemesLogin gahhmj://join?TableKey=123456");
            Assert.Equal(Hex(BitConverter.GetBytes(112.23)) + Hex(BitConverter.GetBytes(30.33)) + Hex("湖北省荆州市", 36), h.Sent("4_57"));
        }
    }

    // The hall menu opens the room-card rules and customer service panels (each closes) and the FAQ page.
    [Fact]
    public void MenuOpensRulesServiceAndFaq()
    {
        using (Harness h = new Harness())
        {
            List<string> log = Logs();
            Menu(h, "BtnRule");
            Assert.True(h.Shown("UI Root/UIRoomCardRule"));
            h.Do("click UI Root/UIRoomCardRule/BtnClose");
            Assert.False(h.Shown("UI Root/UIRoomCardRule"));
            Menu(h, "Btnkefu");
            Assert.True(h.Shown("UI Root/UIContactUs"));
            h.Do("click UI Root/UIContactUs/BtnClose");
            Assert.False(h.Shown("UI Root/UIContactUs"));
            Menu(h, "BtnFaq");
            Assert.True(Logged(log, "Application.OpenURL https://faq.example/hall"));
        }
    }

    // In the hall settings the speaker icons and sliders switch music and effects: saved, the sound sources
    // follow (OnGameSoundSet → SoundHelper), and the panel shows the saved state when opened again.
    [Fact]
    public void HallSettingsSetMusicAndEffects()
    {
        using (Harness h = new Harness())
        {
            const string Set = "UI Root/UISettings/HallUI";
            AudioSource music = SoundHelper.Self.targets[(int)SoundType.backSound];
            AudioSource click = SoundHelper.Self.targets[(int)SoundType.uiSound];
            Menu(h, "BtnSet");
            Assert.Equal(0.1f, h.Find(Set + "/BackgroundSound/Slider").GetComponent<UISlider>().value);
            h.Do("slide " + Set + "/BackgroundSound/Slider 0.3");
            Assert.Equal(0.3f, music.volume);
            Assert.Equal(0.3f, PlayerPrefs.GetFloat("MAJIANG_BGMUSIC"));
            h.Do("click " + Set + "/BackgroundSound/Icon");
            h.Do("click " + Set + "/SoundEffect/Icon");
            Assert.Equal(0f, music.volume);
            Assert.Equal(0f, click.volume);
            Assert.False(SoundHelper.Self.BackSoundEnable);
            Assert.False(SoundHelper.Self.OtherSoundEnable);
            h.Do("click " + Set + "/BtnClose");
            Menu(h, "BtnSet");
            Assert.Equal("icon_guanbisy", h.Find(Set + "/SoundEffect/Icon").GetComponent<UISprite>().spriteName);
            Assert.Equal(0f, h.Find(Set + "/SoundEffect/Slider").GetComponent<UISlider>().value);
            h.Do("click " + Set + "/SoundEffect/Icon");
            Assert.Equal(0.5f, click.volume);
            Assert.True(SoundHelper.Self.OtherSoundEnable);
        }
    }

    // At the table (entered from a link opened in the hall) the settings pick the table
    // colour and the tile back: the cloth and the laizi tile (UILaizi) follow, and after a restart UILaizi still
    // shows the chosen back.
    [Fact]
    public void TableSettingsSetTableAndTileColour()
    {
        string data;
        using (Harness h = new Harness(JoinAnswer))
        {
            h.Do("native UrlSchemesLogin gahhmj://join?TableKey=123456");
            h.RunUntil(() => MessageLogic.CurrView == CurrGameView.Game);
            h.Do("click UI Root/UIFrmTop/root/btnMenu");
            h.Do("click UI Root/UIFrmTop/root/menuPopup/btnSetting");
            h.Do("click UI Root/UISettings/GameUI/DeskColor/Color1");
            h.Do("click UI Root/UISettings/GameUI/MJColor/Color2");
            Assert.Equal(new Color32(23, 72, 88, 255), (Color32)h.Find("MJ_Table_Desktop").GetComponent<MeshRenderer>().material.color);
            Assert.Equal("MJ_Back2", LaiziBack());
            data = h.Data;
        }
        using (Harness h = new Harness(web: w => EngineHost.SetDataFolder(data))) // a restart on the same data
        {
            Assert.Equal("MJ_Back2", LaiziBack());
        }
    }

    // The share panel shares the game's page to WeChat friends and Moments; ShareSDK answers success.
    [Fact]
    public void ShareTheGame()
    {
        using (Harness h = new Harness())
        {
            List<string> log = Logs();
            h.Do("click UI Root/UIHall/Right/BtnShare");
            Assert.True(h.Shown("UI Root/UIShare"));
            h.Do("click UI Root/UIShare/WeChatFriends");
            h.Do("click UI Root/UIShare/WeChatMoments");
            h.Frames(0.2f);
            string moments;
            lock (log)
            {
                moments = log.Single(l => l.StartsWith("ShareSDK share to WeChatMoments"));
                Assert.Equal(2, log.Count(l => l.StartsWith("GameBridge  share successfully")));
            }
            Assert.Contains("http://share.example/mjdl.php", moments);
            Assert.Contains("Webpage", moments);
            Assert.True(Logged(log, "ShareSDK share to WeChat:"));
            h.Do("click UI Root/UIShare/Mask");
            Assert.False(h.Shown("UI Root/UIShare"));
        }
    }

    // The gold-coin field button only plays the click sound.
    [Fact]
    public void GoldButtonOnlyClicks()
    {
        using (Harness h = new Harness())
        {
            AudioSource click = SoundHelper.Self.targets[(int)SoundType.uiSound];
            Assert.Null(click.clip);
            int sent = h.Server.Received.Count;
            string before = Screens(h);
            h.Do("click UI Root/UIHall/Center/Main/Btns/goldBtn");
            h.Frames(0.2f);
            Assert.Equal("button_click", click.clip.name);
            Assert.Equal(before, Screens(h));
            Assert.Equal(sent, h.Server.Received.Count);
        }
    }
}
