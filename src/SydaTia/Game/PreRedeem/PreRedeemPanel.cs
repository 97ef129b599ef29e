using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	/// <summary>
	/// The campaign panel: hosts the PreRedeemBase groups (tickets, tasks) and forwards its
	/// lifecycle to each of them.
	/// </summary>
	public class PreRedeemPanel : AbstractAnimPanel
	{
		[SerializeField] private PreRedeemBase[]		m_Groups = new PreRedeemBase[0];
		[SerializeField] private Button					m_BtnClose;

		public PreRedeemRcPicture RCPicture
		{
			get { return TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.PreRedeemRCConf.m_CDNPicture; }
		}

		protected override void OnUIInit()
		{
			base.OnUIInit();

			if (m_BtnClose != null)
			{
				m_BtnClose.onClick.AddListener(HideSelfWithAnim);
			}

			for (int i = 0; i < m_Groups.Length; i++)
			{
				m_Groups[i].OnInit(this);
			}
		}

		protected override void OnOpen()
		{
			base.OnOpen();

			for (int i = 0; i < m_Groups.Length; i++)
			{
				m_Groups[i].OnOpen();
			}
		}

		protected override void OnClose()
		{
			for (int i = 0; i < m_Groups.Length; i++)
			{
				m_Groups[i].OnClose();
			}

			base.OnClose();
		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			CloseSelfPanel();
		}

		public override BackKeyCodeResult OnBackKeyDown()
		{
			HideSelfWithAnim();
			return BackKeyCodeResult.PROCESS_AND_BLOCK;
		}

		/// <summary>
		/// An empty name leaves the image transparent; otherwise the picture comes from the
		/// campaign CDN through the image cache.
		/// </summary>
		public void SetImage(Image img, string name, bool setNativeSize)
		{
			if (img == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(name))
			{
				img.color = new Color(1f, 1f, 1f, 0);
				return;
			}
			TSingleton<CacheImageMgr>.S.SetPreRedeemCDNIcon(img, name, setNativeSize);
		}
	}
}
