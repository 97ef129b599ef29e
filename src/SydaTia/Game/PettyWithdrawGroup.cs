/*
 * Builds one PettyWithdrawItem per entry of the pre-redeem ticket's carry-cash list under
 * m_TrsParent. When this group's type is selected it shows either that list or the small-amount
 * description. Items are built at init and rebuilt when DataTicketsPulEnd fires, which is only
 * heard between OnOpen and OnClose. m_ObjItems holds the spawned copies, while m_PettyWithdrawItem
 * is a template that is hidden after each build.
 */
using DG.Tweening;
using SydaTia.Game;
using Ixberex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// 零钱提现分组
    /// </summary>
    public class PettyWithdrawGroup : WithdrawGroup
    {
        /// <summary>
        /// 小额描述
        /// </summary>
        [SerializeField]
        private GameObject m_ObjPettyDesc;

        /// <summary>
        /// 小额组
        /// </summary>
        [SerializeField]
        private GameObject m_ObjPettyGroup;

        /// <summary>
        /// Template cloned once per entry; it is deactivated after every rebuild so only the clones
        /// stay visible.
        /// </summary>
        [SerializeField]
        private PettyWithdrawItem m_PettyWithdrawItem;

        [SerializeField]
        private Transform m_TrsParent;

        /// <summary>
        /// Clones from the last build; all are destroyed and the list cleared before the next
        /// build.
        /// </summary>
        List<GameObject> m_ObjItems = new List<GameObject>();

        public override void OnInit()
        {
            base.OnInit();
            CreatItem();
        }

        public override void SwitchWithdrawType(WithdrawType type)
        {
            base.SwitchWithdrawType(type);

            if (WithdrawType == type)
            {
                // The list and the description are never shown together: with 2 items the list
                // shows, and with 0 items only the description shows.
                m_ObjPettyGroup.SetActive(m_ObjItems.Count > 0);
                m_ObjPettyDesc.SetActive(m_ObjItems.Count == 0);
            }
            else
            {
                m_ObjPettyDesc.SetActive(false);
                m_ObjPettyGroup.SetActive(false);
            }
        }

        public override void OnOpen()
        {
            base.OnOpen();
            // Must be paired with the UnRegister in OnClose using the same handler, or rebuilds
            // would keep firing after close.
            TSingleton<EventSystem>.S.Register(PreRedeemEventId.DataTicketsPulEnd, CreatItem);
        }

        /// <summary>
        /// Event form of CreatItem; the key and params are ignored and the list is rebuilt from
        /// current ticket data.
        /// </summary>
        private void CreatItem(int key, params object[] parm)
        {
            CreatItem();
            // While this tab shows, the rebuilt items decide again between list and description.
            if (m_ObjPettyGroup.activeSelf || m_ObjPettyDesc.activeSelf)
            {
                SwitchWithdrawType(WithdrawType);
            }
        }

        public override void OnClose()
        {
            TSingleton<EventSystem>.S.UnRegister(PreRedeemEventId.DataTicketsPulEnd, CreatItem);
            base.OnClose();
        }

        void CreatItem()
        {
            var ticket = PreRedeemDataMgr.GetPreRedeemTicketData();
            // Destroying by index from the end leaves the list untouched until the Clear below.
            if (m_ObjItems.Count > 0)
            {
                for (int i = m_ObjItems.Count - 1; i >= 0; i--)
                {
                    Destroy(m_ObjItems[i]);
                }
            }
            m_ObjItems.Clear();
            for (int i = 0; i < ticket.m_LstCarryCash.Count; i++)
            {
                GameObject go = Instantiate(m_PettyWithdrawItem.gameObject);
                go.gameObject.SetActive(true);
                go.transform.SetParent(m_TrsParent);
                go.transform.ResetTrans();
                m_ObjItems.Add(go);
                // Each item gets the carry-cash entry at the same index, so the on-screen order
                // follows the list order.
                go.GetComponent<PettyWithdrawItem>().OnInit(ticket.m_LstCarryCash[i]);
            }
            m_PettyWithdrawItem.gameObject.SetActive(false);
        }
    }
}
