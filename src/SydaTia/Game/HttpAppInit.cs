/*
 * Brings up the credit services once on Start, in a fixed order. Server-manager Init comes first;
 * the user-info, withdraw-info and remote-config requests come last. LateUpdate then keeps the
 * server clock fresh.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// This object persists across scene loads. Start creates and starts the game's services, and
    /// LateUpdate pulls the server time again every m_TimeInterval seconds.
    /// </summary>
    public class HttpAppInit : MonoBehaviour
    {
        /// <summary>
        /// Compared against unscaled time, so changing Time.timeScale neither speeds up nor stops
        /// the refresh.
        /// </summary>
        int m_TimeInterval = 60;
        float m_ElapsedTime = 0;
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            TSingleton<CreditServerMgr>.S.Init();
            DataClassHandler<CreditLocalData>.EnableAutoSave();
            DataClassHandler<CreditJackpotData>.EnableAutoSave();
            new PreRedeemDataMgr();
            UIDataModule.RegisterAllPanel();
            TSingleton<PreRedeemModuleMgr>.S.Init();
            TMonoSingleton<UIMessageController>.S.Init();
            // Requests server time right away, so HttpTime can get a server stamp before the first
            // interval passes.
            TSingleton<HttpRequest>.S.InitDataPull();
            TSingleton<CreditServerMgr>.S.InitUserInfo(null);
            TSingleton<CreditServerMgr>.S.GetWithdrawInfos();
            TSingleton<CreditRemoteConfMgr>.S.Init("all");
        }

        void LateUpdate()
        {
            m_ElapsedTime += Time.unscaledDeltaTime;
            if (m_ElapsedTime >= m_TimeInterval)
            {
                // Reset to zero rather than reduced by the interval, so the overshoot is dropped:
                // 60.02 restarts at 0.
                m_ElapsedTime = 0;
                TSingleton<HttpRequest>.S.InitDataPull();
            }
        }
    }
}
