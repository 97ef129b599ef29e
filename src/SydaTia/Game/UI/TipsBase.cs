using System;
using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Base of every pooled tip hosted by TipsMsgPanel. Init keeps the hosting panel and takes the
    /// tip's type from args[0].
    /// </summary>
    public class TipsBase : MonoBehaviour
    {
        protected TipsMsgPanel m_TipsMsgPanel;

        public TipsType TipsItemType;

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual void Init(TipsMsgPanel panel, params object[] args)
        {
            m_TipsMsgPanel = panel;
            if (args != null && args.Length > 0 && args[0] is TipsType)
            {
                TipsItemType = (TipsType)args[0];
            }
        }

        /// <summary>
        /// Called every frame by the open TipsMsgPanel.
        /// </summary>
        public virtual void Trick()
        {
        }

        public virtual void RecycleSelf()
        {
            if (m_TipsMsgPanel != null)
            {
                m_TipsMsgPanel.Recycle(this);
            }
        }

        public virtual void Refresh(TipsMsgPanel panel, object[] args)
        {
            Init(panel, args);
        }

        /// <summary>
        /// Scales trs from 'from' to 'to' in 0.2s; an earlier scale tween on trs is killed first so its
        /// OnComplete cannot fire on a reused tip.
        /// </summary>
        protected void SetScaleChange(Transform trs, float from, float to, Action onDone)
        {
            trs.DOKill();
            trs.localScale = new Vector3(from, from, from);
            trs.DOScale(to, 0.2f).OnComplete(() =>
            {
                if (onDone != null)
                {
                    onDone();
                }
            });
        }
    }
}
