// Stand-in for the Unity engine (UnityEngine): GameObject, holding components and a place in the transform tree.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal interface IRectComponent
    {
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_Dying;
        private Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (register)
            {
                s_Scene.Add(this);
            }
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            if (!m_IsAsset)
            {
                RefreshTree();
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if ((type == typeof(RectTransform) || typeof(IRectComponent).IsAssignableFrom(type)) && !(m_Transform is RectTransform))
            {
                ReplaceTransform(new RectTransform());
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return m_Transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (!m_IsAsset && c is MonoBehaviour mb)
            {
                mb.RefreshState();
            }
            return c;
        }

        public T GetComponent<T>() => First(GetComponents<T>());

        private static T First<T>(T[] all) => all.Length > 0 ? all[0] : default(T);

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => First(GetComponentsInChildren<T>(includeInactive));

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            list.AddRange(GetComponents<T>());
            foreach (Transform child in m_Transform.m_Children)
            {
                child.gameObject.Collect(list, includeInactive);
            }
        }

        internal void ForTree(Action<GameObject> action)
        {
            action(this);
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.ForTree(action);
            }
        }

        internal void RefreshTree()
        {
            ForTree(go => Array.ForEach(go.GetComponents<MonoBehaviour>(), mb => mb.RefreshState()));
        }

        internal void ReplaceTransform(Transform nt)
        {
            Transform old = m_Transform;
            nt.m_GameObject = this;
            nt.CopyLocal(old);
            nt.m_Parent = old.m_Parent;
            if (nt.m_Parent != null)
            {
                List<Transform> siblings = nt.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = nt;
            }
            nt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in nt.m_Children)
            {
                child.m_Parent = nt;
            }
            m_Components[m_Components.IndexOf(old)] = nt;
            m_Transform = nt;
            old.m_Destroyed = true;
        }

        /// <summary>
        /// Removal happens at once: OnDisable and OnDestroy are sent and the component leaves
        /// GetComponent results before this returns, unlike Unity's Object.Destroy, which waits for
        /// the end of the frame.
        /// </summary>
        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.m_EnabledFlag = false;
                mb.RefreshState();
                mb.SendDestroy();
            }
            m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        /// <summary>
        /// The whole tree goes at once: every behaviour gets OnDisable first, then each gets
        /// OnDestroy, then the root is detached and all objects leave the scene list. Unity's
        /// Object.Destroy defers this to the end of the frame.
        /// </summary>
        internal void DestroyTree()
        {
            if (m_Dying)
            {
                return;
            }
            List<GameObject> all = new List<GameObject>();
            ForTree(all.Add);
            all.ForEach(go => go.m_Dying = true);
            ForEachBehaviour(all, mb =>
            {
                if (mb.m_OnEnabled)
                {
                    mb.m_OnEnabled = false;
                    mb.Send("OnDisable");
                }
            });
            ForEachBehaviour(all, mb => mb.SendDestroy());
            Transform p = m_Transform.m_Parent;
            if (p != null)
            {
                p.m_Children.Remove(m_Transform);
                m_Transform.m_Parent = null;
            }
            foreach (GameObject go in all)
            {
                go.m_Destroyed = true;
                go.m_Components.ForEach(c => c.m_Destroyed = true);
                s_Scene.Remove(go);
            }
        }

        private static void ForEachBehaviour(List<GameObject> all, Action<MonoBehaviour> action)
        {
            all.ForEach(go => Array.ForEach(go.GetComponents<MonoBehaviour>(), action));
        }
    }
}
