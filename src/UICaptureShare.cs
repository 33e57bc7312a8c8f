/*
 * Renders this object's camera into a screen-sized image, saves it as a PNG and passes the file
 * path to GameBridge.Instance.ShareImgToWechat. CaptureShare captures the view as it stands, while
 * CaptureShareMatchRank first places a ShareRankItem card under this transform and fills it with
 * rank, reward and match data. IsSharing stays set for the whole capture coroutine, so a request
 * made in the meantime only makes the object visible and starts no second capture. The card is
 * destroyed once the file is written.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class UICaptureShare : MonoBehaviour
{
    /// <summary>
    /// 保存的分享图片名称
    /// </summary>
    private string shareImgName = "hhmjShare.png";
    /// <summary>
    /// The first instance to wake becomes Self, and Awake then hides the object.
    /// </summary>
    private static UICaptureShare self;
    private GameObject shareRankObj;
    /// <summary>
    /// 是否正在分享中
    /// </summary>
    private bool IsSharing = false;

    public static UICaptureShare Self
    {
        get { return UICaptureShare.self; }
    }

    void Awake()
    {
        if (null == self)
        {
            self = this;
        }
        SetVisible(false);
    }

    /// <summary>
    /// 设置显示
    /// </summary>
    /// <param name="visible"></param>
    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
        if (!visible)
        {
            // Hiding also moves the object back to its local origin, undoing the offset
            // CaptureShare applies outside a game.
            transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// 请求分享结果图片
    /// </summary>
    public void CaptureShare(bool InGame)
    {
        Debug.Log("fileSavePath=" + FileSavePath);
        // Outside a game the object is moved 4000 units up on y before it is shown; in a game it
        // stays at the origin.
        transform.localPosition = new Vector3(0, (!InGame) ? 4000 : 0, 0);
        SetVisible(true);
        // Any leftover rank card is removed so a result capture does not include it; one that a
        // capture in progress is still showing stays.
        if (null != shareRankObj && !IsSharing)
        {
            Destroy(shareRankObj);
        }
        if (!IsSharing)
        {
            float resolution = 1.0f;
            Camera camera = GetComponent<Camera>();
            // With resolution 1 the rect is the full screen, e.g. 1920 by 1080 pixels, and it
            // sizes both the render target and the read-back texture.
            Rect rect = new Rect(0, 0, Screen.width * resolution, Screen.height * resolution);
            StartCoroutine(CaptureToShare(camera, rect));
        }
    }

    public void CaptureShareMatchRank(UITexture headTexture, int rankId, int reward, string matchName)
    {
        SetVisible(true);
        if (!IsSharing)
        {
            // The card is parented with zero local position and unit scale, so it sits at this
            // object's origin at its prefab size.
            shareRankObj = Instantiate(Resources.Load("Prefabs/ShareRankItem")) as GameObject;
            shareRankObj.transform.parent = transform;
            shareRankObj.transform.localPosition = Vector3.zero;
            shareRankObj.transform.localScale = Vector3.one;
            ShareRankItem item = shareRankObj.GetComponent<ShareRankItem>();
            item.Init();
            item.SetShareRank(headTexture, reward, rankId, matchName);

            float resolution = 1.0f;
            Camera camera = GetComponent<Camera>();
            Rect rect = new Rect(0, 0, Screen.width * resolution, Screen.height * resolution);
            StartCoroutine(CaptureToShare(camera, rect));
        }
    }

    /// <summary>
    /// 获得分享截屏
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="rect"></param>
    /// <returns></returns>
    private IEnumerator CaptureToShare(Camera camera, Rect rect)
    {
        IsSharing = true;
        // The capture begins one second after the request, and then only at the end of a frame.
        yield return new WaitForSeconds(1);
        //等待渲染线程结束  
        yield return new WaitForEndOfFrame();
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 24);
        camera.targetTexture = rt;
        camera.Render();
        //等待渲染线程结束  
        yield return new WaitForEndOfFrame();
        // ReadPixels copies from RenderTexture.active, so the render target is made active before
        // reading and then reset to null along with the camera's target.
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        //重置相关参数  
        camera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(rt);
        //等待渲染线程结束  
        yield return new WaitForEndOfFrame();
        //最后将这些纹理数据成一个png图片文件  
        byte[] bytes = screenShot.EncodeToPNG();
        // The folder is created if it is missing, and each capture overwrites the same file
        // because its name is fixed.
        if (!Directory.Exists(FileSavePath))
        {
            Directory.CreateDirectory(FileSavePath);
        }
        File.WriteAllBytes(FileSavePath + shareImgName, bytes);
        Destroy(screenShot);
        if (null != shareRankObj)
        {
            Destroy(shareRankObj);
        }
        screenShot = null;
        IsSharing = false;
        GameBridge.Instance.ShareImgToWechat(FileSavePath + shareImgName);
    }

    public string FileSavePath
    {
        get
        {
            // Mobile builds save under persistentDataPath and all others under
            // streamingAssetsPath; the trailing slash lets shareImgName be appended directly.
            if (Application.isMobilePlatform)
                return Application.persistentDataPath + "/";
            return Application.streamingAssetsPath + "/";
        }
    }
}
