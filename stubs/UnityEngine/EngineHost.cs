// Stand-in for the Unity engine (UnityEngine): the player loop that Unity runs (lifecycle messages, coroutines, Invoke, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal sealed class InvokeTimer
        {
            internal readonly string method;
            internal readonly double time;

            internal InvokeTimer(string method, double time)
            {
                this.method = method;
                this.time = time;
            }
        }

        /// <summary>
        /// Every frame here lasts exactly this long, whereas Unity's frame time varies from frame
        /// to frame.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> comps = new List<Component>();
        static readonly List<Component> startQueue = new List<Component>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<Type, Action<Component>>> hooks = new List<KeyValuePair<Type, Action<Component>>>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();
        static bool loaded;

        public static event Action<string> Error;

        // One frame: the scene wakes on the first one; then Start, Update, coroutines, Invoke timers,
        // LateUpdate, OnGUI, end-of-frame coroutines and the deferred Destroy. Time advances 1/30 s.
        public static void Tick()
        {
            Time.Advance(FrameTime);
            if (!loaded)
            {
                loaded = true;
                foreach (Component c in comps.ToArray())
                    if (!c.destroyed && !c.go.IsTemplate && c.go.activeInHierarchy)
                        Wake(c);
            }
            RunStarts();
            // Components added later this frame have not started, so one snapshot serves every message.
            Component[] started = comps.ToArray();
            SendAll(started, "Update");
            foreach (Coroutine co in routines.ToArray())
                if (Ready(co))
                    Step(co);
            RunInvokes();
            SendAll(started, "LateUpdate");
            SendAll(started, "OnGUI");
            foreach (Coroutine co in routines.ToArray())
                if (!co.done && co.endOfFrame)
                    Step(co);
            var due = destroyQueue.FindAll(d => Due(d.Value));
            destroyQueue.RemoveAll(d => Due(d.Value));
            foreach (var d in due)
                DestroyNow(d.Key);
            comps.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
            routines.RemoveAll(co => co.done);
        }

        static void SendAll(Component[] list, string message)
        {
            foreach (Component c in list)
                if (c is MonoBehaviour mb && Runs(mb))
                    Send(mb, message);
        }

        static bool Due(double time)
        {
            return time <= Time.timeD + 1e-6;
        }

        public static void RunFor(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < n; i++)
                Tick();
        }

        // One frame in which the finger does this (Began, Moved or Ended) at the screen point; between
        // such frames a finger that is down stays where it is (Stationary).
        public static void Finger(TouchPhase phase, Vector2 position)
        {
            Input.finger = new Touch { phase = phase, position = position };
            Tick();
            Input.finger = phase == TouchPhase.Ended ? (Touch?)null : new Touch { phase = TouchPhase.Stationary, position = position };
        }

        public static void OnCreate<T>(Action<T> hook) where T : Component
        {
            hooks.Add(new KeyValuePair<Type, Action<Component>>(typeof(T), c => hook((T)c)));
        }

        public static void SetDataFolder(string dir)
        {
            Application.SetDataFolder(dir);
        }

        // Destroys every object (OnDestroy runs for woken components), clears the hooks, Time back to 0.
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parentRaw == null)
                    DestroyNow(g);
            objects.Clear();
            comps.Clear();
            startQueue.Clear();
            routines.Clear();
            destroyQueue.Clear();
            hooks.Clear();
            loaded = false;
            Input.finger = null;
            Time.ResetTime();
            Resources.ClearCache();
            Application.ClearLogCallback();
        }

        public static IEnumerable<GameObject> Roots
        {
            get { return objects.Where(g => !g.destroyed && !g.template && g.transform.parentRaw == null).ToArray(); }
        }

        // A prefab: an object outside the scene whose components never wake; Instantiate makes scene copies.
        public static GameObject CreateTemplate(string name)
        {
            return new GameObject(name, true);
        }

        internal static void RaiseError(string message)
        {
            try
            {
                Error?.Invoke(message);
            }
            catch
            {
            }
        }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && !g.IsTemplate)
                    yield return g;
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (Component c in comps.ToArray())
                if (!c.destroyed)
                    yield return c;
        }

        internal static void RegisterComponent(Component c, bool runHooks)
        {
            comps.Add(c);
            if (!runHooks)
                return;
            foreach (var h in hooks.ToArray())
                if (h.Key.IsInstanceOfType(c))
                {
                    try
                    {
                        h.Value(c);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
        }

        // Abstract types asked of AddComponent/GetComponent map to the nearest concrete subclass (by name on ties).
        internal static Type ConcreteType(Type t)
        {
            if (!t.IsAbstract)
                return t;
            lock (concrete)
            {
                if (concrete.TryGetValue(t, out Type c))
                    return c;
                var candidates = new List<Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.IsDynamic)
                        continue;
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(x => x != null).ToArray();
                    }
                    candidates.AddRange(types.Where(x => !x.IsAbstract && !x.ContainsGenericParameters && t.IsAssignableFrom(x)));
                }
                // Unity refuses to add a component of an abstract type (it logs an error and
                // returns null). This stub throws only when no concrete subclass exists; otherwise
                // it substitutes one.
                if (candidates.Count == 0)
                    throw new ArgumentException("Cannot add a component of abstract type " + t.FullName);
                c = candidates.OrderBy(x => Depth(x, t)).ThenBy(x => x.FullName, StringComparer.Ordinal).First();
                concrete[t] = c;
                return c;
            }
        }

        static int Depth(Type x, Type baseType)
        {
            int d = 0;
            for (; x != null && x != baseType; x = x.BaseType)
                d++;
            return d;
        }

        static MethodInfo Message(Type type, string name)
        {
            var key = (type, name);
            if (messages.TryGetValue(key, out MethodInfo m))
                return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            messages[key] = m;
            return m;
        }

        // Calls a Unity message by name (private ones too); an exception is logged and the frame goes on.
        static void Send(Component c, string name)
        {
            if (!(c is MonoBehaviour))
                return;
            MethodInfo m = Message(c.GetType(), name);
            if (m != null)
                Call(c, m);
        }

        static void Call(Component c, MethodInfo m)
        {
            try
            {
                object r = m.Invoke(c, null);
                if (r is IEnumerator e && c is MonoBehaviour mb && mb.go.activeInHierarchy)
                    mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return mb.started && !mb.destroyed && mb.enabledFlag && mb.go.activeInHierarchy;
        }

        static void Wake(Component c)
        {
            if (c.awoken || c.destroyed)
                return;
            c.awoken = true;
            Send(c, "Awake");
            Enable(c);
            if (c is MonoBehaviour)
                startQueue.Add(c);
        }

        // OnEnable, once, for an enabled behaviour on an active object.
        static void Enable(Component c)
        {
            if (c is Behaviour b && b.enabledFlag && !b.enableCalled && !c.destroyed && c.go.activeInHierarchy)
            {
                b.enableCalled = true;
                Send(c, "OnEnable");
            }
        }

        static void RunStarts()
        {
            bool progress = true;
            while (progress && startQueue.Count > 0)
            {
                progress = false;
                foreach (Component c in startQueue.ToArray())
                {
                    if (c.destroyed)
                    {
                        startQueue.RemoveAll(x => ReferenceEquals(x, c));
                        continue;
                    }
                    if (!c.go.activeInHierarchy || !((Behaviour)c).enabledFlag)
                        continue;
                    startQueue.RemoveAll(x => ReferenceEquals(x, c));
                    c.started = true;
                    progress = true;
                    Send(c, "Start");
                }
            }
        }

        // Awake (+OnEnable) for every component of an active tree, parents first; nothing before the scene loads.
        internal static void WakeTree(GameObject g)
        {
            if (!loaded || g.destroyed || !g.activeInHierarchy || g.IsTemplate)
                return;
            foreach (Component c in g.components.ToArray())
                if (g.activeInHierarchy)
                    Wake(c);
            foreach (Transform t in g.transform.children.ToArray())
                WakeTree(t.gameObject);
        }

        internal static void WakeAdded(Component c)
        {
            if (loaded && !c.go.IsTemplate && c.go.activeInHierarchy)
                Wake(c);
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (!loaded || g.IsTemplate)
                return;
            if (nowActive)
                Activate(g);
            else
                Deactivate(g);
        }

        static void Activate(GameObject g)
        {
            if (g.destroyed || !g.activeInHierarchy)
                return;
            foreach (Component c in g.components.ToArray())
            {
                if (!g.activeInHierarchy)
                    return;
                if (!c.awoken)
                    Wake(c);
                else
                    Enable(c);
            }
            foreach (Transform t in g.transform.children.ToArray())
                Activate(t.gameObject);
        }

        static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                Disable(c);
            foreach (Transform t in g.transform.children.ToArray())
                if (t.gameObject.activeSelfFlag)
                    Deactivate(t.gameObject);
        }

        // OnDisable, and the coroutines of the component stop (as in Unity when its object goes inactive).
        static void Disable(Component c)
        {
            if (c is Behaviour b && b.enableCalled)
            {
                b.enableCalled = false;
                Send(c, "OnDisable");
            }
            if (c is MonoBehaviour mb)
                mb.StopAllCoroutines();
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.destroyed || !b.go.activeInHierarchy)
                return;
            if (b.enabledFlag)
                Enable(b);
            else if (b.enableCalled)
            {
                b.enableCalled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, double time)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, time));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject g)
            {
                DestroyTree(g);
                g.transform.SetParentRaw(null);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                DestroyComponent(c);
                c.go.components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else
                obj.destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                DestroyComponent(c);
            foreach (Transform t in g.transform.children.ToArray())
                DestroyTree(t.gameObject);
            g.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
                return;
            Disable(c);
            if (c is MonoBehaviour mb)
                mb.invokes.Clear();
            if (c.awoken)
                Send(c, "OnDestroy");
            c.destroyed = true;
        }

        internal static void StartRoutine(Coroutine co)
        {
            routines.Add(co);
            Step(co);
        }

        internal static void StopRoutine(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            if (co.done || co.endOfFrame || Time.frameCount < co.resumeFrame || !Due(co.resumeTime))
                return false;
            switch (co.wait)
            {
                case WWW w:
                    return w.isDone;
                case Coroutine c:
                    return c.done;
                default:
                    return true;
            }
        }

        // One step of a coroutine: runs to the next yield and records what it waits for.
        static void Step(Coroutine co)
        {
            if (co.owner.destroyed)
            {
                StopRoutine(co);
                return;
            }
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (co.done)
                return;
            if (!more)
            {
                StopRoutine(co);
                return;
            }
            object y = co.routine.Current;
            co.wait = null;
            co.endOfFrame = false;
            co.resumeTime = 0f;
            co.resumeFrame = Time.frameCount + 1;
            switch (y)
            {
                case WaitForSeconds w:
                    co.resumeTime = Time.timeD + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.endOfFrame = true;
                    break;
                case IEnumerator e:
                    co.wait = co.owner.StartCoroutine(e);
                    break;
                default:
                    co.wait = y;
                    break;
            }
        }

        static void RunInvokes()
        {
            foreach (Component c in comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.invokes.Count == 0 || mb.destroyed)
                    continue;
                foreach (InvokeTimer t in mb.invokes.ToArray())
                {
                    if (mb.destroyed || !Due(t.time) || !mb.invokes.Remove(t))
                        continue;
                    MethodInfo m = Message(mb.GetType(), t.method);
                    if (m == null)
                        Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + t.method + " couldn't be called.");
                    else
                        Call(mb, m);
                }
            }
        }
    }
}
