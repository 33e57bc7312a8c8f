// The host's part: the objects and components the game's one Unity scene holds, with the inspector
// fields set as the scene and prefabs would set them. Nothing wakes before
// the first EngineHost.Tick, then Awake runs in creation order, so MessageLogic is created first.
using System;
using UnityEngine;

public static class Scene
{
    public static void Load()
    {
        // The Majiang prefab's part: every tile, however it is made, gets the prefab's children.
        EngineHost.OnCreate<Majiang>(WireMajiang);

        // Boot objects
        Add<MessageLogic>(null, "MessageLogic");
        Add<OutputLogOnMobile>(null, "OutputLogOnMobile");
        SoundHelper sound = Add<SoundHelper>(null, "SoundHelper");
        string[] sources = Enum.GetNames(typeof(SoundType)); // targets is indexed by (int)SoundType
        sound.targets = new AudioSource[sources.Length];
        for (int i = 0; i < sources.Length; i++)
        {
            sound.targets[i] = Add<AudioSource>(sound.transform, sources[i]);
        }
        GameObject native = Add<GameBridge>(null, "UnityReciveMsg").gameObject;
        native.AddComponent<cn.sharesdk.unity3d.ShareSDK>();

        // 3D cameras
        CameraAni camAni = Add<CameraAni>(null, "Cam");
        Camera mainCam = Add<Camera>(camAni.transform, "MainCamera");
        mainCam.tag = "MainCamera";
        Camera handCam = Add<Camera>(camAni.transform, "handcameraRoot/HandCamera");
        Transform handRoot = handCam.transform.parent;
        for (int i = 0; i < 3; i++)
        {
            handRoot.Find("MJ_Play" + i);
        }
        GameObject replay = handRoot.Find("MJ_RePlay").gameObject;

        // UI root and its camera (created here so the 3D part can point at it)
        GameObject uiRoot = new GameObject("UI Root");
        uiRoot.AddComponent<UIRoot>().manualHeight = 720;
        Camera uiCam = Add<Camera>(uiRoot.transform, "Camera");
        uiCam.gameObject.AddComponent<UICamera>();
        camAni.mainCameraTran = mainCam.transform;
        camAni.handCameraTran = handCam.transform;
        camAni.UICameraObj = uiCam.gameObject;
        camAni.ReplayObj = replay;

        // Prefabs: outside the scene, never woken; the code clones them
        GameObject mjPrefab = EngineHost.CreateTemplate("MJ");
        mjPrefab.AddComponent<Majiang>();
        GameObject arrowPrefab = EngineHost.CreateTemplate("Arrow");

        // The table (3D)
        Transform game = new GameObject("Game").transform;
        GameRun run = Add<GameRun>(game, "GameRun");
        run.gameObject.AddComponent<GameMsg>();
        Add<TableTranManager>(game, "Table");
        run.playerDeskPai = Add<DeskPai>(game, "DeskPai");
        run.playerHandsPai = Add<HandsPai>(game, "HandsPai");
        run.playerDachupai = Add<DachuPai>(game, "DachuPai");
        run.playerCpgPai = Add<CpgPai>(game, "CpgPai");
        run.playerLzPai = Add<LaiziPai>(game, "LaiziPai");
        run.playerDeskPai.PrefPai = mjPrefab;
        run.playerHandsPai.PrefPai = mjPrefab;
        run.playerDachupai.PrefPai = mjPrefab;
        run.playerCpgPai.PrefPai = mjPrefab;
        run.playerLzPai.PrefPai = mjPrefab;
        run.playerCpgPai.jintouObj = arrowPrefab;
        EffectHelper effects = Add<EffectHelper>(game, "EffectHelper");
        effects.prfEffect = new GameObject[17];
        for (int i = 0; i < effects.prfEffect.Length; i++)
        {
            effects.prfEffect[i] = EngineHost.CreateTemplate("Effect" + i);
        }
        Add<GoldAniManage>(game, "GoldAni");
        TouchManager touch = Add<TouchManager>(game, "Touch");
        touch.shadowMajiang = Add<Majiang>(touch.transform, "shadowMJ");
        touch.handsCamera = handCam;
        ChangeCol col = Add<ChangeCol>(game, "ChangeCol");
        col.AllMesh = new Mesh[4];
        for (int i = 0; i < col.AllMesh.Length; i++)
        {
            col.AllMesh[i] = new Mesh { name = "MJ_Back" + i };
        }
        Add<Saizi>(game, "Saizi");
        UIDaojishi daojishi = Add<UIDaojishi>(game, "UIDaojishi");
        daojishi.shi = new Material { name = "shi" };
        daojishi.ge = new Material { name = "ge" };
        Add<MyDaojiShi>(game, "MyDaojiShi");
        MjIcon icon = Add<MjIcon>(game, "MjIcon");
        icon.mjIcon = icon.transform.Find("icon").gameObject;

        // The UI panels, one object each under "UI Root"
        Transform ui = uiRoot.transform;
        Add<UIFrmProgress>(ui);
        Add<UIMsgInfo>(ui);
        Add<ReplayCtrl>(ui);
        Add<UIPlayerInfoCard>(ui);
        Add<UISettings>(ui);
        Add<UICaptureShare>(ui);
        Hide(Add<UIRechage>(ui).transform, "Content1/Item1", "Content2/Item2");
        Add<UIBuyDiamond>(ui);
        UILogin login = Add<UILogin>(ui);
        login.transform.Find("Bottom/wechat/btnClause").gameObject.AddComponent<UIToggle>().value = true; // the terms box starts ticked
        // Both match tabs' panels (UIMatch.TabSelect shows one), the match detail pop-up and the row templates start hidden.
        Hide(Add<UIHall>(ui).transform.Find("Center"), "Match/rank", "Match/reward", "Match/rank/MatchRankItem",
            "Match/reward/MatchRewardItem", "Match/MatchDetail", "Main/Rank/FriendRankItem", "Main/Room/FriendRoomItem");
        Add<UICreatDesk>(ui);
        Add<UIJoinDesk>(ui);
        Add<UICreateDeskTips>(ui);
        Hide(Add<UIAgent>(ui).transform, "applyContent"); // the bind tab shows first
        UICombat combat = Add<UICombat>(ui);
        Hide(combat.transform.Find("contents"), "friendCon/Item", "friendCon/detail/Item", "matchCon/MatchRecordItem", "matchCon/detail/RankItem");
        combat.transform.Find("contents/friendCon/checkReplay/InputJuhao").gameObject.AddComponent<UIInput>().defaultText = "请输入回放码!"; // the prompt counts as empty
        Add<UIMessage>(ui);
        Add<UIShare>(ui);
        Add<UIRoomCardRule>(ui);
        Add<UIContactUs>(ui);
        Add<TableInfo>(ui);
        Add<UIUserInfo>(ui);
        Add<UserState>(ui);
        Add<ShowUserReadyState>(ui);
        Add<ShowUserFen>(ui);
        Add<UIOperHelper>(ui);
        UITingPai ting = Add<UITingPai>(ui);
        ting.uiCamera = uiCam;
        ting.gameCamera = mainCam;
        Add<UIHuTips>(ui);
        UILaizi laizi = Add<UILaizi>(ui);
        laizi.uiCamera = uiCam;
        laizi.gameCamera = mainCam;
        Add<UIFrmTop>(ui);
        Add<UIApplyDisband>(ui);
        Add<UISuanFen>(ui);
        Add<GamblingSunfen>(ui);
        UIChat chat = Add<UIChat>(ui);
        for (int i = 1; i <= 12; i++)
        {
            chat.transform.Find("Window/Expressions/" + i); // the expression buttons, named by their number
        }
        for (int i = 0; i < Phrases.Length; i++)
        {
            chat.transform.Find("Window/QuickText/DragContent/" + i + "/Text").GetComponent<UILabel>().text = Phrases[i];
        }
        chat.transform.Find("Window/BtnExpress/Label").GetComponent<UILabel>().text = "表情";
        chat.transform.Find("Window/BtnDuanyu/Label").GetComponent<UILabel>().text = "短语";
        Add<UIVoice>(ui);
        Add<StopGame>(ui);
        // The in-game ranking shows without the result's buttons until a result comes.
        Hide(Add<UIRealtimeMatch>(ui).transform, "rank/list/RankItem", "rank/applyBtn", "rank/backBtn");
        MatchDeskInfo matchDesk = Add<MatchDeskInfo>(ui);
        matchDesk.matchAni = game.Find("MatchAni").gameObject; // the 3D seat animation (Plane0..3)
        Add<ReplayChangeView>(ui);
        Add<UISeatManager>(ui);
        Add<ShowObBtn>(ui);
    }

    // The chat prefab's quick phrases, 0..9 (their sounds are duanyu0..duanyu9).
    static readonly string[] Phrases =
    {
        "快点出牌吧", "大家好，多多关照", "今天手气不错", "这牌打得漂亮", "别急，让我想想",
        "网络有点卡，稍等", "我先离开一下", "再来一局", "承让承让", "下次再约"
    };

    // Row templates that the code clones, and parts it shows only on an event, start hidden as in their prefabs.
    static void Hide(Transform parent, params string[] paths)
    {
        foreach (string path in paths)
        {
            parent.Find(path).gameObject.SetActive(false);
        }
    }

    // A new object at parent/path (the missing part of the path is created) with a component T.
    static T Add<T>(Transform parent, string path = null) where T : Component
    {
        GameObject go = parent != null ? parent.Find(path ?? typeof(T).Name).gameObject : new GameObject(path);
        return go.AddComponent<T>();
    }

    static void WireMajiang(Majiang mj)
    {
        Transform t = mj.transform;
        Transform render = t.Find("render");
        mj.PaiRender = render.GetComponent<MeshRenderer>();
        mj.currMesh = render.GetComponent<MeshFilter>();
        mj.Sanjiao = t.Find("Sanjiao").gameObject;
        mj.LaiziKuang = t.Find("LaiziKuang").gameObject;
        mj.Laizi = t.Find("Laizi").gameObject;
        mj.Pizi = t.Find("Pizi").gameObject;
        mj.Shaoguang = t.Find("Shaoguang").gameObject;
        mj.MJ_HandPaiShadow = t.Find("MJ_HandPaiShadow").gameObject;
        mj.MJ_NormalShadow = t.Find("MJ_NormalShadow").gameObject;
        mj.GetComponent<Animation>();
    }
}
