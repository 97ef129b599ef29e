/*
 * Provides the panel framework. UIMgr maps ids to Resources prefab paths, instantiates panels
 * under a lazily built root and tracks the open ones. It picks the top panel by sortIndex, then by
 * the most recent open, and routes the Escape key to that panel. AbstractPanel receives its
 * lifecycle calls through DoOpen. It also records the events it registers so that CloseSelfPanel
 * can unregister them before the panel leaves the manager and is destroyed. AbstractAnimPanel adds
 * a shrink-to-zero hide animation that subclasses finish in OnPanelHideComplete.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Ixberex
{
    public enum BackKeyCodeResult
    {
        NOT_PROCESS,
        PROCESS_AND_BLOCK,
    }

    /// <summary>
    /// A panel opened by UIMgr: OnUIInit once, then OnPanelOpen and OnOpen; CloseSelfPanel runs
    /// OnClose and destroys it.
    /// </summary>
    public class AbstractPanel : MonoBehaviour
    {
        /// <summary>
        /// Every event registered through RegisterEvent, kept so that UnRegisterAllEvent can remove
        /// exactly those handlers.
        /// </summary>
        private readonly List<KeyValuePair<int, OnEvent>> m_Events = new List<KeyValuePair<int, OnEvent>>();
        private bool m_IsClosed;

        internal int uiID { get; set; }
        /// <summary>
        /// Set from UIMgr's running counter on each open; among panels with equal sortIndex, the
        /// higher value is the top one.
        /// </summary>
        internal int openOrder { get; set; }

        /// <summary>
        /// A higher value puts the panel above others when UIMgr picks the top panel, regardless of
        /// open order.
        /// </summary>
        public virtual int sortIndex
        {
            get { return 0; }
        }

        protected virtual void OnUIInit()
        {
        }

        protected virtual void OnPanelOpen(params object[] args)
        {
        }

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnClose()
        {
        }

        public virtual BackKeyCodeResult OnBackKeyDown()
        {
            return BackKeyCodeResult.NOT_PROCESS;
        }

        /// <summary>
        /// The m_IsClosed guard makes repeat calls no-ops. Removing the panel from UIMgr before
        /// Destroy keeps it out of the top-panel search.
        /// </summary>
        public void CloseSelfPanel()
        {
            if (m_IsClosed)
            {
                return;
            }
            m_IsClosed = true;
            OnClose();
            UnRegisterAllEvent();
            UIMgr.S.RemovePanel(this);
            Destroy(gameObject);
        }

        protected void RegisterEvent<K>(K key, OnEvent fun) where K : IConvertible
        {
            // The key enum or number becomes an int id, and that id is the one used again on
            // unregister.
            int id = key.ToInt32(null);
            EventSystem.S.Register(id, fun);
            m_Events.Add(new KeyValuePair<int, OnEvent>(id, fun));
        }

        protected void UnRegisterAllEvent()
        {
            for (int i = 0; i < m_Events.Count; i++)
            {
                EventSystem.S.UnRegister(m_Events[i].Key, m_Events[i].Value);
            }
            m_Events.Clear();
        }

        /// <summary>
        /// OnUIInit and OnOpen run only when the panel is created; OnPanelOpen runs on every open,
        /// including a reopen of an existing panel with new args.
        /// </summary>
        internal void DoOpen(bool first, object[] args)
        {
            if (first)
            {
                OnUIInit();
            }
            OnPanelOpen(args);
            if (first)
            {
                OnOpen();
            }
        }
    }

    public class AbstractAnimPanel : AbstractPanel
    {
        private bool m_IsHiding;

        protected override void OnOpen()
        {
            base.OnOpen();
            m_IsHiding = false;
            transform.DOKill();
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// The m_IsHiding flag stops a second call from restarting the tween; OnOpen clears the
        /// flag again.
        /// </summary>
        public void HideSelfWithAnim()
        {
            if (m_IsHiding)
            {
                return;
            }
            m_IsHiding = true;
            transform.DOKill();
            // Shrinks the panel to zero over 0.2 s; DOKill first stops any earlier tween on the
            // transform from fighting this one.
            transform.DOScale(0f, 0.2f).OnComplete(OnPanelHideComplete);
        }

        protected virtual void OnPanelHideComplete()
        {
        }
    }

    public class UIMgr : TMonoSingleton<UIMgr>
    {
        /// <summary>
        /// Static id-to-prefab-path table filled by RegisterPanel; a later registration of the same
        /// id replaces the path.
        /// </summary>
        private static readonly Dictionary<int, string> s_PanelPaths = new Dictionary<int, string>();

        private readonly List<AbstractPanel> m_Panels = new List<AbstractPanel>();
        private Transform m_UIRoot;
        private int m_OpenCount;

        public static void RegisterPanel<T>(T uiId, string prefabPath) where T : IConvertible
        {
            s_PanelPaths[uiId.ToInt32(null)] = prefabPath;
        }

        /// <summary>
        /// Created on first use as a child of this manager, so every panel instance lives under it.
        /// </summary>
        private Transform UIRoot
        {
            get
            {
                if (m_UIRoot == null)
                {
                    GameObject root = new GameObject("UIRoot");
                    root.transform.SetParent(transform, false);
                    m_UIRoot = root.transform;
                }
                return m_UIRoot;
            }
        }

        public void OpenTopPanel<T>(T uiID, Action<AbstractPanel> callBack = null, params object[] args) where T : IConvertible
        {
            int id = uiID.ToInt32(null);
            // Drops entries whose objects were destroyed without calling RemovePanel, so Find
            // never returns a dead panel.
            m_Panels.RemoveAll(p => p == null);
            AbstractPanel panel = m_Panels.Find(p => p.uiID == id);
            bool first = panel == null;
            if (first)
            {
                panel = CreatePanel(id);
                if (panel == null)
                {
                    return;
                }
                m_Panels.Add(panel);
            }
            // Reopening an existing panel also brings it to the top, both in sibling order and in
            // openOrder.
            panel.openOrder = ++m_OpenCount;
            panel.transform.SetAsLastSibling();
            panel.DoOpen(first, args);
            if (callBack != null)
            {
                callBack(panel);
            }
        }

        /// <summary>
        /// The id of the top open panel among those in filter (white) or not in it (!white); -1 if none.
        /// </summary>
        public int FindTopPanel<T>(T[] filter = null, bool white = true) where T : IConvertible
        {
            List<int> ids = null;
            if (filter != null)
            {
                ids = new List<int>();
                foreach (T f in filter)
                {
                    ids.Add(f.ToInt32(null));
                }
            }
            AbstractPanel top = GetTopPanel(ids, white);
            return top == null ? -1 : top.uiID;
        }

        internal void RemovePanel(AbstractPanel panel)
        {
            m_Panels.Remove(panel);
        }

        /// <summary>
        /// Returns null after logging when the id is unregistered, the prefab is missing, or its
        /// root lacks an AbstractPanel (that instance is destroyed).
        /// </summary>
        private AbstractPanel CreatePanel(int id)
        {
            string path;
            if (!s_PanelPaths.TryGetValue(id, out path))
            {
                Log.e("UIMgr: no panel registered for id " + id);
                return null;
            }
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Log.e("UIMgr: no prefab at " + path);
                return null;
            }
            GameObject go = Instantiate(prefab, UIRoot);
            go.SetActive(true);
            AbstractPanel panel = go.GetComponent<AbstractPanel>();
            if (panel == null)
            {
                Log.e("UIMgr: no AbstractPanel on " + path);
                Destroy(go);
                return null;
            }
            panel.uiID = id;
            return panel;
        }

        private AbstractPanel GetTopPanel(List<int> ids, bool white)
        {
            AbstractPanel top = null;
            for (int i = 0; i < m_Panels.Count; i++)
            {
                AbstractPanel p = m_Panels[i];
                // Skips a panel when its membership in ids differs from white: white keeps only
                // listed ids, and !white keeps only unlisted ones.
                if (p == null || (ids != null && ids.Contains(p.uiID) != white))
                {
                    continue;
                }
                // For example, a panel with sortIndex 1 and openOrder 1 beats one with sortIndex 0
                // and openOrder 3; with equal sortIndex, the later opened panel wins.
                if (top == null || p.sortIndex > top.sortIndex
                    || (p.sortIndex == top.sortIndex && p.openOrder > top.openOrder))
                {
                    top = p;
                }
            }
            return top;
        }

        /// <summary>
        /// On Escape, the BackKeyDown event goes out first, and only then does the current top
        /// panel get OnBackKeyDown.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                EventSystem.S.Send(EngineEventID.BackKeyDown);
                AbstractPanel top = GetTopPanel(null, true);
                if (top != null)
                {
                    top.OnBackKeyDown();
                }
            }
        }
    }
}
