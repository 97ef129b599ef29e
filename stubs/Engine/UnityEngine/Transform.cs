// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform, the tree of GameObjects (world position ignores rotation and scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalEulerAngles;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return m_LocalEulerAngles; }
            set { m_LocalEulerAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public int childCount => m_Children.Count;


        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself.");
                    return;
                }
            }
            SetParentSilently(parent, worldPositionStays);
            if (!gameObject.m_IsAsset)
            {
                gameObject.RefreshTree();
            }
        }

        internal void SetParentSilently(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPos = position;
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = worldPos;
            }
        }

        /// <summary>
        /// With no parent this does nothing here; Unity would move a root object to the end of the
        /// scene's root list.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Add(this);
            }
        }

        internal void CopyLocal(Transform src)
        {
            localPosition = src.localPosition;
            localScale = src.localScale;
            localEulerAngles = src.localEulerAngles;
            if (this is RectTransform rt && src is RectTransform srt)
            {
                rt.rect = srt.rect;
            }
        }

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0 ? angle + 360f : angle;
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect { get; set; } = new Rect(-50, -50, 100, 100);

        public Vector2 sizeDelta
        {
            get { return new Vector2(rect.width, rect.height); }
            set { rect = new Rect(-value.x / 2, -value.y / 2, value.x, value.y); }
        }
    }
}
