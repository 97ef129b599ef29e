using Ixberex;

namespace SydaTia.Game
{
    public class TipsMgr : TSingleton<TipsMgr>
    {
        /// <summary>
        /// The TipsMsgPanel that holds the waiting tip, kept from the open callback.
        /// </summary>
        private TipsMsgPanel m_WaitingPanel;

        /// <summary>
        /// Pool name and prefab path of a tip: "Tips/" + its class name.
        /// </summary>
        public string GetNameByType(TipsType type)
        {
            return "Tips/" + type.ToString();
        }

        public void WaitingOpen()
        {
            UIMgr.S.OpenTopPanel(UIID.TipsMsgPanel, panel =>
            {
                m_WaitingPanel = panel as TipsMsgPanel;
                if (m_WaitingPanel != null)
                {
                    m_WaitingPanel.PlaySingleTipsMsg(TipsType.TipsWaitting);
                }
            });
        }

        public void WaitingClose()
        {
            // A panel already closed has recycled its tips, so there is nothing left to close.
            if (m_WaitingPanel)
            {
                m_WaitingPanel.Recycle(TipsType.TipsWaitting);
            }
            m_WaitingPanel = null;
        }
    }
}
