/*
 * Drives a settings panel: three link buttons open external agreement and FAQ pages, the close
 * button starts the animated hide, and a pair of sound buttons toggles audio. Listeners are wired
 * once in OnUIInit, while OnOpen re-syncs the sound buttons and version text each time the panel
 * shows. Once the hide completes, the panel closes itself.
 */
using UnityEngine;
using Ixberex;
using UnityEngine.UI;
namespace SydaTia.Game
{
	public class SettingPanel:AbstractAnimPanel
	{
		[SerializeField] private Button m_SoundOnBtn;
		[SerializeField] private Button m_SoundOffBtn;
		[SerializeField] private Button m_PrivacyBtn;
		[SerializeField] private Button m_QuestionBtn;
		[SerializeField] private Button m_ProtocalBtn;
		[SerializeField] private Button m_CloseBtn;
		[SerializeField] private Text m_VersionValue;
		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_PrivacyBtn.onClick.AddListener(()=>
			{
				Application.OpenURL(CreditHttpConfig.privacyAgreement);
			});

			m_CloseBtn.onClick.AddListener(HideSelfWithAnim);

			m_QuestionBtn.onClick.AddListener(()=>
			                                  
			                                  {
				Application.OpenURL(CreditHttpConfig.FAQ);						  
			});
			m_ProtocalBtn.onClick.AddListener(()=>
			{
				Application.OpenURL(CreditHttpConfig.userAgreement);
			});

			// The on button turns sound and music off together after playing the click sound, then
			// swaps visibility so only the off button shows.
			m_SoundOnBtn.onClick.AddListener(()=>
			{
				AudioMgr.S.PlaySoundShoot("default_Btn");
				AudioMgr.S.isSoundEnable=false;
				AudioMgr.S.isMusicEnable=false;
				// Visibility follows isSoundEnable alone; isMusicEnable is set alongside it but
				// never read here.
				m_SoundOnBtn.gameObject.SetActive(AudioMgr.S.isSoundEnable);
				m_SoundOffBtn.gameObject.SetActive(!AudioMgr.S.isSoundEnable);

			});

			m_SoundOffBtn.onClick.AddListener(()=>
			{
				AudioMgr.S.PlaySoundShoot("default_Btn");
				AudioMgr.S.isSoundEnable=true;
				AudioMgr.S.isMusicEnable=true;
				m_SoundOnBtn.gameObject.SetActive(AudioMgr.S.isSoundEnable);
				m_SoundOffBtn.gameObject.SetActive(!AudioMgr.S.isSoundEnable);

			});
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			// Syncing on every open keeps the buttons correct if audio state changed while the
			// panel was hidden.
			m_SoundOnBtn.gameObject.SetActive(AudioMgr.S.isSoundEnable);
			m_SoundOffBtn.gameObject.SetActive(!AudioMgr.S.isSoundEnable);
			m_VersionValue.text = Application.version;
		}
		/// <summary>
		/// Closing happens here rather than in the close handler, so the panel is closed only after
		/// its hide finishes.
		/// </summary>
		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			CloseSelfPanel();
		}

	}
}
