/*
 * Confirmation tip that scales in on Init and quits the application when OK is pressed. The back
 * button or the device back key scales it out and then recycles it. Each Init logs a "tips_back"
 * open event, and the quit path logs another one.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class TipsNetCheck : TipsBase
    {

        [SerializeField]
        Transform m_TrsScale;

        [SerializeField]
        Button m_BtnOK;

        [SerializeField]
        Button m_BtnBack;
        
        protected override void Awake()
        {
            base.Awake();
            // Listeners are added in Awake, which Unity runs once per object, so a reused pooled
            // tip does not stack handlers.
            m_BtnOK.onClick.AddListener(() =>
            {
                Application.Quit();
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("tips_back", "quit_app");
            });

            m_BtnBack.onClick.AddListener(() =>
            {
                CloseSelf();
            });
        }

        public override void Init(TipsMsgPanel tipsMsgPanel, params object[] parm)
        {
            base.Init(tipsMsgPanel, parm);
            SetScaleChange(m_TrsScale, 0, 1, null);

            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("tips_back", "open");

            // Registered on every Init and unregistered in CloseSelf, or in OnDisable when the
            // panel recycles the tip directly.
            TSingleton<EventSystem>.S.Register(EngineEventID.BackKeyDown, OnBackKeyDownEvent);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            TSingleton<EventSystem>.S.UnRegister(EngineEventID.BackKeyDown, OnBackKeyDownEvent);
        }

        private void OnBackKeyDownEvent(int key, params object[] parms)
        {
            CloseSelf();
        }

        void CloseSelf()
        {
            // Unregistered before the scale-out starts, so a second back key press during the
            // tween cannot start another close.
            TSingleton<EventSystem>.S.UnRegister(EngineEventID.BackKeyDown, OnBackKeyDownEvent);

            SetScaleChange(m_TrsScale, 1, 0, () =>
            {
                RecycleSelf();
            });
        }
    }
}
