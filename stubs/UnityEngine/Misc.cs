// Stand-in for the Unity engine (UnityEngine): Screen, Input (the host's one finger; no keys or mouse) and the debug GUI (draws nothing; buttons report the presses queued by the host).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720 } };
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        // The host's finger (EngineHost.Finger), none while no finger is down.
        internal static Touch? finger;

        public static int touchCount => finger.HasValue ? 1 : 0;
        public static Vector3 mousePosition => Vector3.zero;

        public static Touch GetTouch(int index)
        {
            if (index != 0 || !finger.HasValue)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return finger.Value;
        }

        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButtonDown(int button) => false;
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUISkin
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();

        // The host's presses: a button whose text heads the queue reports one click.
        public static readonly System.Collections.Generic.Queue<string> Presses = new System.Collections.Generic.Queue<string>();

        public static bool Button(Rect position, string text) => Presses.Count > 0 && Presses.Peek() == text && Presses.Dequeue() != null;

        public static void Box(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text)
        {
        }
    }
}
