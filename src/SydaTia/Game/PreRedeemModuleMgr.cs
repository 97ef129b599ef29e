/*
 * Singleton whose Init registers every pre-redeem UI panel through PreRedeemUIDataModule.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class PreRedeemModuleMgr : TSingleton<PreRedeemModuleMgr>
    {
        public void Init()
        {
            PreRedeemUIDataModule.RegisterAllPanel();
        }
    }
}
