// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, paths, local/world values).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentRaw;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Transform parent
        {
            get { return parentRaw; }
            set { SetParent(value); }
        }

        void SetParent(Transform p)
        {
            if (p == parentRaw)
                return;
            bool before = go.activeInHierarchy;
            // Only the local values are kept, so the world position, rotation and scale follow the
            // new parent. Unity's parent setter keeps the world values instead.
            SetParentRaw(p);
            bool after = go.activeInHierarchy;
            if (before != after)
                EngineHost.ActiveChanged(go, after);
        }

        internal void SetParentRaw(Transform p)
        {
            if (parentRaw != null)
                parentRaw.children.RemoveAt(parentRaw.children.FindIndex(t => ReferenceEquals(t, this)));
            parentRaw = p;
            if (p != null)
                p.children.Add(this);
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // No scene here: a missing part of the path is created as an active empty object.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.go.name == part && !c.go.destroyed)
                    {
                        next = c;
                        break;
                    }
                if (next == null)
                {
                    // Unity's Find returns null for a missing child.
                    next = new GameObject(part).transform;
                    next.SetParentRaw(t);
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentRaw == null ? localPos : parentRaw.TransformPoint(localPos); }
            set { localPos = parentRaw == null ? value : parentRaw.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentRaw == null ? localRot : parentRaw.rotation * localRot; }
            set { localRot = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        Vector3 lossyScale
        {
            get { return parentRaw == null ? localScl : Vector3.Scale(parentRaw.lossyScale, localScl); }
        }

        Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
    }
}
