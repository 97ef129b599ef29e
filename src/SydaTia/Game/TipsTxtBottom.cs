/*
 * Toast tip that shows args[1] as text and slides its child up 200 units over 0.3s. After a 1s
 * delay it fades the text and background over 0.5s, and it recycles itself when the background
 * fade completes. Trick is empty, so the panel's per-frame tick does nothing for it.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class TipsTxtBottom : TipsBase
    {
        [SerializeField]
        Text m_TxtSum;

        [SerializeField]
        Image m_ImgBg;

        [SerializeField]
        Transform m_TrsChild; 

        float OriginChildY;
        
        /// <summary>
        /// Ensures base.Awake runs once even though Init may call Awake itself before Unity does.
        /// </summary>
        bool m_IsInit = false;

        protected override void Awake()
        {
            if (!m_IsInit)
            {
                m_IsInit = true;
                base.Awake();
            }
        }
        
        public override void Trick()
        {
        }

        public override void Init(TipsMsgPanel tipsMsgPanel, params object[] parm)
        {
            if (!m_IsInit)
            {
                Awake();
            }
            
            base.Init(tipsMsgPanel, parm);
            // The start height is taken from the panel's rect y on every Init, not cached.
            OriginChildY = m_TipsMsgPanel.transform.rectTransform().rect.y;
            // args[1] can be any object; its ToString becomes the message.
            m_TxtSum.text = parm[1].ToString();
            
            HandleMove();
        }

        void HandleMove()
        {
            m_ImgBg.color = Color.white;
            m_TxtSum.color = new Color(m_TxtSum.color.r, m_TxtSum.color.g, m_TxtSum.color.b, 1);
            m_TrsChild.rectTransform().localPosition = new Vector3(0, OriginChildY, 0);
            // Running tweens are killed before restarting, so on a reused instance an old fade
            // cannot recycle it mid-display.
            m_ImgBg.DOKill();
            m_TrsChild.DOKill();
            m_TxtSum.DOKill();
            
            m_TrsChild.DOLocalMoveY(OriginChildY + 200, 0.3f);
            // The text fades only to 0.15 alpha; the recycle is tied to the background fade
            // reaching 0.
            m_TxtSum.DOColor(new Color(m_TxtSum.color.r, m_TxtSum.color.g, m_TxtSum.color.b, 0.15f), 0.5f).SetDelay(1f);
            m_ImgBg.DOFade(0f, 0.5f).SetDelay(1f).OnComplete(() =>
            {
                RecycleSelf();
            });
        }
    }
}
