using Ixberex;
using SydaTia.Game;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstBootSignsUpAndPullsTheCampaignSecondOnlyRefreshes()
    {
        Boot();
        string userId = User.userId;
        Assert.False(string.IsNullOrEmpty(userId));
        Assert.True(TSingleton<HttpTime>.S.m_IsServerTime);
        Assert.True(TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.IsHasData);
        Assert.NotNull(TSingleton<PreRedeemServerHandler>.S.ActivityInfo);
        Assert.NotEmpty(PreRedeemDataMgr.GetPreRedeemRewardData().m_LstRewardItemData);
        Step(2);

        Restart();
        // Clearing the logs leaves only the second boot's output for the checks below.
        Logs.Clear();
        Boot();
        Assert.Equal(userId, User.userId);
        Assert.Contains(Logs, l => l.Contains("user " + userId));
        // The second boot reuses the stored user, so no empty-data initialisation may appear.
        Assert.DoesNotContain(Logs, l => l.Contains("InitWithEmptyData"));
    }
}
