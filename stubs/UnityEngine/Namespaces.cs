// Stand-in for the Unity engine (UnityEngine): the namespaces UnityEngine.UI and UnityEngine.SceneManagement,
// imported by two files that use nothing from them (a namespace exists in an assembly only through a type).
namespace UnityEngine.UI
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class NamespaceMarker
    {
    }
}
