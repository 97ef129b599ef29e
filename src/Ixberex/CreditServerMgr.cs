/*
 * Connects the game to a remote credit service. Requests go out through one CreditHttpHandler, and
 * the responses become local data updates, events and UI. Init must run before any request method,
 * because it creates that handler. Most request methods do nothing until CreditLocalData holds a
 * userId, which the register and user-info calls fill in through UpdateNetData. Most responses
 * pass through IsResponseCodeOk, then update points or sub-data in CreditLocalData and send a
 * CreditEventID. The ranking, query-with-handler, key/value and cash coupon calls hand their
 * results to the caller instead.
 */
using System;
using Ixberex;
using UnityEngine;
using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// A singleton through TSingleton, so every caller shares the one handler and the device id
    /// read in Init.
    /// </summary>
    public class CreditServerMgr : TSingleton<CreditServerMgr>
    {
        /// <summary>
        /// Holds the device id from DeviceID.Get; it stays empty until Init runs.
        /// </summary>
        string m_UUID = "";

        /// <summary>
        /// Set once in Init from CustomExtensions.GetTimeStampUniSec. No other method in this class
        /// writes it.
        /// </summary>
        private string m_ServerTimestamp;

        /// <summary>
        /// Every request method in this class calls through this one handler. It stays null until
        /// Init, so a request made earlier would dereference null.
        /// </summary>
        private CreditHttpHandler m_HttpHandler;

        public string uuId { get => m_UUID; }
        public string ServerTimestamp { get => m_ServerTimestamp;}

        // 初始化，在游戏启动时执行
        public void Init()
        {
            m_UUID = DeviceID.Get();
            this.m_ServerTimestamp = CustomExtensions.GetTimeStampUniSec();
            Log.i(">>>>>>" + m_UUID);
            // The handler is created last; any request method called before this line would have
            // no handler to use.
            m_HttpHandler = new CreditHttpHandler();
        }

        /// <summary>
        /// Returns true only for code 0. Any other code, positive or negative, is sent to
        /// HandleCommonError before returning false, so callers just branch and get the logging for
        /// free.
        /// </summary>
        private bool IsResponseCodeOk(int code, string msg)
        {
            if (code == 0)
                return true;

            HandleCommonError(code, msg);
            return false;
        }

        private void HandleCommonError(int code, string msg)
        {

            // The message is run through Uri.UnescapeDataString before logging and display, so
            // percent-encoded text reads normally.
            Debug.LogError(code + " - " + Uri.UnescapeDataString(msg));

            // Casting to the enum lets known codes be matched; any other code is only logged.
            var recvCode = (CreditResponseDataCode)code;

            if (recvCode == CreditResponseDataCode.CODE_CLIENT_OUTDATED)
            {
                // Only the client-outdated code opens a popup, and that popup gets the unescaped
                // server message as its argument.
                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel, null, Uri.UnescapeDataString(msg));
            }
        }

        //访问服务器初始化玩家信息
		public void InitUserInfo(string wechatCode)
        {
            // A stored userId decides the path. An existing user only refreshes their info; a new
            // user registers, through WeChat if a login code was supplied and as a guest
            // otherwise.
            if(string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                if(!string.IsNullOrEmpty(wechatCode))
                {
                    // Uses the configured app id; if that registration fails, RegisterWechat falls
                    // back to a guest account itself.
                    RegisterWechat(CreditHttpConfig.wxAppid, wechatCode);
                }
                else
                {
                    RegisterGuest();
                }
            }
            else
            {
                GetUserInfo();
            }
        }

        //查询任务达成情况
        public void QueryCompletionRecordCount(string missionId=null, int days=1)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                return;

            // The handler raises OnCreditMissionCompletionQueried with only the returned total,
            // not the records.
            m_HttpHandler.QueryMissionRecord(DataClassHandler<CreditLocalData>.data.userId, HandleCompletionCountQuery, missionId, days);
        }
        //查询所有用户任务的达成情况
        public void QueryGlobalMissionCompletion(int size=30, int index=1)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                return;

            // Passes a null mission and 0 days, with paging. The defaults size 30 and index 1 ask
            // for the first page of 30 records, which HandleGlobalMissionQuery writes into
            // achievementData.
            m_HttpHandler.QueryMissionRecord(DataClassHandler<CreditLocalData>.data.userId, HandleGlobalMissionQuery, null, 0, size, index);
        }

        //获取服务器时间
        public void GetServerTime(Action _callback = null)
        {
            // Only a non-empty health-check result resets HttpTime; an empty one leaves the clock
            // as it was.
            m_HttpHandler.HealthCheck(
            (result) =>
            {
                // save server time
                if (!string.IsNullOrEmpty(result))
                {
                    TSingleton<HttpTime>.S.ResetTime(result);
                }
            });
        }

        #region //用户相关逻辑
        // 注册游客账户
        public void RegisterGuest()
        {
            // The response goes through HandleUserData, so a new guest id lands in CreditLocalData
            // the same way as for every other user call.
            m_HttpHandler.RegisterGuest(HandleUserData);
        }

        // 注册微信账户
        public void RegisterWechat(string appId, string code)
        {
            // Calls the RegisterGuest overload with the app id, the code and a "wechat" tag.
            // Success needs both code 0 and non-null data, so code 0 with null data also takes the
            // failure branch. That branch shows a message and registers a guest, so the player
            // still ends up with an account.
            m_HttpHandler.RegisterGuest(appId, code, "wechat", (data) =>
            {
                // handle user data
                if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
                {
                    DataClassHandler<CreditLocalData>.data.UpdateNetData(data.data);

                    TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditUserInfoFetched);

                    if(!string.IsNullOrEmpty(data.data.id))
                    {
                        TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("user", data.data.id);
                    }
                }
                else
                {
                    TSingleton<FloatMessage>.S.ShowMsg("微信绑定失败");
                    RegisterGuest();
                }
            });
        }

        // 绑定微信
        public void BindUserWechat(string appId, string code)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                return;

            // Reuses HandleUserData, so the user record returned by the bind replaces the local
            // one.
            m_HttpHandler.BindSocial(appId, DataClassHandler<CreditLocalData>.data.userId, code, "wechat", HandleUserData);
        }

        //获取用户信息
        public void GetUserInfo()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                return;

            m_HttpHandler.GetUserInfo(DataClassHandler<CreditLocalData>.data.userId, HandleUserData);
        }

        public void RequestUserRanking(int count, Action<CreditHttpPortData.User_Ranking.DataReceive> handler, bool needSNS = false, string condition = "coin")
        {
            // needSNS is sent as an int, true as 1 and false as 0. The handler receives the raw
            // response and no code check is done here.
            m_HttpHandler.RequstUserRanking(count, handler, needSNS ? 1 : 0, condition);
        }

        /// <summary>
        /// A failed response is only reported through IsResponseCodeOk. Local data is untouched
        /// and no event fires, so listeners see nothing.
        /// </summary>
        private void HandleUserData(CreditHttpPortData.UserDataReceive data)
        {
            if (IsResponseCodeOk(data.code, data.msg))
            {
                // handle user data
                if (data.data != null)
                {
                    // Local data is updated before the event is sent, so listeners already read
                    // the new values. The analytics event is skipped when the id is empty.
                    DataClassHandler<CreditLocalData>.data.UpdateNetData(data.data);

                    TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditUserInfoFetched);

                    if (!string.IsNullOrEmpty(data.data.id))
                    {
                        TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("user", data.data.id);

                    }
                }
            }
        }
        #endregion

        #region //任务相关逻辑
        //拉取任务信息
        public void GetMissionInfo()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                return;

            // Nothing is stored locally; UpdateMissions only forwards the result.
            m_HttpHandler.GetMissioninfo(DataClassHandler<CreditLocalData>.data.userId, UpdateMissions);
        }

        //收到任务更新的数据
        private void UpdateMissions(CreditHttpPortData.Get_Mission_Info.DataReceive data)
        {
            if (IsResponseCodeOk(data.code, data.msg))
            {
                // The event carries the whole response object, not just data.data.
                if (data.data != null)
                    TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditMissionInfoFetched, data);
            }
        }

        // 提交任务奖励
        public void MissionSubmit(string missionId, int bonus = 0, int cost = 0, int multiple = 1, bool showDouble = false, int parentLev = 0, int missionType = 0, int stage = 0)
        {
            // Without a userId this returns with no callback, no event and no failure handling.
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                return;

            // The trailing arguments go to the handler in the order bonus, cost, multiple,
            // parentLev, missionType, stage. showDouble is never sent; it is only attached to the
            // success event.
            m_HttpHandler.MissionSubmit(DataClassHandler<CreditLocalData>.data.userId, missionId, 
                (data) =>
                {                   
                   
                    if (!IsResponseCodeOk(data.code, data.msg))
                    {
                        // Matches "first_bonus", or any id that contains both "day" and "_single",
                        // for example "day3_single". For these ids, a rejected submit still calls
                        // StartNextLevel when classic mode is running, a ClassicModeMgr exists in
                        // the scene, the commit flag is set and the level is complete. The
                        // FindObjectOfType check comes first so the singleton is only touched when
                        // a manager is present.
                        if (missionId == "first_bonus" || (missionId.Contains("day") && missionId.Contains("_single")))
                        {
                            if (GameWorldMgr.S.CurrentMode == GamePlayMode.ClassicMode
                                && UnityEngine.Object.FindObjectOfType<ClassicModeMgr>() != null)
                            {
                                if (TMonoSingleton<ClassicModeMgr>.S.IsCommitLevelCompleteBonusMissionToServer
                                    && TMonoSingleton<ClassicModeMgr>.S.IsLevelComplete)
                                {
                                    TMonoSingleton<ClassicModeMgr>.S.StartNextLevel();
                                }
                            }                            
                        }
                    }                    
                    // The code was checked, logged and handled above, so it is only compared here.
                    if (data.code == 0 && data.data != null)
                    {
                        // Points are set to the server's absolute current_coin rather than adding
                        // a delta. The success event then carries the result data and showDouble.
                        DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.current_coin);
                        TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditMissionVerified, data.data, showDouble);                            
                    }
                    else
                    {
                        // Reached on a non-zero code and also when the code is 0 but data is null,
                        // so HandleMissionFailed may receive code 0.
                        TSingleton<SydaTia.Game.CreditTaskMgr>.S.HandleMissionFailed(data.code, missionId);
                    }
                        
                }, bonus, cost, multiple, parentLev, missionType, stage);
        }
        /// <summary>
        /// This overload has no classic-mode handling and sends no event. The callback runs only on
        /// success, after points are updated.
        /// </summary>
        public void MissionSubmit(string missionId, Action<CreditHttpPortData.Mission_Submit.SubData> callback, int bonus = 0, int cost = 0, int multiple = 1)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                return;

            m_HttpHandler.MissionSubmit(DataClassHandler<CreditLocalData>.data.userId, missionId,
                (data) =>
                {
                    if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
                    {
                        DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.current_coin);
                        if (callback != null)
                            callback(data.data);
                    }
                    else
                    {
                        TSingleton<SydaTia.Game.CreditTaskMgr>.S.HandleMissionFailed(data.code, missionId);
                    }

                }, bonus, cost, multiple);
        }
        //双倍领取奖励
        public void MissionSubmitMultple(string missionId, string recordId, int multiple = 2)
        {
            // Logs before validation, so calls that are rejected for missing ids still show up in
            // the log.
            Log.e("missionId = " + missionId + "  userid = " + DataClassHandler<CreditLocalData>.data.userId);
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId) || string.IsNullOrEmpty(missionId) || string.IsNullOrEmpty(recordId))
                return;

            // The result goes to HandleMissionRewardMultiple, which updates points, sends
            // OnCreditMissionDoubled and opens the bonus panel.
            m_HttpHandler.MissionSubmitMultiple(DataClassHandler<CreditLocalData>.data.userId, missionId, recordId, HandleMissionRewardMultiple, multiple);
        }
        //双倍领取奖励
        public void MissionSubmitMultple(string missionId, string recordId, Action<CreditHttpPortData.Mission_Submit_Multi.SubData> callback, int multiple = 2)
        {
            // All three ids must be non-empty. On failure, the only trace is the logging in
            // IsResponseCodeOk; the callback is not called.
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId)
                || string.IsNullOrEmpty(missionId)
                || string.IsNullOrEmpty(recordId))
                return;

            m_HttpHandler.MissionSubmitMultiple(DataClassHandler<CreditLocalData>.data.userId, missionId, recordId,
                (data) =>
                {
                    if (IsResponseCodeOk(data.code, data.msg))
                    {
                        // handle user data
                        if (data.data != null)
                        {
                            DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.current_coin);

                            if (callback != null)
                                callback(data.data);
                        }
                    }

                }, multiple);
        }

        //查询任务完成情况
        public void QueryMissionCompletion(Action<CreditHttpPortData.Mission_Query.DataReceive> handler, string missionId = null,  int days = 1, int size = 30, int index = 1)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                return;

            // The caller's handler receives the raw response, so checking the code is left to it.
            m_HttpHandler.QueryMissionRecord(DataClassHandler<CreditLocalData>.data.userId, handler, missionId, days, size, index);
        }
        //双倍领取结果
        private void HandleMissionRewardMultiple(CreditHttpPortData.Mission_Submit_Multi.DataReceive data)
        {
            if (IsResponseCodeOk(data.code, data.msg))
            {
                // handle user data
                if (data.data != null)
                {
                    DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.current_coin);
                    TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditMissionDoubled, data.data); 
                    // The panel is given twice coin_delta; a delta of 50 shows as 100.
                    TMonoSingleton<UIMgr>.S.OpenTopPanel<SydaTia.Game.UIID>(SydaTia.Game.UIID.GetBonusPanel, null, data.data.coin_delta * 2);
                }
            }
        }

        //查询任务完成
        private void HandleCompletionCountQuery(CreditHttpPortData.Mission_Query.DataReceive data)
        {
            if (IsResponseCodeOk(data.code, data.msg))
            {
                // handle user data
                if (data.data != null)
                {
                    TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditMissionCompletionQueried, data.data.total);
                }
            }
        }
        private void HandleGlobalMissionQuery(CreditHttpPortData.Mission_Query.DataReceive data)
        {
            if(IsResponseCodeOk(data.code, data.msg))
            {
                if(data.data!=null)
                {
                    // Only the records list is passed on; achievementData decides how to merge it.
                    DataClassHandler<CreditLocalData>.data.achievementData.UpdateNetData(data.data.records);
                }
            }
        }
        #endregion

        #region //提现相关

        /// <summary>
        /// Only userId and missionId are required; realName and cardId are sent unchecked.
        /// </summary>
        public void WithdrawRequest(string missionId, string realName, string cardId, string payRemark="", string comment="" )
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId)
                || string.IsNullOrEmpty(missionId))
                return;

            m_HttpHandler.WithdrawRequest(DataClassHandler<CreditLocalData>.data.userId, missionId, realName, cardId,
                                            HandleWithdraw, payRemark, comment);
        }
        public void GetWithdrawInfos()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                return;

            m_HttpHandler.GetWithdrawInfo(DataClassHandler<CreditLocalData>.data.userId, RefreshWithdrawInfo);
        }

        /// <summary>
        /// Returns true as soon as the request is sent, not when it succeeds. It returns false when
        /// the user id, gift id or email is missing.
        /// </summary>
        public bool RequestExchange(string giftId, string email, string contact = null, string comment = null)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId)
                || string.IsNullOrEmpty(giftId)
                || string.IsNullOrEmpty(email))
                return false;

            m_HttpHandler.RequestExchange(DataClassHandler<CreditLocalData>.data.userId, giftId, email,
                (data) =>
                {
                    //handle user data
                    if (IsResponseCodeOk(data.code, data.msg))
                    {
                        if (data.data != null)
                        {
                            // current_coin is cast to int before being stored as the point count.
                            DataClassHandler<CreditLocalData>.data.SetPtCount((int)data.data.current_coin );
                            TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditWithdrawProgressed);
                        }
                    }
                }, contact, comment);

            return true;
        }
        private void HandleWithdraw(CreditHttpPortData.Withdraw_Request.DataReceive data)
        {
            if (IsResponseCodeOk(data.code, data.msg))
            {
                // handle user data
                if (data.data != null)
                {
                    DataClassHandler<CreditLocalData>.data.SetPtCount((int)data.data.current_coin);
                    TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditWithdrawProgressed);
                }
            }
        }

        private void RefreshWithdrawInfo(CreditHttpPortData.Get_Withdraw_Info.DataReceive data)
        {
            if (IsResponseCodeOk(data.code, data.msg))
            {
                if (data.data != null)
                {
                    // Stores the day's exchange rate and the mission list together in
                    // withdrawData.
                    DataClassHandler<CreditLocalData>.data.withdrawData.UpdateNetData(data.data.today_exchange_rate, data.data.missions);
                }
            }
        }

        #endregion

        #region //邀请相关
        //绑定邀请
		public void BindInviteCode(string code)
		{
			if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
				return;

			m_HttpHandler.BindInviteCode(DataClassHandler<CreditLocalData>.data.userId, code, HandleBindInviteCode);
		}
        //查询邀请记录
        public void GetInviteRecord()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                return;

            m_HttpHandler.GetInviteRecord(DataClassHandler<CreditLocalData>.data.userId, false, HandleGetInviteRecord);
        }

        private void HandleBindInviteCode(CreditHttpPortData.Bind_Invitation.DataReceive data)
        {
            if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
            {
                // Uses user.coin when the response includes a user object, and current_coin
                // otherwise.
                DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.user != null ? data.data.user.coin:data.data.current_coin);
                TSingleton<FloatMessage>.S.ShowMsg(string.Format("成功受邀,奖励{0}金币", data.data.award));
                TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditInviteAward);
            }
            else
            {
                // Every failure, including code 0 with null data, shows this same message.
                TSingleton<FloatMessage>.S.ShowMsg("你已经是老用户了");
            }
		}

        private void HandleGetInviteRecord(CreditHttpPortData.Get_Invitation_Record.DataReceive data)
        {
            if (IsResponseCodeOk(data.code, data.msg))
            {
                if (data.data != null)
                {
                    // The event is sent before CreditJackpotData is updated, so listeners that
                    // read the invite data during the event still see the old values.
                    TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditInviteInfoFetched, data.data);
                    DataClassHandler<CreditJackpotData>.data.UpdateInviteData(data);
                }
            }
        }
        #endregion

        //通用接口
        #region //注册绑定游戏存储的变量
        public void StoreUserData(string key, string value, Action<CreditHttpPortData.Store_Data.DataReceive> handler)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                return;

            // A generic key/value store tied to the user; the handler receives the raw response.
            m_HttpHandler.StoreUserData(DataClassHandler<CreditLocalData>.data.userId, key, value, handler);
        }

        public void RetrieveUserData(string key, Action<CreditHttpPortData.Retrieve_Data.DataReceive> handler)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                return;

            m_HttpHandler.RetrieveUserData(DataClassHandler<CreditLocalData>.data.userId, key, handler);
        }
        #endregion

        #region //现金劵 
        public void GetCashConponActivityInfo(string activity_id, Action<CreditHttpPortData.GetCashConponActivityInfo.DataReceive> result = null)
        {
			// Passes the data on code 0 and null otherwise. Clearing result inside the closure
			// means a repeat call of the lambda cannot call the callback twice.
			m_HttpHandler.GetCashConponActivityInfo(activity_id, (CreditHttpPortData.GetCashConponActivityInfo.DataReceive data) =>
            {
                if (data != null && data.code == 0)
                {
                    result?.Invoke(data);
                    result = null;
                }
                else
                {
					result?.Invoke(null);
                    result = null;
                }
            });
        }
        public void GetCashConponActivityTicket(string activity_id, string period_id, Action<CreditHttpPortData.GetCashConponActivityTicket.DataReceive> result = null)
        {
			// Same contract as the activity info call: data on code 0, null on any other outcome,
			// and at most one callback.
			m_HttpHandler.GetCashConponActivityTicket(activity_id, period_id, (CreditHttpPortData.GetCashConponActivityTicket.DataReceive data) =>
            {
                if (data != null && data.code == 0)
                {
                    result?.Invoke(data);
                    result = null;
                }
                else
                {
                    result?.Invoke(null);
                    result = null;
                }
            });
        }
        /// <summary>
        /// The user id is a parameter here, not the stored userId, so no local-user check is made.
        /// </summary>
        public void GetCashConponRequest(string activity_id, string period_id, string user_id, string ticket_id, Action<CreditHttpPortData.GetCashConponRequest.DataReceive> result = null)
        {
			m_HttpHandler.GetCashConponRequest(activity_id, period_id, user_id, ticket_id, (CreditHttpPortData.GetCashConponRequest.DataReceive data) =>
            {
                if (data != null && data.code == 0)
                {
                    result?.Invoke(data);
                    result = null;
                }
                else
                {
                    result?.Invoke(null);
                    result = null;
                }
            });
        }
        /// <summary>
        /// show_used is passed through as a string; the callback gets data only on code 0.
        /// </summary>
        public void GetCashConponRefer(string user_id, string show_used, Action<CreditHttpPortData.GetCashConponRefer.DataReceive> result = null)
        {
			m_HttpHandler.GetCashConponRefer(user_id, show_used, (CreditHttpPortData.GetCashConponRefer.DataReceive data) =>
            {
                if (data != null && data.code == 0)
                {
                    result?.Invoke(data);
                    result = null;
                }
                else
                {
                    result?.Invoke(null);
                    result = null;
                }
            });
        }
        public void GetCashConponWithdraw(string user_id, string real_name, string id_card, string pay_remark, string ticket_record_id, Action<CreditHttpPortData.GetCashConponWithdraw.DataReceive> result = null)
        {
			m_HttpHandler.GetCashConponWithdraw(user_id, real_name, id_card, pay_remark, ticket_record_id, (CreditHttpPortData.GetCashConponWithdraw.DataReceive data) =>
            {
                // Only null is filtered. Any non-null response reaches the callback whatever its
                // code, so the caller must check data.code.
                if (data != null)
                {
                    result?.Invoke(data);
                    result = null;
                }
                else
                {
                    result?.Invoke(null);
                    result = null;
                }
            });
        }
		#endregion
	}
}
