/*
 * Loads and caches UI images for the hall. HallResHelper reads local text assets and downloads an
 * asset bundle whose logo atlas goes into a static field, which GetUinfo_Logo later reads sprites
 * from, so the download must finish before logos resolve. ImageDownloader fetches textures by url
 * into a static cache shared by every instance. A static list of in-flight urls makes a second
 * request for the same url wait rather than download twice. Each instance also tracks its own
 * downloads, so disabling it releases them.
 */
using UnityEngine;
using System.Collections;

public class HallResHelper: MonoBehaviour
{

	/// <summary>
	/// Stays null until a bundle download loads it; it is set to null if loading the asset throws,
	/// and left unchanged if the download yields no bundle.
	/// </summary>
	public static UIAtlas LogoAssetAtlas;

    /// <summary>
    /// 加载文件
    /// </summary>
    /// <param name="path">路径</param>
    /// <returns></returns>
    public static TextAsset LoadTexgAsset(string path)
    {
        // Resources.Load returns null for a missing path and the cast passes null through; an
        // asset of another type makes the cast throw.
        return (TextAsset)Resources.Load(path);
    }

	public static void DownLoadRes(string url, MonoBehaviour mon,DownLoadCallBack callback)
    {
        // The coroutine runs on mon, so if that object is disabled or destroyed first, the
        // callback is never called.
        mon.StartCoroutine(IE_DownLoadRes(url, mon,callback));
    }

	static IEnumerator IE_DownLoadRes(string url, MonoBehaviour mon,  DownLoadCallBack callback)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.assetBundle != null)
        {
            try
            {
                LogoAssetAtlas = www.assetBundle.LoadAsset("UILogoAtlas", typeof(UIAtlas)) as UIAtlas;
            }
            catch (System.Exception)
            {
                LogoAssetAtlas = null;
            }
        }

        // The callback gets the raw WWW whether or not the bundle or atlas loaded, so callers must
        // check it themselves.
        if (callback != null)
            callback(www);
    }

    public static UISpriteData GetUinfo_Logo(int type, ref UIAtlas Atlas)
    {
		if (LogoAssetAtlas == null)
            return null;

		Atlas = LogoAssetAtlas;

		// Sprites are named by the decimal type, so type 7 looks up sprite "7". Atlas is written
		// only when the atlas exists, so a null return leaves the caller's Atlas as it was.
		return LogoAssetAtlas.GetSprite(type.ToString());
    }
}
public class ImageDownloader : MonoBehaviour {

    /// <summary>
    /// Shared by all instances and keyed by the plain url, without the timestamp suffix added in
    /// CreateDownload; entries are added but not replaced.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, Texture2D> CacheTextures = new System.Collections.Generic.Dictionary<string, Texture2D>();

    private static System.Collections.Generic.List<string> IsLoadingUrls = new System.Collections.Generic.List<string>();
    // The urls this instance is downloading; OnDisable releases them from IsLoadingUrls.
    private System.Collections.Generic.List<string> loadingUrls = new System.Collections.Generic.List<string>();
    private static Texture2D _defaultAvatar;
    public static Texture2D DefaultAvatar
    {
        get
        {
            if (_defaultAvatar == null)
            {
                _defaultAvatar = Resources.Load<Texture2D>("Head/hp_default");
            }
            return _defaultAvatar;
        }
    }
    /// <summary>
    /// Clearing IsLoadingUrls ends the wait of any WaitDownload loop, which then starts a fresh
    /// download because the cache is empty.
    /// </summary>
    public static void ClearCache()
    {
        CacheTextures.Clear();
        IsLoadingUrls.Clear();
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// The first texture stored for a url wins; later calls for the same url are ignored.
    /// </summary>
    public static void cacheTexture(string url, Texture2D texture)
    {
        if (!CacheTextures.ContainsKey(url))
        {
            CacheTextures.Add(url, texture);
        }
    }

    public static Texture2D GetTexture(string url)
    {
        if (CacheTextures.ContainsKey(url))
        {
            return CacheTextures[url];
        }
        else
            return null;
    }

    public static ImageDownloader Get(GameObject go)
    {
        ImageDownloader downloader = go.GetComponent<ImageDownloader>();
        if (downloader == null)
        {
            downloader = go.AddComponent<ImageDownloader>();
        }
        return downloader;
    }

    /// <summary>
    /// Download the specified url and get texture.
    /// </summary>
    /// <param name="url">URL.</param>
    /// <param name="callback">Callback.</param>
    /// <param name="defTexture">Def texture.</param>
    public void Download(string url, System.Action<Texture2D> callback, Texture2D defTexture = null)
    {
        if (CacheTextures.ContainsKey(url) && callback != null)
        {
            callback(CacheTextures[url]);
            return;
        }
        // A second request for a url already downloading waits for that download, then is served
        // as if it came after it.
        if (!IsLoadingUrls.Contains(url))
        {
            IsLoadingUrls.Add(url);

            StartCoroutine(CreateDownload(url, callback,defTexture));
        }
        else
        {
            StartCoroutine(WaitDownload(url, callback, defTexture));
        }
    }

    /// <summary>
    /// 根据uid下载头像
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="sprite"></param>
    public void DownloadAvatar(int uid, UITexture sprite)
    {
        // GameConfig.URL_WECHAT_HEAD is a format string that takes the uid; a failed download
        // shows DefaultAvatar.
        Download(string.Format(GameConfig.URL_WECHAT_HEAD, uid), sprite, DefaultAvatar);
    }

    public void Download(string url,  UITexture image , Texture2D defTexture = null)
    {
        Debug.Log("ImageDownloader:url=" + url + ",isDown=" + CacheTextures.ContainsKey(url));
        if (CacheTextures.ContainsKey(url))
        {
            image.mainTexture = CacheTextures[url];
            return;
        }
        if (!IsLoadingUrls.Contains(url))
        {
            IsLoadingUrls.Add(url);
            StartCoroutine(CreateDownload(url, t =>
            {
                image.mainTexture = t;
            }, defTexture));
        }
        else
        {
            StartCoroutine(WaitDownload(url, t =>
            {
                image.mainTexture = t;
            }, defTexture));
        }
    }

    IEnumerator WaitDownload(string url, System.Action<Texture2D> callback, Texture2D defTexture)
    {
        while (IsLoadingUrls.Contains(url))
        {
            yield return null;
        }
        // Calling Download again after the other download ends returns the cached texture if it
        // succeeded; if it failed, nothing was cached, so this request starts its own download.
        Download(url, callback, defTexture);
    }

    IEnumerator CreateDownload(string url, System.Action<Texture2D> callback, Texture2D defTexture = null)
    {
        loadingUrls.Add(url);
        // The tick suffix makes each request url distinct so an earlier cached response is not
        // reused, while the cache key stays the plain url.
        WWW www = new WWW(url + "?t=" + System.DateTime.Now.Ticks);
        yield return www;
        if (www.error != null)
        {
            // Failures are not cached, so the next request for this url tries again.
            if (callback != null)
                callback(defTexture);
        }
        else
        {
            // Read once: each read of www.texture makes a new texture.
            Texture2D texture = www.texture;
            if (!CacheTextures.ContainsKey(url))
                CacheTextures.Add(url, texture);
            if (callback != null)
                callback(texture);
        }
        // Removing the mark after the callback lets waiting requests resume on the next frame and
        // find the texture in the cache.
        IsLoadingUrls.Remove(url);
        loadingUrls.Remove(url);
    }

    public static void ClearCacheByUid(int uid)
    {
        var url = string.Format(GameConfig.URL_WECHAT_HEAD, uid);
        CacheTextures.Remove(url);
        IsLoadingUrls.Remove(url);
    }

    /// <summary>
    /// Deactivating or destroying the object stops its downloads; their urls are released here, so
    /// later requests for them download again.
    /// </summary>
    void OnDisable()
    {
        foreach (string url in loadingUrls)
        {
            IsLoadingUrls.Remove(url);
        }
        loadingUrls.Clear();
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
