// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm, real HTTP(S) through HttpClient.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }

    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            // The stand-in server on this machine has a self-signed certificate.
            SslOptions = new SslClientAuthenticationOptions
            {
                RemoteCertificateValidationCallback = (sender, cert, chain, errors) =>
                    errors == SslPolicyErrors.None || IsLoopback(sender as SslStream)
            }
        }) { Timeout = TimeSpan.FromSeconds(30) };

        readonly string address;
        volatile bool done;
        byte[] body = new byte[0];
        string failure;
        Texture2D tex;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            address = url;
            HttpContent content = form == null ? null : new FormUrlEncodedContent(form.fields);
            Task.Run(() => Fetch(content));
        }

        static bool IsLoopback(SslStream s)
        {
            string host = s?.TargetHostName;
            if (string.IsNullOrEmpty(host))
                return false;
            if (host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                return true;
            return IPAddress.TryParse(host.Trim('[', ']'), out IPAddress ip) && IPAddress.IsLoopback(ip);
        }

        async Task Fetch(HttpContent content)
        {
            try
            {
                using (HttpResponseMessage r = content == null ? await client.GetAsync(address) : await client.PostAsync(address, content))
                {
                    body = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode)
                        failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.InnerException?.Message ?? e.Message;
            }
            finally
            {
                done = true;
            }
        }

        public bool isDone => done;
        public string error => done ? failure : null;
        public byte[] bytes => done ? body : new byte[0];
        public string text => done ? Encoding.UTF8.GetString(body) : "";

        public Texture2D texture
        {
            get
            {
                // The downloaded body is never decoded into the texture, which stays blank.
                // Unity's texture holds the image from the response.
                if (tex == null)
                    tex = new Texture2D { name = address };
                return tex;
            }
        }

        /// <summary>
        /// Always null here, unlike Unity, which gives the bundle built from the downloaded data.
        /// </summary>
        public AssetBundle assetBundle => null;

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
