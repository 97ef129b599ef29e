/*
 * Loading spinner tip. The parent rotates 360 degrees every 2 seconds in an endless loop, and a
 * repeating timer restarts a staggered, eased 1.3-second turn of each child. Init resets the timer
 * and all tweens before starting, and RecycleSelf stops them before handing back to the base.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
    public class TipsWaitting : TipsBase
    {
        [SerializeField]
        Transform m_TrsParent;

        [SerializeField]
        Transform[] m_ArrChildTrs;

        [SerializeField]
        Image m_Bg;

        /// <summary>
        /// Repeating timer handle; -1 means none is running.
        /// </summary>
        private int m_Timer = -1;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Init(TipsMsgPanel tipsMsgPanel, params object[] args)
        {
            base.Init(tipsMsgPanel, args);

            // Any argument after the TipsType makes the background fully transparent; with the
            // type alone it is black at 0.4 alpha.
            m_Bg.color = new Color(0, 0, 0, args.Length > 1 ? 0 : 0.4f);
            CancelTimer();
            DOKillChildTrs();
            m_TrsParent.DOKill();
            m_TrsParent.DOLocalRotate(new Vector3(0, 0, 360), 2, RotateMode.LocalAxisAdd).SetLoops(-1);
            // Starts the first staggered turn now; later rounds come from the timer below.
            SetChildRot(0);
            // The handle is kept so CancelTimer can stop the endless repeat.
            m_Timer = Ixberex.Timer.S.Post2Scale(SetChildRot, 2.4f, -1);
        }

        void DOKillChildTrs()
        {
            for (int i = 0; i < m_ArrChildTrs.Length; i++)
            {
                m_ArrChildTrs[i].DOKill();
            }
        }

        void CancelTimer()
        {
            if (m_Timer != -1)
            {
                Timer.S.Cancel(m_Timer);
                m_Timer = -1;
            }
        }

        void SetChildRot(int tick)
        {
            float delayTime = 0;
            // Killing first keeps a new round from stacking on one still running; with 3 children
            // the delays are 0, 0.1 and 0.2 seconds.
            DOKillChildTrs();
            for (int i = 0; i < m_ArrChildTrs.Length; i++)
            {
                m_ArrChildTrs[i].DOLocalRotate(new Vector3(0, 0, 360), 1.3f, RotateMode.FastBeyond360).SetDelay(delayTime).SetEase(Ease.InOutQuad);
                delayTime += 0.1f;
            }
        }

        public override void RecycleSelf()
        {
            // Timer and tweens stop before the base recycle, so nothing keeps animating a pooled
            // object.
            CancelTimer();
            DOKillChildTrs();
            m_TrsParent.DOKill();
            base.RecycleSelf();
        }
    }
}
