namespace SydaTia.Game
{
    public enum PreRedeemUIID
    {
        PreRedeemPanel = 11000,
        PreRedeemExchangePanel,
    }

    public enum PreRedeemEventId
    {
        DataPullEnd = 4000,     // 远程配置拉取完成
        DataTicketsPulEnd,      // 用户提现券拉取完成
        TaskCreat,
        TaskRefresh,
        TaskTargetSumAdd,       // 参数: PreRedeemTaskType
        TicketCreat,
        TicketRefresh,
        WheelTimesChange,
    }

    /// <summary>
    /// Task type ids of TDPreRedeemTask (PreRedeemRcTask.m_IdTaskType).
    /// </summary>
    public enum PreRedeemTaskType
    {
        Video = 1,  // 观看视频
    }

    public enum RewardType
    {
        None,
        ByLocal,
        ByServer,
    }
}
