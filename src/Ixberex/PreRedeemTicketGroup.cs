/*
 * Builds a ticket row for each coin reward in the handler's current config and controls entry to
 * the exchange panel. OnInit builds the rows, sets images and hooks the exchange button once.
 * OnOpen registers TicketCreat to rebuild the rows and TicketRefresh to update them, and OnClose
 * unregisters both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex {
    public class PreRedeemTicketGroup : PreRedeemBase {
        [SerializeField] private PreRedeemTicketItem m_ItemBase = null;
        [SerializeField] private Transform m_TrsParent = null;
        [SerializeField] private Button m_Btn;
        [SerializeField] private Image m_ImgTitle = null;
        [SerializeField] private Image m_ImgBtn = null;
        private SydaTia.Game.PreRedeemPanel m_Panel = null;

        private List<GameObject> m_ObjItems = new List<GameObject>();

        public override void OnInit(SydaTia.Game.PreRedeemPanel panel) {
            m_ItemBase.gameObject.SetActive(false);
            base.OnInit(panel);
            m_Panel = panel;
            // Rows are built here so the section is filled before OnOpen starts listening.
            CreatTicketItem(0, 0);
            m_Panel.SetImage(m_ImgTitle, m_Panel.RCPicture.ticket_title, true);
            m_Panel.SetImage(m_ImgBtn, m_Panel.RCPicture.ticket_btn, true);


            m_Btn.onClick.AddListener(OnClickExchange);
        }

        public override void OnOpen() {
            EventSystem.S.Register(SydaTia.Game.PreRedeemEventId.TicketRefresh, UpdateItems);
            EventSystem.S.Register(SydaTia.Game.PreRedeemEventId.TicketCreat, CreatTicketItem);
            base.OnOpen();
        }

        public override void OnClose() {
            EventSystem.S.UnRegister(SydaTia.Game.PreRedeemEventId.TicketRefresh, UpdateItems);
            EventSystem.S.UnRegister(SydaTia.Game.PreRedeemEventId.TicketCreat, CreatTicketItem);
            base.OnClose();
        }

        /// <summary>
        /// Old rows are destroyed and the list cleared before rebuilding; the event key and
        /// arguments are ignored.
        /// </summary>
        void CreatTicketItem(int key, params object[] args) {
            if (m_ObjItems.Count > 0) {
                for (int i = m_ObjItems.Count - 1; i >= 0; i--) {
                    GameObject.Destroy(m_ObjItems[i]);
                }
            }
            m_ObjItems.Clear();

            List<PreRedeemRcReward> lstData = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.PreRedeemRCConf.m_LstRcReward;
            for (int i = 0; i < lstData.Count; i++) {
                // Only Coin rewards become tickets; with the default config these are rewards 1 to
                // 6, giving six rows.
                if (lstData[i].m_RewardType == (int)WheelRewardType.Coin) {
                    var go = GameObject.Instantiate(m_ItemBase.gameObject);
                    go.gameObject.SetActive(true);
                    go.transform.SetParent(m_TrsParent);
                    go.transform.ResetTrans();
                    m_ObjItems.Add(go);
                    go.GetComponent<PreRedeemTicketItem>().OnInit(m_Panel, lstData[i]);
                }
            }
        }

        void OnClickExchange() {
            // Only a time state of exactly 0 opens the exchange panel; negative and positive
            // states show the same message and return.
            int curTimeState = SydaTia.Game.PreRedeemServerHandler.S.GetTimeState();
            if (curTimeState < 0) {
                FloatMessage.S.ShowMsg("还未到兑换时间哦！");
                return;
            }
            if (curTimeState > 0) {
                FloatMessage.S.ShowMsg("还未到兑换时间哦！");
                return;
            }

            // The analytics event is sent before the panel opens, with "0" as its value.
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent(DefineDot.PreRedeem_Enter_Exchange_Panel, "0");
            TMonoSingleton<UIMgr>.S.OpenTopPanel(SydaTia.Game.PreRedeemUIID.PreRedeemExchangePanel);
        }

        /// <summary>
        /// Every row is refreshed whatever the event arguments are. GetComponent runs on each call
        /// because the rows are stored as GameObjects.
        /// </summary>
        public void UpdateItems(int key, params object[] args) {
            for (int i = 0; i < m_ObjItems.Count; i++) {
                m_ObjItems[i].GetComponent<PreRedeemTicketItem>().UpdateItem();
            }
        }
    }
}
