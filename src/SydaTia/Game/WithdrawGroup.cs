/*
 * Base for one withdraw-panel section, tagged with a WithdrawType in the inspector. The panel
 * calls these virtual hooks, which do nothing unless a subclass overrides them.
 */
using UnityEngine;
using Ixberex;
using DG.Tweening;

namespace SydaTia.Game
{
	public class WithdrawGroup : MonoBehaviour 
	{
		[SerializeField] private WithdrawType		m_WithdrawType;
        public WithdrawType WithdrawType
        {
            get
            {
                return m_WithdrawType;
            }
        }

		public virtual void SwitchWithdrawType(WithdrawType type) 
		{}

        public virtual void OnInit()
        {}

        public virtual void OnOpen()
        {}

        public virtual void OnClose()
        {}
	}
}
