/*
 * Shows one ticket row: OnInit stores the panel and the reward config and applies the CDN images,
 * then UpdateItem reads the user's progress for that reward's order number and writes the value
 * text, the "cur/total" text and a horizontal progress scale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// One cash-coupon ticket: its value and the fragments held of m_ClipSum.
    /// </summary>
    public class PreRedeemTicketItem : MonoBehaviour
    {
        [SerializeField] private Image m_ImgBg = null;
        [SerializeField] private Image m_ImgProgressBg = null;
        [SerializeField] private Image m_ImgProgress = null;
        [SerializeField] private Text m_TxtValue = null;
        [SerializeField] private Text m_TxtProgress = null;

        private SydaTia.Game.PreRedeemPanel m_Panel = null;
        private PreRedeemRcReward m_Reward = null;

        /// <summary>
        /// Must run before UpdateItem, which reads m_Reward and the panel's pictures.
        /// </summary>
        public void OnInit(SydaTia.Game.PreRedeemPanel panel, PreRedeemRcReward reward)
        {
            m_Panel = panel;
            m_Reward = reward;
            m_Panel.SetImage(m_ImgBg, m_Panel.RCPicture.ticket_item_bg, false);
            m_Panel.SetImage(m_ImgProgressBg, m_Panel.RCPicture.ticket_item_pregress_bg, false);
            m_Panel.SetImage(m_ImgProgress, m_Panel.RCPicture.ticket_item_pregress, false);
            UpdateItem();
        }

        public void UpdateItem()
        {
            SydaTia.Game.RedeemRewardItemData itemData;
            // When the order number has no saved entry, itemData stays null and the row shows 0
            // value and 0 progress.
            SydaTia.Game.PreRedeemDataMgr.GetPreRedeemRewardData().GetDicItemData().TryGetValue(m_Reward.m_OrderNo, out itemData);

            int cur = itemData != null ? itemData.m_CurClipSum : 0;
            double value = itemData != null ? itemData.m_Value : 0;
            // For example, 3 of 10 clips gives 0.3 and 12 of 10 is clamped to 1; a total of 0
            // gives 0 instead of dividing by zero.
            float ratio = m_Reward.m_ClipSum > 0 ? Math.Min(1f, (float)cur / m_Reward.m_ClipSum) : 0f;

            m_TxtValue.text = string.Format("{0}元", value);
            m_TxtProgress.text = string.Format("{0}/{1}", cur, m_Reward.m_ClipSum);
            // Progress is drawn by scaling the bar's x axis rather than by image fill.
            m_ImgProgress.transform.localScale = new Vector3(ratio, 1f, 1f);
        }
    }
}
