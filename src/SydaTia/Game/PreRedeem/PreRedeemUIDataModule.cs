/*
 * Registers the prefab paths of the two pre-redeem panels with UIMgr; this must run before either
 * id is opened.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class PreRedeemUIDataModule
    {
        public static void RegisterAllPanel()
        {
            UIMgr.RegisterPanel(PreRedeemUIID.PreRedeemPanel, "UI/PreRedeemPanel");
            UIMgr.RegisterPanel(PreRedeemUIID.PreRedeemExchangePanel, "UI/PreRedeemWithdrawPanel");
        }
    }
}
