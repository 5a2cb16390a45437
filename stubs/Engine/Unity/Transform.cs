// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform (Unity engine), written from the app's calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = new Vector3(1, 1, 1);

        internal Transform() { }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (parent == m_Parent) return;
            for (Transform t = parent; t != null; t = t.m_Parent)
                if (t == this) return; // no cycles
            Vector3 pos = position;
            Quaternion rot = rotation;
            GameObject.ChangeActivation(m_GameObject, () =>
            {
                if (m_Parent != null) m_Parent.m_Children.Remove(this);
                m_Parent = parent;
                if (parent != null) parent.m_Children.Add(this);
            });
            // Only position and rotation are restored; Unity also changes localScale so that the
            // world scale stays the same.
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        // "a/b/c": each part names a direct child.
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.m_Children)
                    if (c.m_GameObject.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        internal void Collect(List<GameObject> into)
        {
            into.Add(m_GameObject);
            foreach (Transform c in m_Children) c.Collect(into);
        }

        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value.Normalized(); } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value.x, value.y, value.z); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

        Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                for (Transform t = m_Parent; t != null; t = t.m_Parent) s = Vector3.Mul(s, t.m_LocalScale);
                return s;
            }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value.Normalized(); }
        }

        public Vector3 position
        {
            get
            {
                if (m_Parent == null) return m_LocalPosition;
                // Scale is multiplied per axis along the parent chain, which leaves out the
                // rotations between levels, so a rotated child under a parent with uneven scale
                // lands elsewhere than in Unity, which uses full matrices.
                return Vector3.Add(m_Parent.position, m_Parent.rotation * Vector3.Mul(m_Parent.lossyScale, m_LocalPosition));
            }
            set
            {
                if (m_Parent == null) { m_LocalPosition = value; return; }
                Vector3 d = Quaternion.Inverse(m_Parent.rotation) * Vector3.Sub(value, m_Parent.position);
                Vector3 s = m_Parent.lossyScale;
                m_LocalPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        // Anchors and pivot are taken as centred, so the anchored position is the local x/y.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get; set; }
    }
}
