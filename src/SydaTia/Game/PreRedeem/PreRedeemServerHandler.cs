/*
 * Loads the coupon campaign state from the credit server in a chain. The activity info is stored
 * first and its start time saved. That starts both the ticket request, whose reply refreshes
 * reward clips and wheel data and then sends TicketCreat and TaskCreat, and a separate pull of the
 * user's coupons. GetTimeState and IsOpenActivityEnter read the stored activity info. A successful
 * exchange request re-pulls the user's coupons before reporting to its caller.
 */
using System;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Pulls the coupon activity, its tickets and the user's coupons, hands them to PreRedeemData
    /// and sends the events that rebuild the groups.
    /// </summary>
    public class PreRedeemServerHandler : TSingleton<PreRedeemServerHandler>
    {
        /// <summary>
        /// Null until the first activity reply with data arrives; a later empty reply leaves the
        /// previous value in place.
        /// </summary>
        private CreditHttpPortData.GetCashConponActivityInfo.SubData m_ActivityInfo = null;

        public CreditHttpPortData.GetCashConponActivityInfo.SubData ActivityInfo { get { return m_ActivityInfo; } }

        public void PullActivityInfo(string activityId)
        {
            TSingleton<CreditServerMgr>.S.GetCashConponActivityInfo(activityId, (info) =>
            {
                // An empty reply stops the chain silently: no tickets, no coupon pull and no
                // events.
                if (info == null || info.data == null)
                {
                    return;
                }
                m_ActivityInfo = info.data;
                // The start time is saved in string form in PreRedeemData.
                DataClassHandler<PreRedeemData>.data.SetActivityStartTime(m_ActivityInfo.start_time.ToString());

                TSingleton<CreditServerMgr>.S.GetCashConponActivityTicket(m_ActivityInfo.id, m_ActivityInfo.period_id, (tickets) =>
                {
                    if (tickets == null || tickets.data == null)
                    {
                        return;
                    }
                    PreRedeemDataMgr.GetPreRedeemRewardData().RefreshClip(tickets.data);
                    PreRedeemDataMgr.GetPreRedeemWheelData().DatadTicketPullEnd();
                    // TicketCreat is sent before TaskCreat, both after the clip and wheel data
                    // have been refreshed.
                    TSingleton<EventSystem>.S.Send(PreRedeemEventId.TicketCreat);
                    TSingleton<EventSystem>.S.Send(PreRedeemEventId.TaskCreat);
                });

                // Runs right after the ticket request is started, without waiting for its reply,
                // so the two replies may arrive in either order.
                PullCashConpon();
            });
        }

        void PullCashConpon()
        {
            // Asks for the coupons of the locally stored user id with the fixed argument "1"; an
            // empty reply leaves the ticket data unchanged.
            TSingleton<CreditServerMgr>.S.GetCashConponRefer(DataClassHandler<CreditLocalData>.data.userId, "1", (result) =>
            {
                if (result != null && result.data != null)
                {
                    PreRedeemDataMgr.GetPreRedeemTicketData().RefreshTicket(result.data);
                }
            });
        }

        /// <summary>
        /// -1 before the exchange window (or with no activity pulled), 0 inside it, 1 after it.
        /// </summary>
        public int GetTimeState()
        {
            if (m_ActivityInfo == null)
            {
                return -1;
            }
            // Uses the HttpTime singleton's UTC timestamp, not the device clock.
            long now = TSingleton<HttpTime>.S.SUtcTimeStamps;
            if (now < m_ActivityInfo.exchange_start_time)
            {
                return -1;
            }
            // The window includes its start and excludes its end: with start 100 and end 200, now
            // 99 gives -1, 150 gives 0 and 200 gives 1.
            return now < m_ActivityInfo.exchange_end_time ? 0 : 1;
        }

        public bool IsOpenActivityEnter()
        {
            var handler = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler;
            // All three must hold: the remote switch is on, the remote config has data, and
            // activity info has been pulled.
            return handler.PreRedeemRCConf.m_PreRedeemConfData.is_open_petty_redeem_enter && handler.IsHasData && m_ActivityInfo != null;
        }

        public void GetCashConponRequest(string activity_id, string period_id, string user_id, string ticket_id, Action<CreditHttpPortData.GetCashConponRequest.DataReceive> result)
        {
            TSingleton<CreditServerMgr>.S.GetCashConponRequest(activity_id, period_id, user_id, ticket_id, (data) =>
            {
                // On a win, the coupon list is pulled again so the new coupon appears; the
                // caller's callback runs either way with the raw reply.
                if (data != null && data.data.is_bingo)
                {
                    PullCashConpon();
                }
                result?.Invoke(data);
            });
        }

        public void GetCashConponWithdraw(string real_name, string id_card, string pay_remark, string ticket_record_id, Action<CreditHttpPortData.GetCashConponWithdraw.DataReceive> result)
        {
            // The stored local user id is added here, and the reply goes straight to the caller
            // without further handling.
            TSingleton<CreditServerMgr>.S.GetCashConponWithdraw(DataClassHandler<CreditLocalData>.data.userId, real_name, id_card, pay_remark, ticket_record_id, result);
        }
    }
}
