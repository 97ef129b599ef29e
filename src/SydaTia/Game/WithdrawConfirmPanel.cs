/*
 * Collects a real name and ID card number before a withdrawal and hands them to callbacks given
 * when the panel opens. OnPanelOpen reads up to four positional arguments and subscribes to the
 * withdraw-progress event, and OnClose drops every subscription. A withdraw click validates the
 * inputs, passes them to the name/ID callback, then runs the one-shot withdraw action for normal
 * withdrawals. The progress event opens the success panel, refreshes withdraw info and closes this
 * panel.
 */
using System;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class WithdrawConfirmPanel : AbstractPanel
    {
        [SerializeField] Button m_BtnWithdraw;
        [SerializeField] Button m_BtnClose;
        [SerializeField] InputField m_InputName;
        [SerializeField] InputField m_InputIDCard;
        [SerializeField] Button m_BtnHttp;

        private Action<string, string> m_Action;
        private WithdrawType m_WithdrawType = WithdrawType.NormalWithdraw;
        private string m_MissionId;

        private Action m_WithDrawAction;
        protected override void OnUIInit()
        {
            m_BtnWithdraw.onClick.AddListener(OnClickWithdraw);
            m_BtnClose.onClick.AddListener(() =>
            {
                DataAnalysisMgr.S.CustomEvent("saverification_popup_close");

                CloseSelfPanel();
            });
            m_BtnHttp.onClick.AddListener(OnClickHttp);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            // Only m_Action is reset; the mission id, type and withdraw action keep earlier values
            // when fewer args arrive.
            m_Action = null;
            if (args != null && args.Length > 0)
            {
                m_MissionId = args[0].ToString();
            }

            // Positions are mission id (any object, via ToString), WithdrawType, name/ID callback,
            // withdraw action; for example three args set the first three and leave the action
            // untouched.
            if (args.Length >= 2)
            {
                m_WithdrawType = (WithdrawType)args[1];
            }

            if (args.Length >= 3)
            {
                m_Action = (Action<string, string>)args[2];
            }

            if (args.Length >= 4)
            {
                m_WithDrawAction = (Action)args[3];
            }


            RegisterEvent<CreditEventID>(CreditEventID.OnCreditWithdrawProgressed, OnCreditWithdrawProgressed);
        }

        protected override void OnClose()
        {
            UnRegisterAllEvent();
        }

        void OnClickWithdraw()
        {
            // Checks run name, ID card, then mission id, showing the first failure's message and
            // stopping; only emptiness is tested, not format.
            if (string.IsNullOrEmpty(m_InputName.text))
            {
                FloatMessage.S.ShowMsg("请输入真实姓名");
                return;
            }

            if (string.IsNullOrEmpty(m_InputIDCard.text))
            {
                FloatMessage.S.ShowMsg("请输入正确的身份证号码");
                return;
            }

            if (string.IsNullOrEmpty(m_MissionId))
            {
                FloatMessage.S.ShowMsg("提现金额错误");
                return;
            }

            if (m_Action != null)
            {
                m_Action(m_InputName.text, m_InputIDCard.text);
            }

            // Runs after the callback, so the name and ID reach the caller before the withdraw
            // action fires.
            SubmitMission();
        }

        void SubmitMission()
        {
            if (m_WithdrawType == WithdrawType.NormalWithdraw)
            {
                DataAnalysisMgr.S.CustomEvent("saverification_popup_click");
                if (m_WithDrawAction != null)
                {
                    m_WithDrawAction();
                    // Cleared after one call, so further clicks do nothing until the panel is
                    // reopened with a new action.
                    m_WithDrawAction = null;
                }

            }
        }

        void OnClickHttp()
        {
            Application.OpenURL(CreditHttpConfig.privacyAgreement);
        }

        void OnCreditWithdrawProgressed(int key, params object[] args)
        {
            // This event's args go unchanged to the success panel, which reads its first element
            // as a bool.
            UIMgr.S.OpenTopPanel(UIID.WithdrawSuccessPanel, null, args);
            CreditServerMgr.S.GetWithdrawInfos();
            CloseSelfPanel();
        }



      
    }
}
