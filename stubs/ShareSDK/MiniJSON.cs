// Stand-in for the MiniJSON utility bundled with ShareSDK (cn.sharesdk.unity3d): hands on to LitJson.
using LitJson;

namespace cn.sharesdk.unity3d
{
    public static class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return JsonMapper.ToJson(json);
        }
    }
}
