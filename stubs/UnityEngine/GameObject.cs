// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, lookup).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool template;
        readonly Transform trans;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool isTemplate)
        {
            this.name = name;
            template = isTemplate;
            trans = (Transform)CreateComponent(typeof(Transform), false);
            EngineHost.Register(this);
        }

        public Transform transform
        {
            get { return trans; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = trans; t != null; t = t.parentRaw)
                    if (!t.gameObject.activeSelfFlag)
                        return false;
                return true;
            }
        }

        // Obsolete Unity 4 property: the getter reports the hierarchy state.
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        // Templates (prefabs) are not in the scene: their components never wake.
        internal bool IsTemplate
        {
            get
            {
                Transform t = trans;
                while (t.parentRaw != null)
                    t = t.parentRaw;
                return t.gameObject.template;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
                return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            if (before != activeInHierarchy)
                EngineHost.ActiveChanged(this, value);
        }

        internal Component CreateComponent(Type type, bool runHooks)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            EngineHost.RegisterComponent(c, runHooks);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            Component c = CreateComponent(EngineHost.ConcreteType(componentType), true);
            EngineHost.WakeAdded(c);
            return c;
        }

        // No scene or prefab here: a component the code asks for and the object lacks is added.
        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            // When a component is missing, Unity's GetComponent returns null. This stub adds one
            // instead, unless the type is not a Component or the object is destroyed.
            if (!typeof(Component).IsAssignableFrom(type) || destroyed)
                return null;
            return AddComponent(type);
        }

        // Never adds: the object itself and its active descendants.
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(trans, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            foreach (Component c in t.gameObject.components)
                if (c is T x && !c.destroyed)
                    list.Add(x);
            foreach (Transform child in t.children.ToArray())
                Collect(child, list);
        }

        // Finds an active scene object by name, or by path "a/b/c" (a leading '/' means a root object).
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject g in EngineHost.SceneObjects())
            {
                if (g.name != parts[0] || !g.activeInHierarchy || (rooted && g.trans.parentRaw != null))
                    continue;
                Transform t = g.trans;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => c.gameObject.name == parts[i] && c.gameObject.activeSelfFlag && !c.destroyed);
                if (t != null)
                    return t.gameObject;
            }
            return null;
        }
    }
}
