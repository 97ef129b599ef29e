/*
 * Shows a withdraw-success popup whose visible content depends on a flag passed at open, logging
 * analytics when it shows and when OK is clicked, and closing on OK.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class WithdrawSuccessPanel : AbstractPanel
    {
        [SerializeField] Button m_BtnOk;
        [SerializeField] GameObject m_ObjInstance;
        [SerializeField] GameObject m_ObjNotInstance;

        /// <summary>
        /// Without open args the flag keeps its previous value, false on first open.
        /// </summary>
        private bool m_IsInstance=false;
        protected override void OnUIInit()
        {
            m_BtnOk.onClick.AddListener(() =>
            {
                DataAnalysisMgr.S.CustomEvent("sasuccess_popup_click");
                CloseSelfPanel();
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                // The first arg must be a bool, or the cast throws.
                m_IsInstance = (bool)args[0];
            }

            DataAnalysisMgr.S.CustomEvent("sasuccess_popup_show");
            UpdateObj();
        }

        void UpdateObj()
        {
            // Exactly one object is active. A true flag shows m_ObjInstance.
            m_ObjInstance.SetActive(m_IsInstance);
            m_ObjNotInstance.SetActive(!m_IsInstance);
        }
    }
}
