// Stand-in for the ShareSDK sign-in and share service (cn.sharesdk.unity3d), not rebuilt. Answers come on the
// next frame: Authorize/GetUserInfo with the user record in <persistentDataPath>/sharesdk-user.json (keys as in
// the file), or Fail when there is none; ShareContent with Success and the shared fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler showUserHandler;
        public EventHandler shareHandler;

        private int reqID;
        private readonly HashSet<PlatformType> authorized = new HashSet<PlatformType>();
        private readonly Queue<Action> answers = new Queue<Action>();

        private void Update()
        {
            // The count is taken before the loop, so an answer queued by a handler during this
            // pass waits for the next frame instead of arriving at once.
            for (int n = answers.Count; n > 0; n--)
            {
                answers.Dequeue()();
            }
        }

        // handler is picked when the answer is delivered, as a native callback would find it.
        private int Answer(Func<EventHandler> handler, ResponseState state, PlatformType type, Hashtable data)
        {
            int id = ++reqID;
            answers.Enqueue(() =>
            {
                EventHandler h = handler();
                if (h != null)
                {
                    h(id, state, type, data);
                }
            });
            return id;
        }

        private static string UserFile
        {
            get { return Path.Combine(Application.persistentDataPath, "sharesdk-user.json"); }
        }

        private int AnswerUser(Func<EventHandler> handler, PlatformType type)
        {
            string path = UserFile;
            if (!File.Exists(path))
            {
                return Answer(handler, ResponseState.Fail, type, new Hashtable { { "error_msg", "no user record " + path } });
            }
            Hashtable user = (Hashtable)Plain(JsonMapper.ToObject(File.ReadAllText(path)));
            return Answer(handler, ResponseState.Success, type, user);
        }

        private static object Plain(JsonData d)
        {
            if (d == null)
            {
                return null;
            }
            if (d.IsObject)
            {
                Hashtable table = new Hashtable();
                foreach (string key in d.Keys)
                {
                    table[key] = Plain(d[key]);
                }
                return table;
            }
            if (d.IsArray)
            {
                ArrayList list = new ArrayList();
                for (int i = 0; i < d.Count; i++)
                {
                    list.Add(Plain(d[i]));
                }
                return list;
            }
            if (d.IsString) return (string)d;
            if (d.IsInt) return (int)d;
            if (d.IsLong) return (long)d;
            if (d.IsDouble) return (double)d;
            return (bool)d;
        }

        public int Authorize(PlatformType platform)
        {
            if (File.Exists(UserFile))
            {
                authorized.Add(platform);
            }
            return AnswerUser(() => authHandler, platform);
        }

        public void CancelAuthorize(PlatformType platform)
        {
            authorized.Remove(platform);
        }

        public bool IsAuthorized(PlatformType platform)
        {
            // The SDK asks the native platform. Here it reflects only Authorize calls made while
            // the user record existed, minus any CancelAuthorize since.
            return authorized.Contains(platform);
        }

        public int GetUserInfo(PlatformType platform)
        {
            return AnswerUser(() => showUserHandler, platform);
        }

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            Debug.Log("ShareSDK share to " + platform + ": " + JsonMapper.ToJson(content.shareParams));
            return Answer(() => shareHandler, ResponseState.Success, platform, (Hashtable)content.shareParams.Clone());
        }
    }
}
