/*
 * Hosts short-lived tips taken from GameObjectPoolMgr under m_Root and keeps the live ones in
 * m_TipsBase. PlayTipsMsg always spawns a new tip. PlaySingleTipsMsg refreshes the first listed
 * tip of the same TipsType and spawns one only if none exists. While open, Update calls Trick on
 * every listed tip each frame and closes the panel once the list is empty. Closing recycles all
 * tips, and Recycle(TipsBase) removes a tip from the list and returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class TipsMsgPanel : AbstractPanel
    {
        public override int sortIndex
        {
            get { return 10100000; }
        }
        /// <summary>
        /// 根节点，Tips父层级
        /// </summary>
        [SerializeField]
        Transform m_Root;

        /// <summary>
        /// 存在的tips
        /// </summary>
        List<TipsBase> m_TipsBase;
        /// <summary>
        /// Gates Update; true only between OnOpen and OnClose.
        /// </summary>
        bool m_IsOpen = false;

    
        protected override void OnUIInit()
        {
            // The list is created lazily here or on the first play call, whichever comes first.
            if (m_TipsBase == null)
            {
                InitTipsMessage();
            }
        }
        protected override void OnOpen()
        {
            m_IsOpen = true;
        }
        protected override void OnClose()
        {
            m_IsOpen = false;
            CloseAllTipsShow();
        }
        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
        }
        /// <summary>
        /// 播放Tips消息
        /// </summary>
        /// <param name="args">传入的参数第一个必须是枚举类<see cref="TipsType"/></param>
        public void PlayTipsMsg(params object[] args)
        {
            // args[0] must be a TipsType, and later args are passed on to the tip's Init or
            // Refresh.
            if (args == null || args.Length == 0)
            {
                Log.e("args == null    or args.length ==1 ");
                return;
            }
            if (MonoSingleton.isApplicationQuit)
            {
                return;
            }
            if (m_TipsBase == null)
            {
                InitTipsMessage();
            }
            ShowMsg(args);

        }

        public void PlaySingleTipsMsg(params object[] args)
        {
            if (args == null || args.Length == 0)
            {
                Log.e("args == null    or args.length ==1 ");
                return;
            }
            if (MonoSingleton.isApplicationQuit)
            {
                return;
            }
            if (m_TipsBase == null)
            {
                InitTipsMessage();
            }
            // An unboxing cast, so args[0] of any other type throws here.
            TipsType type = (TipsType)args[0];

            // Find returns the first match, so with duplicates of one type only the earliest
            // listed tip is refreshed.
            TipsBase tipsBase = m_TipsBase.Find(t => t.TipsItemType == type);
            if (tipsBase == null)
            {
                ShowMsg(args);
            }
            else
            {
                tipsBase.Refresh(this, args);
            }
        }

        private void ShowMsg(params object[] args)
        {
            TipsType type = (TipsType)args[0];
            GameObject go = GetObjByName(type);
            // A failed pool allocation has already been logged by GetObjByName and results in
            // nothing shown.
            if (go)
            {
                go.SetActive(true);
                TipsBase tb = go.GetComponent<TipsBase>();
                // Passing true keeps the pooled object's world position when it is reparented.
                go.transform.SetParent(m_Root, true);
                // Only tips in this list receive Trick and can be recycled through
                // Recycle(TipsBase), so a tip that closes itself in Init is listed first.
                m_TipsBase.Add(tb);
                tb.Init(this, args);
            }
        }

        private void InitTipsMessage()
        {
            m_TipsBase = new List<TipsBase>();
        }

        /// <summary>
        /// 通过名字从对象池里面取object
        /// </summary>
        public GameObject GetObjByName(TipsType type)
        {
            string name = TipsMgr.S.GetNameByType(type);
            GameObject obj = GameObjectPoolMgr.S.Allocate(name);
            if (obj == null)
            {
                Log.e("obj==null   name = " + name);
            }

            return obj;
        }

        public void Recycle(TipsBase tipsBase)
        {
            // The Contains check makes a repeat recycle of the same tip a no-op, so the pool never
            // receives it twice.
            if (m_TipsBase.Contains(tipsBase))
            {
                m_TipsBase.Remove(tipsBase);
                GameObjectPoolMgr.S.Recycle(tipsBase.gameObject);
            }
        }
        public void Recycle(TipsType type)
        {
            if (m_TipsBase != null)
            {
                // Iterating from the end keeps the remaining indices valid if an entry leaves the
                // list during RecycleSelf.
                for (int i = m_TipsBase.Count - 1; i >= 0; i--)
                {
                    if (m_TipsBase[i].TipsItemType == type)
                    {
                        m_TipsBase[i].RecycleSelf();
                    }
                }
            }
        }
        /// <summary>
        /// 执行TipsPanle上所有的tips的Trick方法
        /// </summary>
        void Update()
        {
            if (m_IsOpen == false) return;
            if (m_TipsBase.Count > 0)
            {
                for (int i = 0; i < m_TipsBase.Count; i++)
                {
                    m_TipsBase[i].Trick();
                }
            }
            else
            {
                // An open panel that has no tips left closes itself, so it stays up only while it
                // has tips.
                CloseSelfPanel();
            }
        }
        public void CloseAllTipsShow()
        {
            if (m_TipsBase != null)
            {
                if (m_TipsBase.Count > 0)
                {
                    for (int i = m_TipsBase.Count - 1; i >= 0; i--)
                    {
                        // Iterates backwards for the same reason as Recycle(TipsType).
                        m_TipsBase[i].RecycleSelf();
                    }
                }
            }
        }
    }
}
