/*
 * Reward tip for a single prop (Change, Refresh or Clear). Init reads the prop type and a close
 * callback from args, picks a matching sprite and shows a bottom ad. The double button plays a
 * rewarded ad, and its callback adds one of that prop to classic-mode data and closes the tip.
 * Closing hides the ad, runs the callback once and recycles the tip. While the double button is
 * visible, the close button stays locked during a countdown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ixberex;
using TaurusXAdSdk.Api;

namespace SydaTia.Game
{
    public class TipsPropReward : TipsBase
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
        /// Holds a prop type, not an id, and picks both the sprite and the granted prop.
        /// </summary>
        private WheelRewardType m_RewardId;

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
                CustomExtensions.PlayAd("prop_reward", isClickAd =>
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
            // Expected args are: [0] TipsType, [1] a boxed WheelRewardType and [2] an Action or
            // null. A wrong type in the first two slots throws on the cast.
            m_RewardId = (WheelRewardType)parm[1];

            m_Action = (Action)parm[2];

            var spriteName = "";
            // Any type other than these three falls through with no sprite name chosen.
            switch (m_RewardId)
            {
                case WheelRewardType.Change:
                    spriteName = "CashCoupon_Change";
                    break;
                
                case WheelRewardType.Refresh:
                    spriteName = "CashCoupon_Refresh";
                    break;
                
                case WheelRewardType.Clear:
                    spriteName = "CashCoupon_Clear";
                    break;
            }
            
            m_ImgIcons.sprite = TMonoSingleton<GameplayMgr>.S.ResLoader.FindSprite("PreredeemSpritesData", spriteName);
            // Resizes the image to the chosen sprite, since the prop icons are set without a fixed
            // layout size.
            m_ImgIcons.SetNativeSize();
            m_TxtDesc.text = "恭喜获得道具";
            // Cleared because a prop reward has no fragment count to show.
            m_TxtSum.text = "";
            
            m_AdView.ShowAd(0, -70, AdPosition.Bottom);
            HandleCloseBtn();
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
            // Each prop type adds exactly one to its own classic-mode count; any other type grants
            // nothing.
            switch (m_RewardId)
            {
                    case WheelRewardType.Change:
                        TSingleton<GameDataMgr>.S.GetClassicModeData().AddClickToChangePropCount(1);
                        break;
                    
                    case WheelRewardType.Refresh:
                        TSingleton<GameDataMgr>.S.GetClassicModeData().AddRefreshPropCount(1);
                        break;
                    
                    case WheelRewardType.Clear:
                        TSingleton<GameDataMgr>.S.GetClassicModeData().AddClickClearPropCount(1);
                        break;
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
            // With a duration of 3, a count of 2 shows 1 and a count of 3 or more clamps to 0,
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
