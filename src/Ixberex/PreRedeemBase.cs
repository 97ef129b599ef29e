/*
 * Base for the sections of PreRedeemPanel: OnInit keeps the owning panel in m_PreRedeemPanel for
 * subclasses, and OnOpen and OnClose are empty hooks.
 */
using UnityEngine;

namespace Ixberex
{
    // 重新购买界面
    public class PreRedeemBase : MonoBehaviour
    {
        protected SydaTia.Game.PreRedeemPanel m_PreRedeemPanel = null;

        public virtual void OnInit(SydaTia.Game.PreRedeemPanel panel)
        {
            m_PreRedeemPanel = panel;
        }

        public virtual void OnOpen()
        {

        }

        public virtual void OnClose()
        {

        }
    }
}
