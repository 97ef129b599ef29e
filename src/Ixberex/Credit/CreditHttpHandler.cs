/*
 * Every credit-server route gets a method here, and all of them go through Post. Post builds a
 * JSON body, sends it with RestClient and maps the reply text to the route's reply type. The
 * public methods differ only in the route name and in the name/value pairs they pass, always
 * written as key then value. CreditHttpConfig.serverUrl is read when each request is sent, so a
 * change to it applies to every later call. Requests are asynchronous: the callback runs when
 * RestClient settles. A failure reaches the callback as a reply with code -1, not as an exception.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Proyecto26;
using UnityEngine;
using static Ixberex.CreditHttpPortData;

namespace Ixberex
{
    /// <summary>
    /// Posts JSON to CreditHttpConfig.serverUrl + "/" + route and maps the reply text to its type.
    /// Callbacks always get a reply: a transport failure or an unreadable reply becomes code -1
    /// with the percent-encoded error text as msg.
    /// </summary>
    public class CreditHttpHandler
    {
        /// <summary>
        /// The callback gets server_time as a decimal string only when code is 0 and data is
        /// present. A reply of {"code":0,"data":{"server_time":123}} gives "123". A failed request
        /// has code -1, so it gives null.
        /// </summary>
        public void HealthCheck(Action<string> callback)
        {
            Post<Health_Check.DataReceive>("health_check", r => callback?.Invoke(r.code == 0 && r.data != null ? r.data.server_time.ToString() : null));
        }

        /// <summary>
        /// The body holds only app_version.
        /// </summary>
        public void RegisterGuest(Action<UserDataReceive> callback)
        {
            Post("register_guest", callback);
        }

        public void RegisterGuest(string appId, string code, string type, Action<UserDataReceive> callback)
        {
            Post("register_guest", callback, "app_id", appId, "code", code, "type", type);
        }

        public void BindSocial(string appId, string userId, string code, string type, Action<UserDataReceive> callback)
        {
            Post("bind_social", callback, "app_id", appId, "user_id", userId, "code", code, "type", type);
        }

        public void GetUserInfo(string userId, Action<UserDataReceive> callback)
        {
            Post("get_user_info", callback, "user_id", userId);
        }

        /// <summary>
        /// The callback comes second here, but the body is written in key order. needSNS is sent as
        /// a JSON number.
        /// </summary>
        public void RequstUserRanking(int count, Action<User_Ranking.DataReceive> callback, int needSNS, string condition)
        {
            Post("user_ranking", callback, "count", count, "need_sns", needSNS, "condition", condition);
        }

        public void GetMissioninfo(string userId, Action<Get_Mission_Info.DataReceive> callback)
        {
            Post("get_mission_info", callback, "user_id", userId);
        }

        /// <summary>
        /// parentLev, missionType and stage are always sent. When the caller leaves them out, the
        /// server receives 0 for each.
        /// </summary>
        public void MissionSubmit(string userId, string missionId, Action<Mission_Submit.DataReceive> callback, int bonus, int cost, int multiple, int parentLev = 0, int missionType = 0, int stage = 0)
        {
            Post("mission_submit", callback, "user_id", userId, "mission_id", missionId, "bonus", bonus, "cost", cost, "multiple", multiple,
                "parent_lev", parentLev, "mission_type", missionType, "stage", stage);
        }

        public void MissionSubmitMultiple(string userId, string missionId, string recordId, Action<Mission_Submit_Multi.DataReceive> callback, int multiple)
        {
            Post("mission_submit_multi", callback, "user_id", userId, "mission_id", missionId, "record_id", recordId, "multiple", multiple);
        }

        /// <summary>
        /// When left out, size is 30 and index is 1. Both are sent with every query.
        /// </summary>
        public void QueryMissionRecord(string userId, Action<Mission_Query.DataReceive> callback, string missionId, int days, int size = 30, int index = 1)
        {
            Post("mission_query", callback, "user_id", userId, "mission_id", missionId, "days", days, "size", size, "index", index);
        }

        public void WithdrawRequest(string userId, string missionId, string realName, string cardId, Action<Withdraw_Request.DataReceive> callback, string payRemark, string comment)
        {
            Post("withdraw_request", callback, "user_id", userId, "mission_id", missionId, "real_name", realName, "card_id", cardId, "pay_remark", payRemark, "comment", comment);
        }

        public void GetWithdrawInfo(string userId, Action<Get_Withdraw_Info.DataReceive> callback)
        {
            Post("get_withdraw_info", callback, "user_id", userId);
        }

        public void RequestExchange(string userId, string giftId, string email, Action<Exchange_Request.DataReceive> callback, string contact, string comment)
        {
            Post("exchange_request", callback, "user_id", userId, "gift_id", giftId, "email", email, "contact", contact, "comment", comment);
        }

        public void BindInviteCode(string userId, string code, Action<Bind_Invitation.DataReceive> callback)
        {
            Post("bind_invitation", callback, "user_id", userId, "invite_code", code);
        }

        /// <summary>
        /// detail is sent as a JSON boolean.
        /// </summary>
        public void GetInviteRecord(string userId, bool detail, Action<Get_Invitation_Record.DataReceive> callback)
        {
            Post("get_invitation_record", callback, "user_id", userId, "detail", detail);
        }

        public void StoreUserData(string userId, string key, string value, Action<Store_Data.DataReceive> callback)
        {
            Post("store_data", callback, "user_id", userId, "key", key, "value", value);
        }

        public void RetrieveUserData(string userId, string key, Action<Retrieve_Data.DataReceive> callback)
        {
            Post("retrieve_data", callback, "user_id", userId, "key", key);
        }

        public void GetCashConponActivityInfo(string activity_id, Action<GetCashConponActivityInfo.DataReceive> callback)
        {
            Post("cash_coupon_activity_info", callback, "activity_id", activity_id);
        }

        public void GetCashConponActivityTicket(string activity_id, string period_id, Action<GetCashConponActivityTicket.DataReceive> callback)
        {
            Post("cash_coupon_activity_ticket", callback, "activity_id", activity_id, "period_id", period_id);
        }

        public void GetCashConponRequest(string activity_id, string period_id, string user_id, string ticket_id, Action<GetCashConponRequest.DataReceive> callback)
        {
            Post("cash_coupon_request", callback, "activity_id", activity_id, "period_id", period_id, "user_id", user_id, "ticket_id", ticket_id);
        }

        /// <summary>
        /// show_used is a string parameter, so it is sent as a JSON string, not a boolean.
        /// </summary>
        public void GetCashConponRefer(string user_id, string show_used, Action<GetCashConponRefer.DataReceive> callback)
        {
            Post("cash_coupon_refer", callback, "user_id", user_id, "show_used", show_used);
        }

        /// <summary>
        /// The reply's ticket record_id is a long, but ticket_record_id is a string here, so the
        /// caller has to convert it.
        /// </summary>
        public void GetCashConponWithdraw(string user_id, string real_name, string id_card, string pay_remark, string ticket_record_id, Action<GetCashConponWithdraw.DataReceive> callback)
        {
            Post("cash_coupon_withdraw", callback, "user_id", user_id, "real_name", real_name, "id_card", id_card, "pay_remark", pay_remark, "ticket_record_id", ticket_record_id);
        }

        /// <summary>
        /// keyValues are body name/value pairs; app_version is always added.
        /// </summary>
        private void Post<T>(string route, Action<T> callback, params object[] keyValues) where T : Reply, new()
        {
            // app_version is put in first, so a caller pair with the key "app_version" would
            // replace it.
            var body = new Dictionary<string, object> { { "app_version", Application.version } };
            // The i + 1 bound skips an unpaired last item. With five items, items 0–1 and 2–3
            // become fields and item 4 is dropped.
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                // Every even-position item must be a string. Anything else throws
                // InvalidCastException before any request is sent.
                body[(string)keyValues[i]] = keyValues[i + 1];
            }

            // The request has a ten-second timeout. A network failure or an HTTP error status goes
            // to the error handler, which builds its reply with Fail.
            RestClient.Request(new RequestHelper
            {
                Uri = CreditHttpConfig.serverUrl + "/" + route,
                Method = "POST",
                BodyString = JsonMapper.ToJson(body),
                ContentType = "application/json",
                Timeout = 10,
            })
            .Then(response =>
            {
                T reply;
                try
                {
                    // A reply body of JSON null deserialises to null, and that is turned into a
                    // failure reply.
                    reply = JsonMapper.ToObject<T>(response.Text) ?? Fail<T>("empty reply");
                }
                catch (Exception e)
                {
                    // Malformed JSON or a type mismatch lands here, so the callback still gets a
                    // code -1 reply.
                    reply = Fail<T>(e.Message);
                }
                // The callback is invoked outside the try. An exception thrown by the callback is
                // therefore not turned into a second failure reply; it reaches Catch and is
                // logged.
                callback?.Invoke(reply);
            },
            error => callback?.Invoke(Fail<T>(error.Message)))
            .Catch(e => Debug.LogException(e));
        }

        /// <summary>
        /// The message is percent-encoded. "Cannot resolve host" becomes "Cannot%20resolve%20host",
        /// and a null message becomes an empty msg.
        /// </summary>
        private static T Fail<T>(string error) where T : Reply, new()
        {
            return new T { code = (int)CreditResponseDataCode.CODE_NET_ERROR, msg = Uri.EscapeDataString(error ?? "") };
        }
    }
}
