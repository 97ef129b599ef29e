/*
 * Reward tip for a small-cash coupon fragment. Init reads a reward id and a close callback from
 * args, looks the reward up in remote config, fills the icon and text from pre-redeem reward data,
 * and shows a bottom ad. The double button plays a rewarded ad, and its callback grants a fragment
 * and then closes the tip. Closing hides the ad, runs the callback once and recycles the tip.
 * While the double button is visible, the close button stays locked during a countdown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ixberex;
using TaurusXAdSdk.Api;

namespace SydaTia.Game
{
    public class TipsPettyReward : TipsBase
    {
        [SerializeField]
        Button m_BtnCloseTemp;

        [SerializeField]
        Button m_BtnClose;

        [SerializeField]
        Button m_BtnDouble;

        [SerializeField]
        Image m_ImgIcons;

        [SerializeField]
        Text m_TxtSum;

        [SerializeField]
        Text m_TxtClose;

        [SerializeField]
        Text m_TxtDesc;
        
        [SerializeField]
        AdMixViewView m_AdView;
        
        /// <summary>
        /// Matched against m_RewardId in the remote config reward list.
        /// </summary>
        private int m_RewardId;

        /// <summary>
        /// Cleared after it is invoked, so a second close in the same Init does not run it again.
        /// </summary>
        private Action m_Action;
        
        protected override void Awake()
        {
            base.Awake();
            // Both close buttons share OnClickClose; listeners are added once in Awake, not on
            // every Init.
            m_BtnCloseTemp.onClick.AddListener(OnClickClose);
            
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnDouble.onClick.AddListener(() =>
            {
                CustomExtensions.PlayAd("petty_reward", isClickAd =>
                {
                    // The isClickAd value is not read; the grant and close follow whenever the ad
                    // callback runs.
                    GiveReward();
                    OnClickClose();
                }, "Reward0", "MainReward");
            });
            
            m_AdView.BindAdInterface("PreRedeemMixView");
        }

        public override void Init(TipsMsgPanel tipsMsgPanel, params object[] parm)
        {
            base.Init(tipsMsgPanel, parm);
            // Expected args are: [0] TipsType, [1] a boxed int reward id and [2] an Action or
            // null. A wrong type in the first two slots throws on the cast.
            m_RewardId = (int)parm[1];

            m_Action = (Action)parm[2];

            var reward = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.PreRedeemRCConf.m_LstRcReward.Find(t =>
            {
                return t.m_RewardId == m_RewardId;
            });

            if (reward != null)
            {
                var rewardItemData = PreRedeemDataMgr.GetPreRedeemRewardData().GetRewardItemData(reward.m_OrderNo);
                TSingleton<CacheImageMgr>.S.SetCashCouponIcon(m_ImgIcons, rewardItemData.m_Value.ToString());
                m_TxtDesc.text = string.Format("恭喜获得{0}元小额提现券碎片", rewardItemData.m_Value);
                m_TxtSum.text = string.Format("已有该碎片:<color=#ff0000ff>{0}</color>", rewardItemData.m_CurClipSum);
                m_AdView.ShowAd(0, -70, AdPosition.Bottom);
                HandleCloseBtn();
            }
            else
            {
                // When the id is not in config, the tip closes at once, but the callback still
                // runs.
                OnClickClose();
            }
        }

        /// <summary>
        /// Timer handle; -1 means no countdown is pending.
        /// </summary>
        private int m_CloseTimer = -1;
        /// <summary>
        /// Starting value of the close countdown, also passed to Post2Really as its last argument.
        /// </summary>
        private int m_CloseDuration = 3;
        
        void GiveReward()
        {
            // Same lookup as in Init, repeated when the reward is granted.
            var reward = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.PreRedeemRCConf.m_LstRcReward.Find(t =>
            {
                return t.m_RewardId == m_RewardId;
            });

            // Only a Coin reward adds a fragment; other types give nothing here.
            if (reward.m_RewardType == (int)WheelRewardType.Coin)
            {
                PreRedeemDataMgr.GetPreRedeemRewardData().AddCurClipSum(reward.m_OrderNo);
            }
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            // The ad-click listener is present only while the tip is enabled; OnDisable removes
            // it.
            TSingleton<EventSystem>.S.Register(SDKEventID.OnMixViewViewClicked, OnClick);
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            // Stops a countdown still running when the tip is disabled, so OnCloseTick does not
            // touch a recycled tip.
            if (m_CloseTimer > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(m_CloseTimer);
                m_CloseTimer = -1;
            }
            
            TSingleton<EventSystem>.S.UnRegister(SDKEventID.OnMixViewViewClicked, OnClick);
        }
        
        private void OnClick(int key, params object[] param)
        {
            // Ad clicks do nothing while the top panel lookup returns 400023.
            if (TMonoSingleton<UIMgr>.S.FindTopPanel<int>(null, true) == 400023)
            {
                return;
            }
            
            // 有时候会广告未完成，但点击广告区域导致gift关闭时候performClick会执行的问题
            if (m_AdView != null)
            {
                m_AdView.HideAd();
            }
        }

        void OnClickClose()
        {
         // 有时候会广告未完成，但点击广告区域导致gift关闭时候performClick会执行的问题
            if (m_AdView != null)
            {
                m_AdView.HideAd();
            }
            
            if (m_Action != null)
            {
                m_Action.Invoke();
                m_Action = null;        
            }
            RecycleSelf();
        }

        void HandleCloseBtn()
        {
            // If no double button is visible, close is usable at once and shows X; otherwise it
            // stays locked until the countdown ends.
            m_BtnClose.interactable = !m_BtnDouble.gameObject.activeSelf;
            if (!m_BtnClose.interactable)
            {
                // Cancels any earlier countdown before starting a new one, so two timers never
                // share one label.
                if (m_CloseTimer > 0)
                {
                    TMonoSingleton<Timer>.S.Cancel(m_CloseTimer);
                    m_CloseTimer = -1;
                }

                m_CloseTimer = Timer.S.Post2Really(OnCloseTick, 1, m_CloseDuration);
                m_TxtClose.text = m_CloseDuration.ToString();
            }
            else
            {
                m_TxtClose.text = "X";
            }
            
            m_BtnCloseTemp.gameObject.SetActive(false);
            // m_BtnCloseTemp is hidden and shown again after CallWithDelay with 10.
            this.CallWithDelay(() =>
            {
                m_BtnCloseTemp.gameObject.SetActive(true);
            }, 10);
        }

        void OnCloseTick(int count)
        {
            // With a duration of 3, a count of 1 shows 2 and a count of 3 or more clamps to 0,
            // which unlocks close and stops the timer.
            var seconds = Mathf.Max(0, m_CloseDuration - count);
            if (seconds <= 0)
            {
                m_TxtClose.text = "X";
                m_BtnClose.interactable = true;
                
                TMonoSingleton<Timer>.S.Cancel(m_CloseTimer);
                m_CloseTimer = -1;
                return;
            }

            m_TxtClose.text = seconds.ToString();
        }
    }
}
