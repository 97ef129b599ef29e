using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Shows the bonus given in args[0] in m_TxtMsg; OK closes.
    /// </summary>
    public class GetBonusPanel : CreditCommonPopPanel
    {
    }
}
