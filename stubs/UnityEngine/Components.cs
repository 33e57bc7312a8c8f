// Stand-in for the Unity engine (UnityEngine): inert rendering, physics, animation and audio types that keep the values set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
        }

        internal Texture2D()
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        // A blank picture: a valid 1x1 PNG.
        public byte[] EncodeToPNG()
        {
            return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
        }

        public static RenderTexture active { get; set; }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Material()
        {
        }

        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name;
                color = source.color;
                mainTexture = source.mainTexture;
            }
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        public void SetTextureOffset(string name, Vector2 offset)
        {
        }

        public void SetFloat(string name, float value)
        {
        }

        public void SetTexture(string name, Texture value)
        {
        }
    }

    public class Mesh : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public abstract class Renderer : Component
    {
        Material shared;
        [NonSerialized]
        bool own;

        // As in Unity, the first read gives this renderer its own copy of the material.
        public Material material
        {
            get
            {
                if (!own)
                {
                    shared = new Material(shared);
                    own = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                own = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Component c in EngineHost.LiveComponents())
                    if (c is Camera cam && cam.enabledFlag && cam.go.activeInHierarchy && !cam.go.IsTemplate)
                    {
                        if (cam.go.tag == "MainCamera")
                            return cam;
                        // Unity gives null when no enabled camera is tagged MainCamera; here the
                        // first enabled camera found is returned instead.
                        first = first ?? cam;
                    }
                return first;
            }
        }

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderTexture targetTexture { get; set; }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray();
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Unity projects through the camera. Here one pixel is one world unit from the camera
            // position. On a 1280x720 screen with the camera at the origin, (640, 360, 10) maps to
            // (0, 0, 10).
            return transform.position + new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x + Screen.width / 2f, d.y + Screen.height / 2f, d.z);
        }

        public void Render()
        {
        }

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
        }
    }

    public sealed class AnimationState
    {
        public float speed { get; set; } = 1f;
        public float normalizedTime { get; set; }
        public float time { get; set; }
        public AnimationClip clip { get; internal set; }
    }

    // Inert: every clip name has a state; nothing plays.
    public class Animation : Behaviour
    {
        [NonSerialized]
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; } = new AnimationClip();

        public AnimationState this[string name]
        {
            get
            {
                // Unity gives null for a name with no clip. Here a state is made and kept, so even
                // a misspelt name yields one.
                if (!states.TryGetValue(name, out AnimationState s))
                {
                    s = new AnimationState { clip = new AnimationClip { name = name } };
                    states[name] = s;
                }
                return s;
            }
        }

        public bool Play(string animation)
        {
            return true;
        }

        public void Stop()
        {
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { clip = clip };
        }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
        }

        public void Update(float deltaTime)
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        /// <summary>
        /// Unity reports true while a started clip plays; here it is false even right after Play.
        /// </summary>
        public bool isPlaying => false;

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            // Unity tests the scene's colliders; here nothing is ever hit.
            return false;
        }
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        // Unknown layer names get the next user layer (8, 9, ...) in order of first use.
        public static int NameToLayer(string layerName)
        {
            lock (names)
            {
                int i = names.IndexOf(layerName);
                // Unity returns -1 for a name that is not defined; here -1 comes only once all 32
                // layers are named.
                if (i < 0 && names.Count < 32)
                {
                    names.Add(layerName);
                    i = names.Count - 1;
                }
                return i;
            }
        }
    }
}
