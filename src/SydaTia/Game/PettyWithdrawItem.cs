/*
 * One row in the small cash-coupon list. OnInit stores the coupon, gives the icon its own material
 * copy, sets the coupon sprite and draws the row. RefreshUI compares the coupon's validity window
 * with the server-adjusted clock to choose the labels, the button sprite and whether the button is
 * pressable. ClickBtn checks the window again and checks the balance against the coupon value
 * times today's ratio. It then opens a confirm panel whose callback sends the withdraw request and
 * redraws the row.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using System;

namespace SydaTia.Game
{
	public class PettyWithdrawItem : MonoBehaviour 
	{
		[SerializeField] private Button		m_BtnOK;
		[SerializeField] private Image		m_ImgBtnBg;
		[SerializeField] private Image		m_ImgIcon;
		[SerializeField] private Text		m_TxtDesc;
		[SerializeField] private Text		m_TxtBtn;
		[SerializeField] private Text		m_TxtConsume;
		[SerializeField] private Text		m_TxtSum;
		[SerializeField] private Text		m_TxtValidity;
		/// <summary>
		/// Per-row material copy. It is applied when the coupon is used or outside its window, and
		/// removed (null gives the default material) when the coupon can be used.
		/// </summary>
		private Material m_MatIcon;		
		private CashCouponItem m_CashCouponItem;

		public void OnInit(CashCouponItem carryCashItem) 
		{
			m_CashCouponItem = carryCashItem;
			// The copy keeps this row's material changes away from the shared asset and the other
			// rows.
			m_MatIcon = Instantiate(m_ImgIcon.material);
			m_ImgIcon.material = m_MatIcon;
			// Each OnInit call adds another listener, so calling it once per row keeps one click
			// to one ClickBtn.
			m_BtnOK.onClick.AddListener(ClickBtn);
			TSingleton<CacheImageMgr>.S.SetCashCouponIcon(m_ImgIcon, m_CashCouponItem.ticket_value.ToString(), true);
			RefreshUI();
		}

        private void OnDestroy()
        {
            // The row's own material copy goes with the row.
            if (m_MatIcon != null)
            {
                Destroy(m_MatIcon);
            }
        }

        private void RefreshUI()
        {
            m_TxtDesc.text = string.Format("{0}元小额提现券", m_CashCouponItem.ticket_value);
            m_TxtSum.text = string.Format("<size=35>¥ </size><size=60>{0}</size>", m_CashCouponItem.ticket_value);

            m_TxtConsume.text = string.Format("账户需达到{0}元", m_CashCouponItem.ticket_value);

            // valid_to is treated as exclusive: if valid_to is the 10th, the last day shown and
            // accepted is the 9th. Convert.ToDateTime parses with the current culture and throws
            // on an unreadable string.
            DateTime endTime = Convert.ToDateTime(m_CashCouponItem.valid_to).AddDays(-1);
            DateTime startTime = Convert.ToDateTime(m_CashCouponItem.valid_from);
            m_TxtValidity.text = string.Format("有效期:{0}.{1}.{2}-{3}.{4}.{5}", startTime.Year, startTime.Month, startTime.Day, endTime.Year, endTime.Month, endTime.Day);

            // End of the last valid day and start of the first, as second timestamps; the check
            // below is start <= now < end.
            long endTimestamp = long.Parse(UtilTools.GetTimeEndTsByType(TimeType.Day, endTime));
            // Comes from HttpTime, so it is server time once a stamp has arrived and device time
            // before that.
            long nowTimestamp = long.Parse(TSingleton<HttpTime>.S.TimeStamp());

            long startTimestamp = long.Parse(UtilTools.GetTimeStartTsByType(TimeType.Day, startTime));

            string spriteName;

            if ((nowTimestamp - startTimestamp) >= 0 && (nowTimestamp - endTimestamp) < 0)
            {
                m_TxtBtn.text = (m_CashCouponItem.is_used ? "已使用" : "立即使用");
                spriteName = m_CashCouponItem.is_used ? "tixian_ann_shiyong" : "tixian_ann_liji";
                m_BtnOK.interactable = !m_CashCouponItem.is_used;

                // A used coupon gets the row's material; an unused one goes back to the default.
                m_ImgIcon.material = (m_CashCouponItem.is_used ? m_MatIcon : null);
            }
            else
            {
                // Outside the window, "not started" and "expired" get different labels, but a used
                // coupon shows the used label in either case.
                bool isNotStarted = ((nowTimestamp - startTimestamp) < 0);
                m_TxtBtn.text = (m_CashCouponItem.is_used ? "已使用" : (isNotStarted ? "未到期" : "已经过期"));
                spriteName = m_CashCouponItem.is_used ? "tixian_ann_shiyong" : "tixian_ann_hui";
                m_BtnOK.interactable = false;

                m_ImgIcon.material = m_MatIcon;
            }

            m_ImgBtnBg.sprite = TMonoSingleton<GameplayMgr>.S.ResLoader.FindSprite("PettyWithdrawSpritesData", spriteName);
            m_ImgBtnBg.SetNativeSize();
        }

		private void ClickBtn() 
		{   
            // Recomputed at click time, because the clock may have passed a boundary since the
            // last RefreshUI.
            DateTime endTime = Convert.ToDateTime(m_CashCouponItem.valid_to).AddDays(-1);
            DateTime startTime = Convert.ToDateTime(m_CashCouponItem.valid_from);

            long endTimestamp = long.Parse(UtilTools.GetTimeEndTsByType(TimeType.Day, endTime));
            long nowTimestamp = long.Parse(TSingleton<HttpTime>.S.TimeStamp());

            long startTimestamp = long.Parse(UtilTools.GetTimeStartTsByType(TimeType.Day, startTime));

            if ((nowTimestamp - startTimestamp) >= 0 && (nowTimestamp - endTimestamp) < 0)
            {
                if (m_CashCouponItem.is_used)
                {
                    TSingleton<FloatMessage>.S.ShowMsg("该券已经使用过啦！");
                }
                else
                {
                    // The cost is ticket_value times todayRatio, checked against strPt parsed as a
                    // long; for example, value 2 and ratio 5000 needs a balance of at least 10000.
                    if (m_CashCouponItem.ticket_value * DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio > long.Parse(DataClassHandler<CreditLocalData>.data.strPt))
                    {
                        TSingleton<FloatMessage>.S.ShowMsg(string.Format("你的金币不足{0},无法进行提现", m_CashCouponItem.ticket_value * DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio));
                        return;
                    }

                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("cash_conpon_withdraw", m_CashCouponItem.ticket_value.ToString());

                    // Run by the confirm panel with the entered name and card id; a waiting
                    // indicator stays up until the server answers.
                    Action<string, string> withdrawConFirmAction = (name, cardid) =>
                    {
                        TSingleton<TipsMgr>.S.WaitingOpen();
                        TSingleton<PreRedeemServerHandler>.S.GetCashConponWithdraw(name, cardid, "欢乐养猪场提现劵提现", m_CashCouponItem.record_id, (result) =>
                        {
                            if (result != null)
                            {
                                // Code 0 is success: the coupon is marked used, the balance is set
                                // from current_coin cast to int, and the withdraw-progress event
                                // is sent. Any other code shows the server's URL-unescaped
                                // message.
                                if (result.code == 0)
                                {
                                    TSingleton<FloatMessage>.S.ShowMsg("提现成功");
                                    m_CashCouponItem.SetUse();
                                    DataClassHandler<CreditLocalData>.data.SetPtCount((int)result.data.current_coin);
                                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("cash_conpon_withdraw_success", m_CashCouponItem.ticket_value.ToString());
                                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditWithdrawProgressed, false);
                                }
                                else
                                {
                                    TSingleton<FloatMessage>.S.ShowMsg(Uri.UnescapeDataString(result.msg));
                                }
                            }

                            // Runs for every response, including null, so the waiting indicator
                            // closes and the row redraws with the coupon's current state.
                            TSingleton<TipsMgr>.S.WaitingClose();
                            RefreshUI();
                        }
                        );
                    };
                    TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.WithdrawConfirmPanel, null, "null", WithdrawType.PettyWithdraw, withdrawConFirmAction);
                }
            }
            else
            {
                TSingleton<FloatMessage>.S.ShowMsg("该券不在使用期内！");
                // RefreshUI below also sets this to false for an out-of-window coupon.
                m_BtnOK.interactable = false;
            }

            // Runs as soon as the panel opens, before any server answer; the request callback
            // redraws again when the result arrives.
            RefreshUI();
        }
	}
}
