/*
 * Panel with tabs for small and large withdraw coupons. Each button is wired by reflection to a
 * public method named OnClick plus the button's GameObject name. The panel forwards init, open,
 * close and tab switches to every WithdrawGroup. The small tab is selected on init, and the
 * activity entry shows only on that tab when the server handler allows it.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;

namespace SydaTia.Game
{
	public class PreRedeemWithdrawPanel : AbstractAnimPanel 
	{
		[SerializeField] private Button[]				m_Btns;
		[SerializeField] private Text[]					m_TxtWithdraw;
		[SerializeField] private Text					m_TxtWithdrawIntro;
		[SerializeField] private GameObject[]			m_ObjWithdraw;
		[SerializeField] private GameObject				m_ObjActivity;
	
		[SerializeField] private WithdrawGroup[]	    m_WithdrawGroup;

		private WithdrawType							m_WithdrawType = WithdrawType.NormalWithdraw;

		protected override void OnUIInit()
		{
			base.OnUIInit();

			foreach (var btn in m_Btns)
			{
				// A button object named BtnClose calls OnClickBtnClose. A name with no matching
				// public method gives null, and that click does nothing, so renaming either side
				// breaks the link without an error.
				MethodInfo method = GetType().GetMethod("OnClick" + btn.gameObject.name);
				btn.onClick.AddListener(() =>
				{
					if (method != null)
					{
						method.Invoke(this, null);
					}
				});
			}

			for (int i = 0; i < m_WithdrawGroup.Length; i++)
			{
				m_WithdrawGroup[i].OnInit();
			}  

            // Runs after the groups' OnInit, so they are ready when SwitchWithdrawType reaches
            // them.
            SetWithdraw(WithdrawType.PettyWithdraw);    
		}

		protected override void OnOpen()
		{
			base.OnOpen();

			// These arrays are indexed by WithdrawType's integer value, so their inspector order
			// must follow the enum's order.
			m_TxtWithdraw[(int)WithdrawType.PettyWithdraw].text = string.Format("小额提现券({0})", PreRedeemDataMgr.GetPreRedeemTicketData().m_LstCarryCash.Count);
			m_TxtWithdraw[(int)WithdrawType.NormalWithdraw].text = "大额提现券(0)";


			for (int i = 0; i < m_WithdrawGroup.Length; i++)
			{
				m_WithdrawGroup[i].OnOpen();
			}  
		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			// The panel closes itself only once the hide animation has finished.
			CloseSelfPanel();
		}

		protected override void OnClose()
		{
            for (int i = 0; i < m_WithdrawGroup.Length; i++)
			{
				m_WithdrawGroup[i].OnClose();
			}  

			base.OnClose();
		}

		public void SetImage(Image img, string name, bool setNativeSize = false) 
		{
			if (string.IsNullOrEmpty(name)) 
			{
				// An empty name makes the image fully transparent.
				img.color = new Color(1f, 1f, 1f, 0);
			}
		}

		public void OnClickBtnClose() 
		{
			HideSelfWithAnim();
		}

		public void OnClickBtnIntro() 
		{			
			Application.OpenURL("http://promo.example/links/happy_pig/RedBox.html");
		}

		public void OnClickBtnBigWithdraw() 
		{
			SetWithdraw(WithdrawType.NormalWithdraw);
		}

		public void OnClickBtnPettyWithdraw() 
		{
			SetWithdraw(WithdrawType.PettyWithdraw);
		}

		public void OnClickBtnActivity() 
		{
			TMonoSingleton<UIMgr>.S.OpenTopPanel<PreRedeemUIID>(PreRedeemUIID.PreRedeemPanel, null);
			OnClickBtnClose();
		}

		private void SetWithdraw(WithdrawType withdrawType)
        {
            m_WithdrawType = withdrawType;

            m_ObjWithdraw[(int)WithdrawType.PettyWithdraw].SetActive(m_WithdrawType == WithdrawType.PettyWithdraw);
            // Any type other than PettyWithdraw shows the large-coupon object.
            m_ObjWithdraw[(int)WithdrawType.NormalWithdraw].SetActive(m_WithdrawType != WithdrawType.PettyWithdraw);
			m_TxtWithdrawIntro.text = m_WithdrawType == WithdrawType.PettyWithdraw ? "小额提现券使用说明" : "大额提现券使用说明";
			
			for (int i = 0; i < m_WithdrawGroup.Length; i++)
			{
				m_WithdrawGroup[i].SwitchWithdrawType(m_WithdrawType);
			}   

            bool isOpenActivityEnter = TSingleton<PreRedeemServerHandler>.S.IsOpenActivityEnter();

            // The activity entry needs both the server handler's permission and the small tab to
            // be active.
            m_ObjActivity.gameObject.SetActive(isOpenActivityEnter && withdrawType == WithdrawType.PettyWithdraw);
		}

		public override BackKeyCodeResult OnBackKeyDown()
		{
			HideSelfWithAnim();
			// The back key is consumed here and does not pass to other handlers.
			return BackKeyCodeResult.PROCESS_AND_BLOCK;
		}
	}
}
