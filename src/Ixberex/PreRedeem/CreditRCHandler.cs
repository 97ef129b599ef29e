namespace Ixberex
{
    /// <summary>
    /// Base of the remote config handlers; keeps the channel it was started with.
    /// </summary>
    public class CreditRCHandler
    {
        protected string m_ChannelId = "all";

        public CreditRCHandler()
        {
        }

        public virtual void Init(string channelId)
        {
            m_ChannelId = channelId;
        }
    }
}
