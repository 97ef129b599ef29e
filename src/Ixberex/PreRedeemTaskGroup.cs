/*
 * Builds one task row per configured task and keeps the rows current through events. OnInit hides
 * the template, builds rows from the handler's current config and applies CDN images. OnOpen
 * registers for TaskCreat, which rebuilds every row, and for TaskRefresh, which updates the rows
 * matching a task id; OnClose unregisters the same pair.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex {
    public class PreRedeemTaskGroup : PreRedeemBase {
        [SerializeField] private PreRedeemTaskItem m_ItemBase = null;
        [SerializeField] private Transform m_TrsParent = null;
        [SerializeField] private Image m_ImgBg = null;
        [SerializeField] private Image m_ImgItemBg = null;
        [SerializeField] private Image m_ImgItembgshadow = null;
        [SerializeField] private Image m_ImgTitle = null;
        [SerializeField] private Image m_ImgBar = null;
        [SerializeField] private Image m_ImgHead = null;
        private List<PreRedeemTaskItem> m_LstItems = new List<PreRedeemTaskItem>();
        private SydaTia.Game.PreRedeemPanel m_Panel = null;

        public override void OnInit(SydaTia.Game.PreRedeemPanel panel) {
            // The template stays inactive so only the clones show; each clone is activated
            // explicitly.
            m_ItemBase.gameObject.SetActive(false);
            base.OnInit(panel);
            m_Panel = panel;
            // Rows are built once here so the section is filled before OnOpen starts listening for
            // rebuilds.
            CreatTaskItem(0, 0);
            m_Panel.SetImage(m_ImgBg, m_Panel.RCPicture.bg_001, false);
            m_Panel.SetImage(m_ImgTitle, m_Panel.RCPicture.ticket_title, true);


            m_Panel.SetImage(m_ImgItemBg, m_Panel.RCPicture.task_item_bg, false);
            m_Panel.SetImage(m_ImgItembgshadow, m_Panel.RCPicture.task_item_bg_shadow, false);
            m_Panel.SetImage(m_ImgBar, m_Panel.RCPicture.task_item_bar, false);
            m_Panel.SetImage(m_ImgHead, m_Panel.RCPicture.task_item_head, false);
        }

        public override void OnOpen() {

            EventSystem.S.Register(SydaTia.Game.PreRedeemEventId.TaskRefresh, UpdateItems);
            EventSystem.S.Register(SydaTia.Game.PreRedeemEventId.TaskCreat, CreatTaskItem);
            base.OnOpen();
        }

        public override void OnClose() {
            EventSystem.S.UnRegister(SydaTia.Game.PreRedeemEventId.TaskRefresh, UpdateItems);
            EventSystem.S.UnRegister(SydaTia.Game.PreRedeemEventId.TaskCreat, CreatTaskItem);
            base.OnClose();
        }

        /// <summary>
        /// Destroys all existing rows, then rebuilds from whatever task list the handler holds at
        /// that moment; the event key and arguments are ignored.
        /// </summary>
        void CreatTaskItem(int key, params object[] args) {
            if (m_LstItems.Count > 0) {
                for (int i = m_LstItems.Count - 1; i >= 0; i--) {
                    Destroy(m_LstItems[i].gameObject);
                }
            }
            m_LstItems.Clear();

            List<PreRedeemRcTask> lstData = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.PreRedeemRCConf.m_LstRcTask;
            for (int i = 0; i < lstData.Count; i++) {
                var go = GameObject.Instantiate(m_ItemBase.gameObject);
                var item = go.GetComponent<PreRedeemTaskItem>();
                item.gameObject.SetActive(true);
                item.transform.SetParent(m_TrsParent);
                item.transform.ResetTrans();
                m_LstItems.Add(item);
                // The row index is passed so the first row can hide its connecting bar.
                item.UpdateItem(m_Panel, lstData[i], i);
            }
        }

        public void UpdateItems(int key, params object[] args) {
            // The first event argument is read as a task id key. With no argument -1 is used,
            // which refreshes no row unless some task has that key.
            int idkey = args.Length > 0 ? (int)args[0] : -1;

            for (int i = 0; i < m_LstItems.Count; i++) {
                if (m_LstItems[i].RcTask.m_IdKey == idkey) {
                    m_LstItems[i].UpdateItem();
                }
            }
        }
    }
}
