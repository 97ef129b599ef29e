using System;
using System.Collections.Generic;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Ixberex.CreditHttpPortData;

public class CreditTests : GameTest
{
    /// <summary>
    /// Every call reads the shared singleton, so state carries over between the steps of a test.
    /// </summary>
    static CreditServerMgr Mgr => TSingleton<CreditServerMgr>.S;

    /// <summary>
    /// A null path keeps the current data directory, so the next launch finds the user saved
    /// before. A new path starts with no local data, and the tests treat that as a separate device.
    /// </summary>
    static void Launch(string path = null)
    {
        Step();
        Restart();
        // Set before Init so the manager reads its local data from the chosen directory.
        Application.persistentDataPath = path ?? Application.persistentDataPath;
        Mgr.Init();
        DataClassHandler<CreditLocalData>.EnableAutoSave();
    }

    static void SignUp(string path = null)
    {
        Launch(path);
        Mgr.InitUserInfo(null);
    }

    /// <summary>
    /// Collects the arguments of every send of id for the rest of the test, so it counts how often
    /// an event fired.
    /// </summary>
    static List<object[]> On(CreditEventID id)
    {
        var list = new List<object[]>();
        EventSystem.S.Register(id, (k, a) => list.Add(a));
        return list;
    }

    static void PopupPrefab<T>(string name) where T : CreditCommonPopPanel
    {
        GameObject go = NewPrefab(name);
        // Popup panels read their message from m_TxtMsg and close through m_BtnOk, so both are
        // wired before the prefab is registered.
        Wire(Wire(go.AddComponent<T>(), "m_TxtMsg", Child<Text>(go)), "m_BtnOk", Child<Button>(go));
        Register("UI/" + name, go);
        UIDataModule.RegisterAllPanel();
    }

    static string Shown<T>() where T : CreditCommonPopPanel => Get<Text>(Panel<T>(), "m_TxtMsg").text;

    bool Logged(string text) => Logs.Exists(l => l.Contains(text));

    [Fact]
    public void GuestSignUpThenAFreshStartOnlyRefreshesTheProfile()
    {
        Launch();
        var fetched = On(CreditEventID.OnCreditUserInfoFetched);
        Mgr.InitUserInfo(null);
        // The first guest gets id 100001, nickname "Guest" plus the id, and zero coins.
        Assert.Equal(("100001", "Guest100001", "0"), (User.userId, User.nickname, User.strPt));
        Assert.Single(fetched);
        // Only the local count changes here; the refresh below brings back the server's "0".
        User.SetPtCount(7);
        Launch();
        fetched = On(CreditEventID.OnCreditUserInfoFetched);
        // An existing user keeps its id even when a WeChat code is passed, and the profile event
        // fires once.
        Mgr.InitUserInfo("wx_ignored");
        Assert.Equal(("100001", "0"), (User.userId, User.strPt));
        Assert.Single(fetched);
    }

    [Fact]
    public void WechatSignUpAndItsFallbackToGuestOnARefusedCode()
    {
        string phone = Application.persistentDataPath;
        Launch();
        Mgr.InitUserInfo("wx_code");
        Assert.Equal(("100001", "WeChat100001"), (User.userId, User.nickname));
        // A fresh directory with a refused code falls back to a new guest, 100002, and logs the
        // bind failure.
        Launch(phone + "b");
        Mgr.InitUserInfo("bad_code");
        Assert.Equal(("100002", "Guest100002"), (User.userId, User.nickname));
        Assert.True(Logged("微信绑定失败"));
        // After binding, the same code on yet another directory returns the bound guest rather
        // than a new user.
        Mgr.BindUserWechat(CreditHttpConfig.wxAppid, "wx_bound");
        Launch(phone + "c");
        Mgr.InitUserInfo("wx_bound");
        Assert.Equal("100002", User.userId);
    }

    [Fact]
    public void MissionSubmitAddsCoinsAndItsDoubleAddsOnceWithTheBonusPanel()
    {
        PopupPrefab<GetBonusPanel>("GetBonusPanel");
        SignUp();
        var verified = On(CreditEventID.OnCreditMissionVerified);
        var doubled = On(CreditEventID.OnCreditMissionDoubled);
        Mgr.MissionSubmit("level_1", 50);
        var rec = (Mission_Submit.SubData)verified[0][0];
        Assert.Equal("50", User.strPt);
        // Doubling the same record twice adds only once: 50 becomes 100, one doubled event, and
        // the bonus panel shows the new total.
        Mgr.MissionSubmitMultple("level_1", rec.record_id);
        Mgr.MissionSubmitMultple("level_1", rec.record_id);
        Assert.Equal("100", User.strPt);
        Assert.Single(doubled);
        Assert.Equal("100", Shown<GetBonusPanel>());

        Mission_Submit.SubData got = null;
        long extra = 0;
        Mgr.MissionSubmit("level_2", s => got = s, 30, 10, 2);
        // The second submit adds 50 and the tripled call adds 100, taking the total from 100 to
        // 250.
        Mgr.MissionSubmitMultple("level_2", got.record_id, m => extra = m.coin_delta, 3);
        Assert.Equal(("250", 50L, 100L), (User.strPt, got.coin_delta, extra));
    }

    [Fact]
    public void AFailedSubmitGoesToCreditTaskMgrAndAdvancesAFinishedClassicLevel()
    {
        SignUp();
        var cm = new GameObject("Classic").AddComponent<ClassicModeMgr>();
        cm.IsCommitLevelCompleteBonusMissionToServer = cm.IsLevelComplete = true;
        bool called = false;
        // A failed submit never reaches the success callback. With both flags set, the classic
        // manager still advances one level per failed submit, 1 then 2.
        Mgr.MissionSubmit("first_bonus", s => called = true, 0, 10);
        Assert.Equal(1, cm.CurrentLevel);
        Mgr.MissionSubmit("first_bonus", 0, 10);
        Assert.Equal(2, cm.CurrentLevel);
        Assert.False(called);
        Assert.Equal(2, Logs.FindAll(l => l.Contains("mission failed: first_bonus code = 3")).Count);
        Assert.Equal("0", User.strPt);
    }

    [Fact]
    public void MissionQueriesCountTheSubmits()
    {
        SignUp();
        Mgr.MissionSubmit("ad", 5);
        Mgr.MissionSubmit("ad", 5);
        var info = On(CreditEventID.OnCreditMissionInfoFetched);
        var total = On(CreditEventID.OnCreditMissionCompletionQueried);
        Mgr.GetMissionInfo();
        Mgr.QueryCompletionRecordCount("ad");
        Mgr.QueryGlobalMissionCompletion();
        List<User_Ranking.SubData> top = null;
        Mgr.RequestUserRanking(5, r => top = r.data);
        // Two submits of 5 give a today count of 2, a completion total of 2, a local mission count
        // of 2, and a ranking coin total of 10.
        Assert.Equal(2, ((Get_Mission_Info.DataReceive)info[0][0]).data[0].today_count);
        Assert.Equal(2, total[0][0]);
        Assert.Equal(2, User.achievementData.missionCounts["ad"]);
        Assert.Equal(("100001", 10L), (top[0].id, top[0].coin));
    }

    [Fact]
    public void WithdrawAndExchangeTakeCoinsOrAreRefused()
    {
        SignUp();
        var progressed = On(CreditEventID.OnCreditWithdrawProgressed);
        Mgr.MissionSubmit("grant", 5000);
        Mgr.WithdrawRequest("withdraw_0_3", "张三", "110101199001011234");
        // Two requests leave 2000 of the 5000, and the record below shows one withdrawal.
        Mgr.WithdrawRequest("withdraw_0_3", "张三", "110101199001011234");
        Assert.Equal("2000", User.strPt);
        Mgr.GetWithdrawInfos();
        Assert.Equal(10000, User.withdrawData.todayRatio);
        Assert.Equal(1, User.withdrawData.missions.Find(m => m.id == "withdraw_0_3").times);
        // The request returns true, yet with only 2000 coins the balance stays unchanged.
        Assert.True(Mgr.RequestExchange("gift_phone_card_10", "a@b.cn"));
        Assert.Equal("2000", User.strPt);
        // 2000 plus 98000 makes 100000, and the exchange then takes all of it.
        Mgr.MissionSubmit("grant", 98000);
        Mgr.RequestExchange("gift_phone_card_10", "a@b.cn");
        Assert.Equal("0", User.strPt);
        Assert.Equal(2, progressed.Count);
    }

    [Fact]
    public void AnInviteIsBoundOnceAndRefusedTwice()
    {
        string inviterPhone = Application.persistentDataPath;
        SignUp();
        string code = User.inviteCode;
        SignUp(inviterPhone + "b");
        var award = On(CreditEventID.OnCreditInviteAward);
        // Only the first bind pays 1000 to the invitee. The second logs the old-user refusal and
        // sends no award event.
        Mgr.BindInviteCode(code);
        Mgr.BindInviteCode(code);
        Assert.Equal("1000", User.strPt);
        Assert.Single(award);
        Assert.True(Logged("成功受邀,奖励1000金币") && Logged("你已经是老用户了"));
        // Back in the inviter's directory, the inviter also holds 1000 and one invite is counted.
        SignUp(inviterPhone);
        Mgr.GetInviteRecord();
        Assert.Equal(("1000", 1), (User.strPt, DataClassHandler<CreditJackpotData>.data.inviteCount));
    }

    [Fact]
    public void AStoredValueIsReadBackAndAFailedTransportStillCallsBack()
    {
        SignUp();
        string value = null;
        int code = 0;
        Mgr.StoreUserData("level", "12", r => { });
        Mgr.RetrieveUserData("level", r => value = r.data.value);
        Assert.Equal("12", value);
        // With the transport gone, the callback still runs, with a non-zero code instead of data.
        Server.Dispose();
        Mgr.RetrieveUserData("level", r => code = r.code);
        Assert.NotEqual(0, code);
    }

    [Fact]
    public void ServerTimeIsAppliedToHttpTime()
    {
        // One day ahead of local time; the range allows two seconds either way for the time the
        // calls take.
        Server.TimeOffset = 86400;
        Mgr.Init();
        Mgr.GetServerTime();
        Assert.True(HttpTime.S.m_IsServerTime);
        Assert.InRange(HttpTime.S.SUtcTimeStamps - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 86398, 86402);
    }

    [Fact]
    public void AnOutdatedClientGetsThePopup()
    {
        PopupPrefab<CreditCommonPopPanel>("CreditCommonPopPanel");
        SignUp();
        // A server minimum above the client's version brings up the common popup naming the
        // required version.
        Server.MinClientVersion = "9.0";
        Mgr.GetUserInfo();
        Assert.Contains("9.0", Shown<CreditCommonPopPanel>());
    }
}
