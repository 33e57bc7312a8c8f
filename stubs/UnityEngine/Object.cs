// Stand-in for the Unity engine (UnityEngine): Object with Unity's "fake null", Instantiate (deep clone) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public virtual string name
        {
            get { return objName; }
            set { objName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed;
            bool bn = (object)b == null || b.destroyed;
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Clone(original);
            Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return o;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
                return;
            EngineHost.ScheduleDestroy(obj, Time.timeD + t);
        }

        /// <summary>
        /// The body is empty, so the object is not marked in any way. In Unity, this call keeps the
        /// object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in EngineHost.LiveComponents())
                if (c is T t && !c.gameObject.IsTemplate && c.gameObject.activeInHierarchy)
                    return t;
            return null;
        }

        // Plain assets (Material, Texture, Mesh...) are copied field by field.
        internal virtual Object CloneAsset()
        {
            Object o = (Object)MemberwiseClone();
            o.destroyed = false;
            return o;
        }

        static Object Clone(Object original)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
                return CloneGameObject(go);
            if (original is Component c)
            {
                GameObject copy = CloneGameObject(c.gameObject);
                return copy.components[c.gameObject.components.IndexOf(c)];
            }
            return original.CloneAsset();
        }

        static GameObject CloneGameObject(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(original, null, map, pairs);
            copy.name = original.name + "(Clone)";
            foreach (var p in pairs)
                CopyFields(p.Key, p.Value, map);
            EngineHost.WakeTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, false);
            dst.activeSelfFlag = src.activeSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            Transform st = src.transform, dt = dst.transform;
            if (parent != null)
                dt.SetParentRaw(parent);
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform)
                    continue;
                Component n = dst.CreateComponent(c.GetType(), false);
                if (c is Behaviour b)
                    ((Behaviour)n).enabledFlag = b.enabledFlag;
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st.children.ToArray())
                CopyTree(child.gameObject, dt, map, pairs);
            return dst;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] CopyableFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] fs))
                    return fs;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every instance field is copied, private ones included, unless it is
                        // NonSerialized or a delegate. Unity's Instantiate copies only serialized
                        // fields, so private fields without SerializeField take their initial
                        // values there.
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                            continue;
                        list.Add(f);
                    }
                }
                fs = list.ToArray();
                fieldCache[type] = fs;
                return fs;
            }
        }

        // Copies the component's fields: references into the original hierarchy point to the clone,
        // arrays and lists are new containers, delegates and other collections keep the clone's own value.
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in CopyableFields(src.GetType()))
            {
                object v = f.GetValue(src);
                if (v == null || f.FieldType.IsValueType || v is string)
                {
                    f.SetValue(dst, v);
                    continue;
                }
                if (v is Object)
                {
                    f.SetValue(dst, Remap(v, map));
                    continue;
                }
                if (v is Array arr)
                {
                    Array na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                    for (int i = 0; i < arr.Length; i++)
                        na.SetValue(Remap(arr.GetValue(i), map), i);
                    f.SetValue(dst, na);
                    continue;
                }
                Type vt = v.GetType();
                if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList nl = (IList)Activator.CreateInstance(vt);
                    foreach (object e in (IList)v)
                        nl.Add(Remap(e, map));
                    f.SetValue(dst, nl);
                    continue;
                }
                if (v is ICollection || v is IEnumerable && vt.IsGenericType)
                    continue;
                // A plain class object is shared by the original and the clone. Unity serializes a
                // Serializable class field by value, so the clone gets its own copy.
                f.SetValue(dst, v);
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            return v != null && map.TryGetValue(v, out object n) ? n : v;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so nothing can add the required component. Unity adds it
        /// automatically when this component is added.
        /// </summary>
        public RequireComponent(Type t)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}
