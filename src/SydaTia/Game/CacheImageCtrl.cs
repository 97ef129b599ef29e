/*
 * Keeps a Text showing the stored nickname, filling it once on Awake and again each time the
 * credit user-info-fetched event fires.
 */
using UnityEngine;
using Ixberex;
using UnityEngine.UI;
using DG.Tweening;

namespace SydaTia.Game
{
	public class CacheImageCtrl : MonoBehaviour 
	{
		private Image m_ImgHead;

		[SerializeField]
		private Text m_VxName;

		private void Awake()
		{
			if (m_ImgHead == null)
			{
				m_ImgHead = GetComponent<Image>();
			}

			// The matching UnRegister in OnDestroy takes a destroyed object off the event's
			// handler list.
			TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditUserInfoFetched, UpdateHeadImage);
			UpdateHeadImage(0, "");			
		}

		private void OnDestroy()
		{
			TSingleton<EventSystem>.S.UnRegister(CreditEventID.OnCreditUserInfoFetched, UpdateHeadImage);
		}

		private void UpdateHeadImage(int key, params object[] parm)
		{
			// m_VxName comes only from the inspector; when it is left empty, the event is received
			// and ignored.
			if (m_VxName != null)
			{
				m_VxName.text = DataClassHandler<CreditLocalData>.data.nickname;
			}
		}
	}
}
