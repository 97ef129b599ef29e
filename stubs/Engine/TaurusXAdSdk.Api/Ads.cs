// Stand-in for the TaurusX ad SDK (TaurusXAdSdk.Api): no ads are shown; what would be shown or hidden is logged.
using System;
using UnityEngine;

namespace TaurusXAdSdk.Api
{
    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdMixViewView : MonoBehaviour
    {
        private string m_AdUnitId;

        public void BindAdInterface(string adUnitId)
        {
            m_AdUnitId = adUnitId;
        }

        public void ShowAd(int x, int y, AdPosition position)
        {
            Debug.Log("Ad: show mix view " + m_AdUnitId + " at " + position + " (" + x + ", " + y + ")");
        }

        public void HideAd()
        {
            Debug.Log("Ad: hide mix view " + m_AdUnitId);
        }
    }

    public class RewardedVideoAd
    {
        private readonly string m_AdUnitId;

        public RewardedVideoAd(string adUnitId)
        {
            m_AdUnitId = adUnitId;
        }

        public void Show(Action<bool> onClosed)
        {
            Debug.Log("Ad: rewarded video " + m_AdUnitId + " watched");
            onClosed?.Invoke(true);
        }
    }
}
