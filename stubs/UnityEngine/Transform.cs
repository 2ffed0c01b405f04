// Stand-in for the Unity engine: Transform (hierarchy and local/world TRS).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }

        // World = parent's world transform applied to local translation, rotation and scale.
        public Vector3 position
        {
            get => (object)parentT == null ? lp : parentT.ToWorld(lp);
            set => lp = (object)parentT == null ? value : parentT.ToLocal(value);
        }

        public Quaternion rotation
        {
            get => (object)parentT == null ? lr : parentT.rotation * lr;
            set => lr = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        /// <summary>
        /// This is the product of the local scales down the chain, with rotation ignored. Unity's
        /// lossyScale also folds in a rotated parent's non-uniform scale, so the two differ when a
        /// parent is rotated.
        /// </summary>
        internal Vector3 lossyScale => (object)parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        internal Vector3 ToWorld(Vector3 p)
        {
            Vector3 inParent = lp + lr * Vector3.Scale(ls, p);
            return (object)parentT == null ? inParent : parentT.ToWorld(inParent);
        }

        internal Vector3 ToLocal(Vector3 world)
        {
            Vector3 inParent = (object)parentT == null ? world : parentT.ToLocal(world);
            Vector3 v = Quaternion.Inverse(lr) * (inParent - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        // Like Unity's parent property: the world position, rotation and scale stay as they were.
        public Transform parent
        {
            get => parentT;
            set
            {
                if ((object)value == parentT) return;
                for (Transform t = value; (object)t != null; t = t.parentT)
                    if ((object)t == this) { Debug.LogError("Cannot parent a transform to itself or its child."); return; }
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                var before = EngineHost.LiveStates(gameObject);
                if ((object)parentT != null) parentT.children.Remove(this);
                parentT = value;
                if ((object)value != null)
                {
                    value.children.Add(this);
                    EngineHost.SetAsset(gameObject, value.gameObject.isAsset);
                }
                position = pos;
                rotation = rot;
                if ((object)value != null)
                {
                    Vector3 ps = value.lossyScale;
                    ls = new Vector3(ps.x == 0f ? ls.x : scale.x / ps.x, ps.y == 0f ? ls.y : scale.y / ps.y, ps.z == 0f ? ls.z : scale.z / ps.z);
                }
                else ls = scale;
                EngineHost.ApplyLiveStates(before);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Space.Self, Unity's default: along the transform's own axes.
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);

        // Used when a RectTransform replaces this transform on its object.
        internal void TakeOver(Transform old)
        {
            lp = old.lp; lr = old.lr; ls = old.ls;
            parentT = old.parentT;
            if ((object)parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentT = this;
        }
    }
}
