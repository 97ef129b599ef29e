// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour with Unity's messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;

        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set
            {
                if (m_GameObject == null)
                {
                    base.name = value;
                }
                else
                {
                    m_GameObject.name = value;
                }
            }
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_EnabledFlag = true;

        public bool enabled
        {
            get { return m_EnabledFlag; }
            set
            {
                if (m_EnabledFlag == value)
                {
                    return;
                }
                m_EnabledFlag = value;
                if (this is MonoBehaviour mb)
                {
                    mb.RefreshState();
                }
            }
        }

        public bool isActiveAndEnabled => m_EnabledFlag && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool m_Awoken;
        internal bool m_OnEnabled;
        internal bool m_Started;

        internal bool IsLive => !m_Destroyed && m_OnEnabled && !m_GameObject.m_Dying;

        internal void RefreshState()
        {
            if (m_Destroyed || m_GameObject == null || m_GameObject.m_IsAsset || m_GameObject.m_Dying)
            {
                return;
            }
            bool active = m_GameObject.activeInHierarchy;
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                Send("Awake");
                active = !m_Destroyed && m_GameObject.activeInHierarchy;
            }
            bool should = active && m_EnabledFlag;
            if (should && !m_OnEnabled)
            {
                m_OnEnabled = true;
                Send("OnEnable");
            }
            else if (!should && m_OnEnabled)
            {
                m_OnEnabled = false;
                Send("OnDisable");
            }
        }

        internal void SendDestroy()
        {
            if (m_Awoken)
            {
                m_Awoken = false;
                Send("OnDestroy");
            }
        }

        internal void Send(string message)
        {
            MethodInfo method = FindMessage(GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                // A message declared as an IEnumerator returns its iterator unrun and it is
                // dropped, whereas Unity runs a Start written so as a coroutine.
                method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            lock (s_Messages)
            {
                if (s_Messages.TryGetValue((type, message), out MethodInfo found))
                {
                    return found;
                }
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                    if (found != null)
                    {
                        break;
                    }
                }
                s_Messages[(type, message)] = found;
                return found;
            }
        }
    }
}
