// Stand-in for the YunVa IM voice SDK (YunvaIM): a voice service and microphone, not rebuilt. Each request is
// logged and answered with success (result 0) on the next frame, with a path or URL made from its arguments;
// nothing is recorded, uploaded or played.
using System;
using System.Collections.Generic;
using Com.Yunva.Im.Sdk.Protocol;
using LitJson;
using UnityEngine;

namespace YunvaIM
{
    public class YunVaImSDK : MonoBehaviour
    {
        private static YunVaImSDK self;
        private readonly Queue<Action> answers = new Queue<Action>();
        private string recordPath;
        private float recordStart;

        public static YunVaImSDK instance
        {
            get
            {
                if (self == null)
                {
                    GameObject go = new GameObject("YunVaImSDK");
                    DontDestroyOnLoad(go);
                    self = go.AddComponent<YunVaImSDK>();
                }
                return self;
            }
        }

        private void Update()
        {
            for (int n = answers.Count; n > 0; n--)
            {
                answers.Dequeue()();
            }
        }

        private void Answer<T>(Action<T> callback, T resp)
        {
            if (callback != null)
            {
                answers.Enqueue(() => callback(resp));
            }
        }

        private static void Log(string request)
        {
            Debug.Log("YunVaImSDK " + request);
        }

        public void YvLog_setLogLevel(int level)
        {
        }

        public int YunVa_Init(int context, uint appid, string path, bool isTest, bool oversea)
        {
            Log("Init appid=" + appid + " path=" + path);
            return 0;
        }

        public void YunVaOnLogin(string tt, string gameServerID, string[] wildCard, int readStatus, Action<ImThirdLoginResp> response, Action<ImChannelLoginResp> channelResponse)
        {
            Log("Login " + tt);
            Answer(response, new ImThirdLoginResp { result = 0, msg = "", thirdUserId = (string)JsonMapper.ToObject(tt)["uid"] });
            Answer(channelResponse, new ImChannelLoginResp());
        }

        public void LoginChannel(int channel, string wildCard, Action<ImChannelMotifyResp> response)
        {
            Log("LoginChannel " + channel + " " + wildCard);
            Answer(response, new ImChannelMotifyResp { result = 0 });
        }

        public void RecordStartRequest(string filePath, int speech, string ext)
        {
            Log("RecordStart " + filePath);
            recordPath = filePath;
            recordStart = Time.time;
        }

        public void RecordStopRequest(Action<ImRecordStopResp> response, Action<object> uploadResponse, Action<object> speechResponse)
        {
            uint ms = (uint)Math.Round((Time.time - recordStart) * 1000f);
            Log("RecordStop " + recordPath + " " + ms + "ms");
            Answer(response, new ImRecordStopResp { strfilepath = recordPath ?? "", time = ms });
            recordPath = null;
        }

        public void SendChannelVoiceMessage(string voiceFilePath, int voiceDurationTime, string wildcard, string text, Action<ImChannelSendMsgResp> response, string ext1, string ext2)
        {
            Log("SendChannelVoiceMessage " + voiceFilePath + " " + voiceDurationTime + "ms channel=" + wildcard + " ext1=" + ext1);
            Answer(response, new ImChannelSendMsgResp { result = 0, url = "file://" + voiceFilePath, voiceDurationTime = voiceDurationTime });
        }

        public void DownLoadFileRequest(string url, string filePath, string fileId, Action<ImDownLoadFileResp> response)
        {
            Log("DownLoadFile " + url + " -> " + filePath);
            Answer(response, new ImDownLoadFileResp { result = 0 });
        }

        public void RecordStartPlayRequest(string voicePath, string url, string ext, Action<ImRecordFinishPlayResp> response)
        {
            Log("RecordStartPlay " + voicePath + " " + url);
            Answer(response, new ImRecordFinishPlayResp { result = 0, ext = ext, describe = "" });
        }

        public void RecordStopPlayRequest()
        {
            Log("RecordStopPlay");
        }
    }
}
