// Stand-in for the ShareSDK sign-in and share service (cn.sharesdk.unity3d): what is to be shared.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public class ShareContent
    {
        internal Hashtable shareParams = new Hashtable();

        public void SetText(string text)
        {
            shareParams["text"] = text;
        }

        public void SetTitle(string title)
        {
            shareParams["title"] = title;
        }

        public void SetUrl(string url)
        {
            shareParams["url"] = url;
        }

        public void SetImageUrl(string imageUrl)
        {
            shareParams["imageUrl"] = imageUrl;
        }

        public void SetImagePath(string imagePath)
        {
            shareParams["imagePath"] = imagePath;
        }

        public void SetShareType(ContentType type)
        {
            shareParams["type"] = type.ToString();
        }
    }
}
