/*
 * Handles push-to-talk voice chat for a four-seat table through the YunVa IM SDK: logging in,
 * joining a channel, recording and sending clips, and playing received clips one at a time with a
 * speaking bubble at the sender's seat. Enter subscribes to channel messages and starts
 * LoginYunva; the login callbacks lead to LoginOfflineChannel, and a successful channel join shows
 * the record button. Pressing the button starts a recording, a mic animation and a 10 s countdown.
 * Releasing or timing out stops it, and StopRecordResponse sends the clip if the finger is still
 * on the button. Received messages are queued and Update hands them one by one to HandleMessage
 * while not recording, busy (isProcessing) or paused; HandleCompleted releases the next one.
 */
using Com.Yunva.Im.Sdk.Protocol;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using YunvaIM;

//<summary>
// 管理YunvaSDK语音发送以及监听
//</summary>
public class UIVoice : MonoBehaviour
{
    /// <summary>
    /// Serialized with JsonMapper into the user string passed to YunVaOnLogin; LoginYunvaWithWait
    /// puts the same uid string in both fields.
    /// </summary>
    private class YYUser
    {
        public string nickname = "1";
        public string uid = "1";
    }

    //<summary>
    //语音消息
    //</summary>
    public class ChatItem
    {
        public const int ChatType_Text = 1;//文本
        public const int ChatType_Voice = 2;//语音
        public const int ChatType_Expression = 3;//表情
        public const int ChatType_SpeachText = 4;
        public string Nick;  //昵称
        public string Text;
        public int Type;
        public int Duration;//时长
        public string Path;//本地存储
        public string Url;//下载地址
        public int Uid;

        /// <summary>
        /// Lists all seven fields as name: value pairs, in alphabetical order of field name.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Duration: {0}, Nick: {1}, Path: {2}, Text: {3}, Type: {4}, Uid: {5}, Url: {6}", Duration, Nick, Path, Text, Type, Uid, Url);
        }
    }

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened component.
    /// </summary>
    public static UIVoice Instance { get; private set; }

    /// <summary>
    /// Becomes true only on a successful login result, and is cleared by a failed result or by
    /// LogoutYunva.
    /// </summary>
    public bool IsLogin { get; private set; }
    /// <summary>
    /// 当前登录频道的通配符
    /// </summary>
    public string ChannelWildcard { get; private set; }

    /// <summary>
    /// Channel and ChannelWildcard are recorded by LoginChannel when the request is sent, before
    /// its result is known.
    /// </summary>
    public int Channel { get; private set; }

    /// <summary>
    /// Gates recording in OnPress; set by OnLoginChannelResult on success and cleared on failure or
    /// by LogoutYunva.
    /// </summary>
    public bool IsLoginChannel { get; private set; }
    #region UI references

    private GameObject voiceAnimateGo;
    private UISprite voiceIconMicSprite;
    private UISprite voiceIconCancelSprite;
    private UISprite tipsSprite;
    private UIBasicSprite timeCountdownSprite;
    private UILabel tipsLabel;
    private GameObject voiceMicsGo;
    /// <summary>
    /// Filled in reverse order by Awake, so slot 0 holds Mic09 and slot 8 holds Mic01.
    /// </summary>
    private GameObject[] voiceAnimateObjects = new GameObject[MaxMicAnimate];
    private GameObject recordGo;
    private GameObject voicebtnRoot;
    /// <summary>
    /// The three IEnumerator fields keep handles to running coroutines so they can be stopped
    /// before a new one starts.
    /// </summary>
    private IEnumerator voiceAnimation;
    private IEnumerator countDownEnumerator;
    private IEnumerator playerVoiceAnimation;
    #endregion

    #region 语音播放
    /// <summary>
    /// True from HandleMessage until HandleCompleted; while set, Update takes nothing new from the
    /// queue.
    /// </summary>
    private bool isProcessing = false;
    /// <summary>
    /// The message being handled, kept so StopPlayRecord can put it back at the head of the queue.
    /// </summary>
    private ImChannelMessageNotify message = null;
    /// <summary>
    /// realtimeSinceStartup of the last accepted press, or -1 before the first one, used for the 1
    /// s press cooldown.
    /// </summary>
    private float lastSendTime = -1f;
    /// <summary>
    /// Seat index whose speaking bubble is showing, or -1 when none is.
    /// </summary>
    private int lastPlayerIdx = -1;
    /// <summary>
    /// One bubble per seat view ("Voice0".."Voice3"), indexed by the view index from
    /// GetChangeViewPlayerId.
    /// </summary>
    private GameObject[] playerVoices = new GameObject[4];
    private const int MaxMicAnimate = 9;
    private Queue<ImChannelMessageNotify> messageQueue = new Queue<ImChannelMessageNotify>();//消息列表
    /// <summary>
    /// True between sending a login and OnLoginResult; LoginYunvaWithWait waits while it is set, so
    /// login requests never overlap.
    /// </summary>
    private bool isWaitLoginYunva = false;
    /// <summary>
    /// Recording cap in seconds, passed as totalTime to CreateCountDown.
    /// </summary>
    public const int MAX_TIME = 10;
    public const int DEFAULT_CHANNEL = 0;
    public const uint YUNVA_APPID = 0u;//在此填写YunVa的AppId
    /// <summary>
    /// Prefixed to the player's Uid to form the voice user id, e.g. Uid 123 gives "Majhong123".
    /// </summary>
    private const string numid = "Majhong";
    /// <summary>
    /// Maps sender uid to the body of that sender's latest voice message, the download URL.
    /// </summary>
    private Dictionary<int, string> playerVoiceList = new Dictionary<int, string>();//玩家语音列表
    public static string ZeroChannel;
    public static Dictionary<string, string> YunvaUserIds = new Dictionary<string, string>();
    /// <summary>
    /// Seconds elapsed in the current recording, updated each frame by CreateCountDown and read by
    /// StopRecordSpeak.
    /// </summary>
    private float recordTime = 0f;
    /// <summary>
    /// Wildcard passed to Enter; it names the channel to join and is the prefix of the local .amr
    /// file names.
    /// </summary>
    private string YunvaChannel;
    static UIVoice()
    {
        // Set once, on first use of the class, to the absolute hash code of the string "0" written
        // in decimal.
        ZeroChannel = Math.Abs(0.ToString().GetHashCode()).ToString();
    }

    #endregion
    /// <summary>
    /// Set in Awake to persistentDataPath; it is the SDK init directory and the folder for recorded
    /// and downloaded clips.
    /// </summary>
    private string Path;
    /// <summary>
    /// Caches a successful YunVa_Init; LogoutYunva and ReloginIfNotCallback clear it so the next
    /// login initializes again.
    /// </summary>
    private bool yunvaIsInit = false;
    /// <summary>
    /// Set by a successful login and cleared by a NETOFF state; OnReconnectNotify rejoins the
    /// channel only while it is false.
    /// </summary>
    private bool isConnect = false;
    /// <summary>
    /// Child lookups use fixed paths, so a renamed node throws here. The mic loop maps Mic01 to the
    /// last slot and Mic09 to slot 0, so the animation lights Mic09 first.
    /// </summary>
    void Awake()
    {
        Instance = this;
        IsLogin = false;
        IsLoginChannel = false;
        voiceAnimateGo = transform.Find("VoiceAnimate").gameObject;
        voiceIconMicSprite = transform.Find("VoiceAnimate/IconMic").GetComponent<UISprite>();
        voiceIconCancelSprite = transform.Find("VoiceAnimate/IconCancel").GetComponent<UISprite>();
        timeCountdownSprite = transform.Find("VoiceAnimate/Countdown").GetComponent<UIBasicSprite>();
        tipsSprite = transform.Find("VoiceAnimate/TipsContainer").GetComponent<UISprite>();
        tipsLabel = transform.Find("VoiceAnimate/TipsContainer/Label").GetComponent<UILabel>();
        voiceMicsGo = transform.Find("VoiceAnimate/Mics").gameObject;
        int length = voiceAnimateObjects.Length;
        for (int i = 0; i < length; i++)
        {
            GameObject micObj = transform.Find("VoiceAnimate/Mics/Mic0" + (i + 1)).gameObject;
            voiceAnimateObjects[length - i - 1] = micObj;
        }
        for (int i = 0; i < 4; i++)
        {
            playerVoices[i] = transform.Find("Voice" + i).gameObject;
            playerVoices[i].SetActive(false);
        }
        voicebtnRoot = transform.Find("VoiceRoot").gameObject;
        recordGo = transform.Find("VoiceRoot/VoiceButton").gameObject;
        UIEventListener.Get(recordGo).onPress = OnPress;
        Path = Application.persistentDataPath;
        // Everything starts hidden; the record button appears only after a channel join succeeds
        // and ShowBtn runs.
        Hide();
        YunVaImSDK.instance.YvLog_setLogLevel(3);
        // Network-state listeners stay for the component's lifetime, while the channel-message
        // listener is added per Enter.
        EventListenerManager.AddListener(ProtocolEnum.IM_NET_STATE_NOTIFY, OnNetWorkStateNotify);
        EventListenerManager.AddListener(ProtocolEnum.IM_RECONNECTION_NOTIFY, OnReconnectNotify);
    }
    public void Enter(string channel)
    {
        // Match rooms never start voice.
        if (Room.currRoomInfo.IsInMatch == 1)//竞技场不调用语音
        {
            return;
        }
        try
        {
            isStopRecord = false;
            YunvaChannel = channel;
            Debug.Log("UIVoice channel=" + channel);
            // Removing before adding keeps exactly one subscription however often Enter is called.
            EventListenerManager.RemoveListener(ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, OnChannelMessageNotify);
            EventListenerManager.AddListener(ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, OnChannelMessageNotify);
            LoginYunva(numid + Desk.Me.Uid, Desk.Me.Nick);
        }
        catch (Exception)
        {
            Debug.Log("Exception");
        }
    }
    /// <summary>
    /// Rejoins the channel only for a seated (not observer) player in the game view who is not
    /// already connected; isConnect is set first so further notifies do nothing.
    /// </summary>
    void OnReconnectNotify(object arg)
    {
        var notify = arg as ImReconnectionNotify;
        if (!Desk.Me.IsOb && MessageLogic.CurrView == CurrGameView.Game && !isConnect)
        {
            isConnect = true;
            LoginOfflineChannel();
        }
    }
    // 隐藏语音相关界面
    public void Hide()
    {
        if (voiceAnimation != null)
        {
            StopCoroutine(voiceAnimation);
        }
        voiceAnimateGo.SetActive(false);
        voicebtnRoot.SetActive(false);
        for (int i = 0; i < 4; i++)
        {
            playerVoices[i].SetActive(false);
        }
    }
    /// <summary>
    /// Does nothing in match or replay rooms; otherwise the button shows only for a seated player
    /// in the game view, and is hidden otherwise.
    /// </summary>
    public void ShowBtn()
    {
        if (Room.currRoomInfo.IsInMatch == 1 || ReplayCtrl.Self.IsReplay)
        {
            return;
        }
        voicebtnRoot.SetActive((!Desk.Me.IsOb && MessageLogic.CurrView == CurrGameView.Game));
    }
    //展示玩家语音
    public void ShowPlayerVoice(byte speakPlayer, float duration)
    {
        HideLastPlayerVoice();
        playerVoiceAnimation = CreatePlayerVoice(speakPlayer, duration);
        StartCoroutine(playerVoiceAnimation);
    }
    //隐藏上个玩家语音
    public void HideLastPlayerVoice()
    {
        Debug.Log("HideLastPlayerVoice:lastPlayerIdx=" + lastPlayerIdx);
        if (playerVoiceAnimation != null)
        {
            StopCoroutine(playerVoiceAnimation);
            playerVoiceAnimation = null;
        }
        if (lastPlayerIdx > -1)
        {

            // lastPlayerIdx is a seat index, so it is mapped to a view index the same way
            // CreatePlayerVoice mapped it.
            int viewIndex = ReplayChangeView.Self.GetChangeViewPlayerId((byte)lastPlayerIdx);
            playerVoices[viewIndex].SetActive(false);
            lastPlayerIdx = -1;
        }

    }
    /// <summary>
    /// Seat 255 means the sender was not found at the table. Each step lights one of three mic
    /// images for 0.3 s and subtracts the scaled time that actually passed, so a 2 s clip runs
    /// about 7 steps; a duration of 0 or less hides the bubble at once.
    /// </summary>
    private IEnumerator CreatePlayerVoice(byte speakPlayer, float durtion)
    {
        if (speakPlayer == 255)
        {
            yield break;
        }
        lastPlayerIdx = speakPlayer;
        int viewIndex = ReplayChangeView.Self.GetChangeViewPlayerId(speakPlayer);
        GameObject playerVoice = playerVoices[viewIndex];
        playerVoice.SetActive(true);
        GameObject[] mics = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            mics[i] = playerVoice.transform.Find("bg/" + i).gameObject;
            mics[i].SetActive(false);
        }
        float lastTime = Time.time;
        int index = 0;
        while (durtion > 0)
        {
            mics[index].SetActive(true);
            yield return new WaitForSeconds(0.3f);
            mics[index].SetActive(false);
            index++;
            if (index >= 3)
            {
                index = 0;
            }
            durtion -= (Time.time - lastTime);
            lastTime = Time.time;
        }
        Debug.Log("CreatePlayerVoice:over===" + lastPlayerIdx);
        playerVoice.SetActive(false);
        playerVoiceAnimation = null;
        lastPlayerIdx = -1;
    }

    //即时语音倒计时
    private IEnumerator CreateCountDown(float passTime, float totalTime)
    {
        recordTime = 0f;
        float leftTime = 1 - passTime / totalTime;
        timeCountdownSprite.fillAmount = leftTime;
        while (passTime < totalTime)
        {
            passTime += Time.deltaTime;
            timeCountdownSprite.fillAmount = 1 - passTime / totalTime;
            recordTime = passTime;
            yield return null;
        }
        if (passTime >= totalTime)
        {
            willSendVoice = (UICamera.hoveredObject == recordGo);
            StopRecordSpeak();
            if (voiceAnimation != null)
            {
                StopCoroutine(voiceAnimation);
            }
            ResetVoiceAnimation();
        }
        countDownEnumerator = null;

    }
    //退出语音频道
    public void LoginOut()
    {
        EventListenerManager.RemoveListener(ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, OnChannelMessageNotify);
        //停止播放
        StopPlayRecord();
        //清空消息队列
        messageQueue.Clear();
        Hide();//先隐藏自己
        //语音一些的参数要重置
        CancelInvoke("Relogin");
        CancelInvoke("ReloginChannel");
        CancelInvoke("ReloginIfNotCallback");
        isStopRecord = false;
    }
    /// <summary>
    /// 控制什么时候可以连续录入多个语音
    /// </summary>
    private void OnPress(GameObject go, bool state)
    {
        if (go == recordGo && IsLoginChannel && !isStopRecord)
        {
            Debug.Log("state =" + state);
            if (state)
            {
                if (isStartVoice)
                {
                    Debug.Log("UIVoice已经在录音了");
                    return;
                }
                // Example: last press at 10.0 s, a press at 10.8 s is refused and one at 11.1 s is
                // accepted.
                if (lastSendTime > 0 && Time.realtimeSinceStartup - lastSendTime <= 1)
                {
                    Debug.Log("UIVoice CD中不允许录音");
                    return;
                }
                if (!GameBridge.Instance.IsAuthMic())
                {
                    return;
                }
                // The cooldown is measured from press to press, not from release.
                lastSendTime = Time.realtimeSinceStartup;
                StartRecordSpeak();
                if (voiceAnimation != null)
                {
                    StopCoroutine(voiceAnimation);
                }
                voiceAnimation = CreateVoiceAnimation();
                StartCoroutine(voiceAnimation);
                if (countDownEnumerator != null)
                {
                    StopCoroutine(countDownEnumerator);
                }
                // Each recording restarts the countdown from zero with the MAX_TIME limit.
                countDownEnumerator = CreateCountDown(0f, MAX_TIME);
                StartCoroutine(countDownEnumerator);
            }
            else
            {
                Debug.Log(">>>>>>>>>>>>isStartVoice = " + isStartVoice);
                if (!isStartVoice)
                {
                    Debug.Log("UIVoice已经停止录音了");
                    return;
                }
                StopRecordSpeak();
                if (voiceAnimation != null)
                {
                    StopCoroutine(voiceAnimation);
                    voiceAnimation = null;
                }
                if (countDownEnumerator != null)
                {
                    StopCoroutine(countDownEnumerator);
                    countDownEnumerator = null;
                }
                ResetVoiceAnimation();
            }
        }
    }
    /// <summary>
    /// Shown while the finger is on the button: mic icon and animation visible, warning background
    /// off.
    /// </summary>
    private void ShowMoveTips()
    {
        tipsLabel.text = "手指滑动    取消发送";
        tipsSprite.enabled = false;
        voiceIconMicSprite.gameObject.SetActive(true);
        voiceIconCancelSprite.gameObject.SetActive(false);
        voiceMicsGo.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shown when the finger leaves the button, warning that releasing now cancels the send.
    /// </summary>
    private void ShowReleaseTips()
    {
        tipsLabel.text = "松开手指    取消发送";
        tipsSprite.enabled = true;
        voiceIconMicSprite.gameObject.SetActive(false);
        voiceIconCancelSprite.gameObject.SetActive(true);
        voiceMicsGo.gameObject.SetActive(false);
    }
    /// <summary>
    /// While recording, only the tips are refreshed each frame. Otherwise at most one message is
    /// dequeued per frame, and only when idle and not paused. If HandleMessage throws, the busy
    /// flag is cleared and that message is dropped, so the queue keeps moving.
    /// </summary>
    private void Update()
    {
        if (isStartVoice)
        {
            if (UICamera.hoveredObject == recordGo || testPressed)
            {
                ShowMoveTips();
            }
            else
            {
                ShowReleaseTips();
            }
            return;
        }
        if (isProcessing)
        {
            return;
        }
        if (isPause)
        {
            return;
        }
        if (messageQueue.Count > 0)
        {
            ImChannelMessageNotify notify = messageQueue.Dequeue();
            try
            {
                HandleMessage(notify);
            }
            catch (Exception e)
            {
                HandleCompleted();
                Debug.Log("处理消息失败:" + e);
            }
        }

    }

    //<summary>
    //登录验证
    //</summary>
    public void OnLoginResult(ImThirdLoginResp resp)
    {
        isWaitLoginYunva = false;
        if (resp != null && resp.result == 0)
        {
            isConnect = true;
            IsLogin = true;
        }
        else
        {
            string result = null;
            if (resp != null)
            {
                result = "result=" + resp.result + ",msg=" + resp.msg + "," + resp.thirdUserId;
            }
            Debug.Log("yunva登录失败:" + IsLogin + "," + result);
            IsLogin = false;
            Hide();
            Invoke("Relogin", 1f);
        }
    }

    //频道登录回调，直接在登录成功进行登录，防止重新登陆频道
    public void OnChannelResult(ImChannelLoginResp resp)
    {
        LoginOfflineChannel();
    }
    public void Relogin()
    {
        LoginYunva(numid + Desk.Me.Uid, Desk.Me.Nick);
    }
    public void ReloginChannel()
    {
        LoginOfflineChannel();
    }
    public void LoginYunva(string uid, string nick)
    {
        Debug.Log("登陆yunva:" + uid + "," + nick);
        StartCoroutine(LoginYunvaWithWait(uid, nick));
    }
    /// <summary>
    /// Waits one frame at a time while another login is pending. If already logged in it only
    /// rejoins the channel. An init failure is reported as a null result, which schedules a retry.
    /// </summary>
    private IEnumerator LoginYunvaWithWait(string uid, string nick)
    {
        while (isWaitLoginYunva)
        {
            yield return null;
        }
        if (IsLogin)
        {
            Debug.Log("||Yunva判断是不是同一个频道");
            LoginOfflineChannel();
            yield break;
        }
        if (!InitYunva())
        {
            OnLoginResult(null);
            yield break;
        }
        isWaitLoginYunva = true;
        YYUser useryy = new YYUser();
        useryy.nickname = uid;
        useryy.uid = uid;
        string user = JsonMapper.ToJson(useryy);
        YunVaImSDK.instance.YunVaOnLogin(
        user,
        "1",
        new string[] { "0x002" },
        0,
        OnLoginResult,
        OnChannelResult);
    }
    /// <summary>
    /// An init result of 0 counts as success and is cached, so later calls skip YunVa_Init.
    /// </summary>
    public bool InitYunva()
    {
        if (yunvaIsInit)
        {
            return true;
        }
        int result = YunVaImSDK.instance.YunVa_Init(DEFAULT_CHANNEL, YUNVA_APPID, Path, false, false);
        yunvaIsInit = result == 0;
        return yunvaIsInit;
    }
    /// <summary>
    /// When logged in, only local flags are reset, so the next LoginYunva initializes and logs in
    /// from scratch.
    /// </summary>
    public void LogoutYunva()
    {
        Hide();
        if (!IsLogin)
        {
            return;
        }
        IsLogin = false;
        IsLoginChannel = false;
        yunvaIsInit = false;
    }

    /// <summary>
    /// A notify of another type becomes null and is still queued; HandleMessage completes on null
    /// at once.
    /// </summary>
    private void OnChannelMessageNotify(object resp)
    {
        ImChannelMessageNotify notify = resp as ImChannelMessageNotify;
        messageQueue.Enqueue(notify);
    }
    /// <summary>
    /// Only a NETOFF state is handled, by marking the link down and hiding the voice UI.
    /// </summary>
    void OnNetWorkStateNotify(object Parser)
    {
        ImNetStateNotify state = Parser as ImNetStateNotify;
        if (state != null && state.netState == ImNetState.NETOFF)
        {
            isConnect = false;
            Hide();
        }
    }
    /// <summary>
    /// ext1 is parsed as the sender uid; a non-numeric value throws and is caught in Update. Only
    /// NORMAL_TYPE messages are played. SavePlayerVoices must run before GetPlayerVoicePath, which
    /// returns a path only for uids already in the list.
    /// </summary>
    public void HandleMessage(ImChannelMessageNotify notify)
    {
        message = notify;
        isProcessing = true;
        if (notify != null)
        {
            int uid = System.Convert.ToInt32(notify.ext1);
            Debug.Log("HandleMessage:uid=" + uid + " ,notify.ext1 =" + notify.ext1 + " ,notify.messageBody =" + notify.messageBody);
            if (notify.messageType == MessageType.NORMAL_TYPE)
            {
                SavePlayerVoices(uid, notify.messageBody);

                string fileName = YunvaChannel + "" + uid;//和本地存储文件一致
                string url = notify.messageBody;
                string filePath = GetPlayerVoicePath(uid);
                // voiceDuration is in milliseconds and divided as an integer, e.g. 2500 becomes 2
                // s.
                int duration = System.Convert.ToInt32(notify.voiceDuration) / 1000;
                byte speakPlayer = 255;
                // The sender's seat is the first enabled player whose m_Uid matches.
                for (byte i = 0; i < 4; i++)
                {
                    if (Desk.Players[i] != null && Desk.Players[i].m_Uid == uid && Desk.Players[i].Enable)
                    {
                        speakPlayer = i;
                        break;
                    }
                }
                // Removes a file left from this sender's earlier clip before the new download
                // writes to the same path.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                Debug.Log("HandleMessage:uid=" + uid + ",index=" + speakPlayer);
                if (speakPlayer != 255)
                {
                    //先下载再播放缓存
                    YunVaImSDK.instance.DownLoadFileRequest(url, filePath, fileName, (dResp) =>
                    {
                        if (dResp.result == 0)
                        {
                            MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, false, 0.0f);
                            MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, false, 0.0f);
                            ShowPlayerVoice(speakPlayer, duration);
                            YunVaImSDK.instance.RecordStartPlayRequest(filePath, url, filePath, new System.Action<ImRecordFinishPlayResp>(OnPlayRecord));
                        }
                        else
                        {
                            HandleCompleted();
                        }
                    });
                }
                else
                {
                    HandleCompleted();
                }
            }
            else
            {
                HandleCompleted();
            }

            Debug.Log("接收到频道消息:" + notify.messageType + "," + notify.attach + "," + notify.channel + ",notify.ext1=" +
                       notify.ext1 + "notify.ext2=" + notify.ext2 + "," + notify.messageBody + "," + notify.nickname + "," + notify.shield + "," + notify.userId
                       + "," + notify.voiceDuration + "," + notify.wildcard);
        }
        else
        {
            HandleCompleted();
        }
    }
    /// <summary>
    /// Volumes come back from the saved PlayerPrefs values, not from their state before muting.
    /// </summary>
    private void OnPlayRecord(ImRecordFinishPlayResp resp)
    {
        Debug.Log("========voice finish play callback：result=" + resp.result + ",ext=" + resp.ext + ",describute=" + resp.describe);
        HandleCompleted();
        MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, true, PlayerPrefs.GetFloat(PrefsCacheKey.MAJIANG_BGMUSIC));
        MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, true, PlayerPrefs.GetFloat(PrefsCacheKey.MAJIANG_SOUNDEFFECT));
    }
    /// <summary>
    /// Runs when a channel login gets no answer within 15 s. Pending retries are cancelled first so
    /// they do not run alongside the forced re-init and full login.
    /// </summary>
    private void ReloginIfNotCallback()
    {
        yunvaIsInit = false;
        CancelInvoke("Relogin");
        CancelInvoke("ReloginChannel");
        CancelInvoke("ReloginIfNotCallback");
        Relogin();
    }
    public void LoginOfflineChannel()
    {
        LoginChannel(DEFAULT_CHANNEL, YunvaChannel);
    }
    #region Channel
    /// <summary>
    /// Arms a 15 s watchdog; OnLoginChannelResult cancels it when any answer arrives.
    /// </summary>
    public void LoginChannel(int channel, string wildCard)
    {
        Channel = channel;
        ChannelWildcard = wildCard;
        YunVaImSDK.instance.LoginChannel(channel, wildCard, OnLoginChannelResult);
        Invoke("ReloginIfNotCallback", 15);
    }
    /// <summary>
    /// A failed join hides the UI and retries the same default channel after 1 s.
    /// </summary>
    public void OnLoginChannelResult(ImChannelMotifyResp resp)
    {
        CancelInvoke("ReloginIfNotCallback");
        if (resp.result == 0)
        {
            IsLoginChannel = true;
            ShowBtn();
        }
        else
        {
            Hide();
            IsLoginChannel = false;
            Invoke("ReloginChannel", 1f);
        }
    }
    #endregion

    #region 语音录制
    /// <summary>
    /// 标识当前是否在录音
    /// </summary>
    private bool isStartVoice;

    /// <summary>
    /// Blocks new presses after a recording longer than 1 s until StopRecordResponse arrives or
    /// RevertSending runs 5 s later.
    /// </summary>
    private bool isStopRecord = false;

    /// <summary>
    /// Whether the finger was on the button when recording stopped; StopRecordResponse sends only
    /// when true, and SendVoice clears it.
    /// </summary>
    private bool willSendVoice;

    /// <summary>
    /// Stops Update from dequeuing; set while the player's own clip plays back after sending.
    /// </summary>
    private bool isPause;
    /// <summary>
    /// 语言录制过程中背景音乐和音效设置为零
    /// </summary>
    public void StartRecordSpeak()
    {
        recordTime = 0;
        isStartVoice = true;
        MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, false, 0.0f);
        MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, false, 0.0f);
        string fName = YunvaChannel + "" + Desk.Me.Uid;
        string path = string.Format("{0}/{1}.amr", Path, fName);
        YunVaImSDK.instance.RecordStartRequest(path, 0, string.Empty);
        voiceAnimateGo.SetActive(true);
        StopPlayRecord();//暂停播放语音
    }
    /// <summary>
    /// 语言录制过程中背景音乐和音效恢复到原来的值
    /// </summary>
    public void StopRecordSpeak()
    {
        willSendVoice = (UICamera.hoveredObject == recordGo);
        isStartVoice = false;
        //录音结束背景音乐和听效应该恢复
        Debug.Log(">>>>>>>>>>>>>>>>>>>OnGameSoundSet = " + PlayerPrefs.GetFloat(PrefsCacheKey.MAJIANG_BGMUSIC));
        MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, true, PlayerPrefs.GetFloat(PrefsCacheKey.MAJIANG_BGMUSIC));
        MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, true, PlayerPrefs.GetFloat(PrefsCacheKey.MAJIANG_SOUNDEFFECT));
        voiceAnimateGo.SetActive(false);
        CancelInvoke("RevertSending");
        if (recordTime > 1)
        {
            isStopRecord = true;
            Invoke("RevertSending", 5f);
        }
        else
        {
            isStopRecord = false;
        }
        YunVaImSDK.instance.RecordStopRequest(StopRecordResponse, null, null);
        recordTime = 0f;
    }

    /// <summary>
    /// Any stop response clears the lock early; a clip is sent only with a non-empty file path and
    /// the finger still on the button.
    /// </summary>
    private void StopRecordResponse(ImRecordStopResp data)
    {
        CancelInvoke("RevertSending");
        isStopRecord = false;
        Debug.Log(">>>>>>>>>>>>>>>>>>>data.strfilepath = " + data.strfilepath);
        if (!string.IsNullOrEmpty(data.strfilepath) && willSendVoice)
        {
            int time = int.Parse(data.time.ToString());
            SendVoice(data.strfilepath, time);
        }
    }

    /// <summary>
    /// time is in milliseconds; clips under 1000 ms are not sent.
    /// </summary>
    public void SendVoice(string path, int time)
    {

        willSendVoice = false;
        Debug.Log(">>>>>>>>>>>>>>>>>>>time = " + time);
        if (time >= 1000)
        {
            YunVaImSDK.instance.SendChannelVoiceMessage(path, time, ChannelWildcard, path, OnSendChannelVoiceMessage, Desk.Me.Uid.ToString(), path);
        }
    }
    private void RevertSending()
    {
        isStopRecord = false;
    }
    public void Resume()
    {
        isPause = false;
    }
    public void Pause()
    {
        isPause = true;
        StopPlayRecord();
    }
    /// <summary>
    /// After a successful send the queue is paused and the clip is downloaded from the returned URL
    /// and played at seat 0. The 13 s Invoke resumes the queue if neither callback does, and each
    /// callback cancels it once it resumes.
    /// </summary>
    private void OnSendChannelVoiceMessage(ImChannelSendMsgResp resp)
    {
        if (resp.result == 0)
        {
            Pause();
            //播放缓存
            string fileName = YunvaChannel + "" + Desk.Me.Uid;
            string FilePath = string.Format("{0}/{1}.amr", Path, fileName);
            YunVaImSDK.instance.DownLoadFileRequest(resp.url, FilePath, fileName, (dResp) =>
            {
                if (dResp.result == 0)
                {
                    MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, false, 0.0f);
                    MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, false, 0.0f);
                    // The duration here is divided as a float, e.g. 2500 ms gives 2.5 s.
                    ShowPlayerVoice(0, resp.voiceDurationTime / 1000f);
                    YunVaImSDK.instance.RecordStartPlayRequest(FilePath, resp.url, FilePath, (r) =>
                    {
                        MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, true, PlayerPrefs.GetFloat(PrefsCacheKey.MAJIANG_BGMUSIC));
                        MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, true, PlayerPrefs.GetFloat(PrefsCacheKey.MAJIANG_SOUNDEFFECT));
                        Resume();
                        CancelInvoke("Resume");
                    });
                }
                else
                {
                    Resume();
                    CancelInvoke("Resume");
                }
            });
            SoundHelper.Self.PlaySound("sendVol", SoundType.uiSound);
            Invoke("Resume", 13);
        }
    }
    #endregion
    #region 语音状态机部分
    //中断当前播放的语音，并把它放回队列头部稍后重新播放
    public void StopPlayRecord()
    {
        if (!IsLogin)
        {
            return;
        }
        if (isProcessing)
        {
            if (message != null)
            {
                ImChannelMessageNotify[] messages = messageQueue.ToArray();
                messageQueue.Clear();
                messageQueue.Enqueue(message);
                if (messages != null)
                {
                    foreach (ImChannelMessageNotify m in messages)
                    {
                        if (!messageQueue.Contains(m))
                        {
                            messageQueue.Enqueue(m);
                        }
                        else
                        {
                            Debug.Log("messageQueue中已经有该条消息了:" + m.ext1 + "," + m.ext2);
                        }
                    }
                }
            }
            HideLastPlayerVoice();
            YunVaImSDK.instance.RecordStopPlayRequest();
            HandleCompleted();
        }
    }

    /// <summary>
    /// The only place the busy flag is cleared; every path through HandleMessage must reach it or
    /// the queue stalls.
    /// </summary>
    void HandleCompleted()
    {
        message = null;
        //消息播放完成
        isProcessing = false;
    }

    #endregion

    #region 语音动画设置
    //动画
    private IEnumerator CreateVoiceAnimation()
    {
        int index = 0;
        while (true)
        {
            int n = index % voiceAnimateObjects.Length;
            voiceAnimateObjects[n].SetActive(true);
            yield return new WaitForSeconds(0.3f);
            if (n == voiceAnimateObjects.Length - 1)
            {
                for (int i = 1; i < voiceAnimateObjects.Length; i++)
                {
                    voiceAnimateObjects[i].SetActive(false);
                }
                index = 0;
            }
            else
            {
                index++;
            }
        }
    }

    private void ResetVoiceAnimation()
    {
        int length = voiceAnimateObjects.Length;
        for (int i = 0; i < length; i++)
        {
            voiceAnimateObjects[i].SetActive(false);
        }
    }
    #endregion

    #region 代码中获取玩家

    /// <summary>
    /// Returns the latest message body stored for the uid, or an empty string if none.
    /// </summary>
    public string GetPlayVoicesUrl(int uid)
    {
        if (playerVoiceList.ContainsKey(uid))
        {
            return playerVoiceList[uid];
        }
        return string.Empty;
    }
    /// <summary>
    /// Inserts or overwrites, so each uid keeps only its most recent message.
    /// </summary>
    private void SavePlayerVoices(int uid, string msg)
    {
        if (!playerVoiceList.ContainsKey(uid))
        {
            playerVoiceList.Add(uid, msg);
        }
        else
        {
            playerVoiceList[uid] = msg;
        }
    }
    //清除点击玩家列表缓存
    public void ClearPlayerVoices()
    {
        for (int i = 0; i < playerVoiceList.Count; i++)
        {
            playerVoiceList.Clear();
        }
    }

    /// <summary>
    /// Same folder and name scheme as StartRecordSpeak, e.g. wildcard "abc" and uid 7 give
    /// .../abc7.amr.
    /// </summary>
    public string GetPlayerVoicePath(int uid)//获取单个玩家的路径
    {
        if (playerVoiceList.ContainsKey(uid))
        {
            string fileName = YunvaChannel + "" + uid;
            return string.Format("{0}/{1}.amr", Application.persistentDataPath, fileName);
        }
        return string.Empty;
    }
    #endregion

    #region 以下仅用作调试用
    private bool toggleTest;
    /// <summary>
    /// When set, Update shows the move tips during recording as if the finger were on the button.
    /// </summary>
    private bool testPressed = false;
    [ContextMenu("toggle语音")]
    public void TestToggleVoice()
    {
        testPressed = !testPressed;
    }
    /// <summary>
    /// Forces IsLoginChannel so OnPress accepts presses without a real channel join.
    /// </summary>
    [ContextMenu("toggle测试")]
    public void TestToggleTest()
    {
        IsLoginChannel = true;
        toggleTest = !toggleTest;
        SoundHelper.Self.PlaySound("sent_message", SoundType.effectSound);
    }
    [ContextMenu("播放语音测试")]
    public void TestPlayVoice()
    {
        Player player = Desk.Players[0];
        player.Siteid = 0;
        player.m_Uid = 0;
        for (int i = 0; i < 4; i++)
        {
            Desk.Players[i].Siteid = (byte)i;
            Desk.Players[i].m_Uid = i;
        }
        ShowPlayerVoice(0, 3);
    }



    #endregion
}
