namespace Ixberex
{
    /// <summary>
    /// Reward type of a wheel slot (PreRedeemRcReward.m_RewardType).
    /// </summary>
    public enum WheelRewardType
    {
        Coin = 1,           // 小额提现券碎片
        Gift = 2,           // 礼包
        Prop = 3,           // 道具--刷新
        RCPropClear = 4,    // 道具--消除
        RCPropChange = 5,   // 道具--交换
        RandomProp = 6,     // 随机道具
        Refresh = Prop,
        Clear = RCPropClear,
        Change = RCPropChange,
    }
}
