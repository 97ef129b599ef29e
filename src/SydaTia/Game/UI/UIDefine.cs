using System;
using Ixberex;

namespace SydaTia.Game
{
    public enum UIID
    {
        WithdrawConfirmPanel = 10000,
        WithdrawSuccessPanel,
        GetBonusPanel,
        SettingPanel,
        TipsMsgPanel,
        UIClipPanel,
        GuideMaskPanel,
    }

    /// <summary>
    /// Tab order of PreRedeemWithdrawPanel: the values index its withdraw objects.
    /// </summary>
    public enum WithdrawType
    {
        PettyWithdraw = 0,
        NormalWithdraw = 1,
    }

    /// <summary>
    /// One per tip class; the name is also the tip's prefab name (see TipsMgr.GetNameByType).
    /// </summary>
    public enum TipsType
    {
        TipsTxtBottom,
        TipsWaitting,
        TipsNetCheck,
        TipsPettyReward,
        TipsPropReward,
    }

    /// <summary>
    /// Registers each game panel with its prefab "UI/&lt;PanelClassName&gt;"; the ids carry the class names.
    /// </summary>
    public static class UIDataModule
    {
        public static void RegisterAllPanel()
        {
            foreach (UIID id in Enum.GetValues(typeof(UIID)))
            {
                UIMgr.RegisterPanel(id, "UI/" + id);
            }

            UIMgr.RegisterPanel(CreditUI.CreditCommonPopPanel, "UI/" + CreditUI.CreditCommonPopPanel);
        }
    }
}

namespace Ixberex
{
    public enum CreditUI
    {
        CreditCommonPopPanel = 12000,
    }
}
