// Stand-in for the ShareSDK sign-in and share service (cn.sharesdk.unity3d): its enums.
namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChat,
        WeChatMoments
    }

    public enum ContentType
    {
        Text,
        Image,
        Webpage
    }

    public enum ResponseState
    {
        Success,
        Fail,
        Cancel
    }
}
