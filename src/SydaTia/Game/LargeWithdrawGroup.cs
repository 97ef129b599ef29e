/*
 * Shows the large-amount description only while this group's WithdrawType equals the type being
 * switched to, and hides it for any other type. Init, open and close only defer to WithdrawGroup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// 大额提现分组
    /// </summary>
    public class LargeWithdrawGroup : WithdrawGroup
    {
        /// <summary>
        /// 大额描述
        /// </summary>
        [SerializeField]
        private GameObject m_ObjLargeDesc;

        public override void OnInit()
        {
            base.OnInit();
        }

        public override void SwitchWithdrawType(WithdrawType type)
        {
            base.SwitchWithdrawType(type);

            // The comparison runs after the base switch, so the description follows whatever
            // WithdrawType holds once the base call has run.
            if (WithdrawType == type)
            {
                m_ObjLargeDesc.gameObject.SetActive(true);
            }
            else
            {
                m_ObjLargeDesc.gameObject.SetActive(false);
            }
        }

        public override void OnOpen()
        {
            base.OnOpen();
        }
        public override void OnClose()
        {
            base.OnClose();
        }
    }
}
