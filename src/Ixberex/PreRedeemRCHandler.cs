/*
 * Fetches the small-redeem remote config for a channel and offers lookups over it. Init runs the
 * base setup and then starts an asynchronous request. Until that request succeeds, PreRedeemRCConf
 * holds the defaults from PreRedeemRcConf's constructor and IsHasData stays false. On success the
 * parsed config replaces the defaults and any RandomProp wheel slot is resolved; only then is the
 * flag set and DataPullEnd sent, so listeners see resolved data.
 */
using System.Collections.Generic;
using Proyecto26;
using UnityEngine;
using LitJson;


namespace Ixberex
{
    /// <summary>
    /// 小额提现RC管理类
    /// </summary>
    public class PreRedeemRCHandler : CreditRCHandler
    {
        /// <summary>
        /// Remote config key; the constructor overwrites this default with the key it is given.
        /// </summary>
        private string m_Key = "preredeem_key";

        private PreRedeemRcConf m_preRedeemRcConf = new PreRedeemRcConf();//新版购买界面配置
        private bool m_IsHasData = false;

        public bool IsHasData { get { return m_IsHasData; } }

        public PreRedeemRcConf PreRedeemRCConf { get { return m_preRedeemRcConf; } }

        public PreRedeemRCHandler(string key)
        {
            m_Key = key;
        }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchActivity(channelId);
        }

        void FetchActivity(string channelId = "all")
        {
            // CreditRemoteConfMgr builds the request from the key and channel. Failures at every
            // stage are only logged, and the current config and IsHasData are left unchanged.
            RestClient.Request(TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get(m_Key, channelId))
            .Then(
                response =>
                {
                    // A 200 response whose success flag is false is dropped without any log.
                    if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
                    {
                        var responseEntity = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                        if (responseEntity != null && responseEntity.success)
                        {
                            // The payload's data.v field is itself JSON, so it is parsed a second
                            // time into a new config, which replaces the whole object.
                            m_preRedeemRcConf = JsonMapper.ToObject<PreRedeemRcConf>(responseEntity.data.v);
                            HandleRandomProp();
                            m_IsHasData = true;
                            EventSystem.S.Send(SydaTia.Game.PreRedeemEventId.DataPullEnd);
                        }
                    }
                    else
                    {
                        Debug.LogError(response.StatusCode + " >>> " + response.Error);
                    }
                },
                reject => { Debug.LogError(reject.Message); })
            .Catch((e) =>
            {
                Debug.LogError(e);
            });
        }

        /// <summary>
        /// 根据奖励 ID获取服务器配表
        /// </summary>
        /// <returns></returns>
        public PreRedeemRcReward GetRcReward(int rewardid)
        {
            // Returns the first reward with a matching id, or null when none matches.
            foreach (var reward in PreRedeemRCConf.m_LstRcReward)
            {
                if (reward.m_RewardId == rewardid)
                {
                    return reward;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据任务ID获取服务器配表
        /// </summary>
        /// <returns></returns>
        public PreRedeemRcTask GetRcTask(int idKey)
        {
            // Returns the first task with a matching id key, or null when none matches.
            foreach (var task in PreRedeemRCConf.m_LstRcTask)
            {
                if (task.m_IdKey == idKey)
                {
                    return task;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据轮盘类型获取对应ID列表
        /// </summary>
        /// <returns></returns>
        public List<int> GetRcWheelNodeIdData(WheelRewardType wheelRewardType)
        {
            List<int> lst = new List<int>();
            // Walks the wheel slots in list order and keeps the ids of slots whose reward has the
            // requested type; slots whose reward id is unknown are skipped. With the default
            // config, Coin gives [0,1,3,4,5,7] and Gift gives [6].
            for (int i = 0; i < PreRedeemRCConf.m_lstRcWheelData.Count; i++)
            {
                int rewardId = PreRedeemRCConf.m_lstRcWheelData[i].m_RewardId;
                PreRedeemRcReward reward = PreRedeemRCConf.m_LstRcReward.Find((t) => t.m_RewardId == rewardId);
                if (reward == null)
                {
                    continue;
                }
                if (reward.m_RewardType == (int)wheelRewardType)
                {
                    lst.Add(PreRedeemRCConf.m_lstRcWheelData[i].m_Id);
                }
            }
            // An empty result is logged but still returned, so callers must handle an empty list.
            if (lst.Count == 0)
            {
                Log.e("lst.Count == 0  wheelRewardType =" + wheelRewardType);
            }
            return lst;
        }

        /// <summary>
        /// 根据轮盘类型获取对应ID列表
        /// </summary>
        /// <returns></returns>
        public List<int> GetRcWheelNodePropIdData()
        {
            List<int> lst = new List<int>();
            for (int i = 0; i < PreRedeemRCConf.m_lstRcWheelData.Count; i++)
            {
                int rewardId = PreRedeemRCConf.m_lstRcWheelData[i].m_RewardId;
                PreRedeemRcReward reward = PreRedeemRCConf.m_LstRcReward.Find((t) => t.m_RewardId == rewardId);
                if (reward == null)
                {
                    continue;
                }
                // Prop, RCPropChange and RCPropClear slots count as prop slots, but an unresolved
                // RandomProp slot does not. The default config is never passed through
                // HandleRandomProp, so for it this returns an empty list.
                if (reward.m_RewardType == (int)WheelRewardType.Prop || reward.m_RewardType == (int)WheelRewardType.RCPropChange || reward.m_RewardType == (int)WheelRewardType.RCPropClear)
                {
                    lst.Add(PreRedeemRCConf.m_lstRcWheelData[i].m_Id);
                }
            }
            return lst;
        }

        /// <summary>
        /// (动态奖项)
        /// </summary>
        void HandleRandomProp()
        {
            // Rewrites each wheel slot whose reward is RandomProp in place. One of the three prop
            // types is drawn, and the slot takes the id of the first reward of that type, so the
            // choice holds for as long as this config is kept.
            for (int i = 0; i < PreRedeemRCConf.m_lstRcWheelData.Count; i++)
            {
                PreRedeemRcReward reward = PreRedeemRCConf.m_LstRcReward.Find((t) => t.m_RewardId == PreRedeemRCConf.m_lstRcWheelData[i].m_RewardId);
                if (reward != null && reward.m_RewardType == (int)WheelRewardType.RandomProp)
                {
                    List<int> lst = new List<int>();
                    lst.Add((int)WheelRewardType.RCPropChange);
                    lst.Add((int)WheelRewardType.RCPropClear);
                    lst.Add((int)WheelRewardType.Prop);
                    int rewardType = lst[RandomHelper.Range(0, lst.Count)];
                    PreRedeemRcReward rewardProp = PreRedeemRCConf.m_LstRcReward.Find((t) => t.m_RewardType == rewardType);
                    PreRedeemRCConf.m_lstRcWheelData[i].m_RewardId = rewardProp.m_RewardId;
                }
            }
        }
    }
}
