using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Shows the bonus given in args[0]; OK closes.
    /// </summary>
    public class GetBonusPanel : AbstractPanel
    {
        [SerializeField] Text m_TxtBonus;
        [SerializeField] Button m_BtnOk;

        protected override void OnUIInit()
        {
            m_BtnOk.onClick.AddListener(CloseSelfPanel);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            m_TxtBonus.text = (args != null && args.Length > 0 && args[0] != null) ? args[0].ToString() : "0";
        }
    }
}
