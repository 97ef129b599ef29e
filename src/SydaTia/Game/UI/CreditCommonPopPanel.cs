/*
 * Shows a message popup: the OK button closes it, and each open sets the text from the first
 * argument.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// Shows the message given in args[0]; OK closes.
    /// </summary>
    public class CreditCommonPopPanel : AbstractPanel
    {
        [SerializeField] Text m_TxtMsg;
        [SerializeField] Button m_BtnOk;

        protected override void OnUIInit()
        {
            // Added once, since OnUIInit runs only when the panel is created.
            m_BtnOk.onClick.AddListener(CloseSelfPanel);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            // Runs on every open, so reopening with a new message replaces the text; a missing or
            // null first argument shows an empty string.
            m_TxtMsg.text = (args != null && args.Length > 0 && args[0] != null) ? args[0].ToString() : "";
        }
    }
}
