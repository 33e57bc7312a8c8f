// The host's part: the objects and components the game's one Unity scene holds, with the inspector
// fields set as the scene and prefabs would set them (specs/startup.md §5.2-5.3). Nothing wakes before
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
        Add<UIRechage>(ui);
        Add<UIBuyDiamond>(ui);
        UILogin login = Add<UILogin>(ui);
        login.transform.Find("Bottom/wechat/btnClause").gameObject.AddComponent<UIToggle>().value = true; // the terms box starts ticked
        Transform match = Add<UIHall>(ui).transform.Find("Center/Match");
        match.Find("rank").gameObject.SetActive(false); // both tabs' panels start hidden: UIMatch.TabSelect shows one
        match.Find("reward").gameObject.SetActive(false);
        Add<UICreatDesk>(ui);
        Add<UIJoinDesk>(ui);
        Add<UICreateDeskTips>(ui);
        Add<UIAgent>(ui);
        UICombat combat = Add<UICombat>(ui);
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
        Add<UIVoice>(ui);
        Add<StopGame>(ui);
        Add<UIRealtimeMatch>(ui);
        MatchDeskInfo matchDesk = Add<MatchDeskInfo>(ui);
        matchDesk.matchAni = game.Find("MatchAni").gameObject; // the 3D seat animation (Plane0..3)
        Add<ReplayChangeView>(ui);
        Add<UISeatManager>(ui);
        Add<ShowObBtn>(ui);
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
