using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CampaignTests : GameTest
{
    static PreRedeemRCHandler Rc => TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler;
    static PreRedeemRewardData Clips => PreRedeemDataMgr.GetPreRedeemRewardData();
    static List<CashCouponItem> Coupons => PreRedeemDataMgr.GetPreRedeemTicketData().m_LstCarryCash;
    static PreRedeemServerHandler Act => TSingleton<PreRedeemServerHandler>.S;
    /// <summary>
    /// Both helpers use the activity id "cash_coupon_1", which the first test asserts the fetched
    /// config carries. Grant asks the server handler for a coupon for the given ticket id on behalf
    /// of the current user.
    /// </summary>
    static void Pull() => Act.PullActivityInfo("cash_coupon_1");
    static void Grant(string ticket) => Act.GetCashConponRequest("cash_coupon_1", "1", User.userId, ticket, null);
    /// <summary>
    /// Counts log lines that mention the last fragment. The wheel test uses a rise in this count to
    /// show that a pick went to the server.
    /// </summary>
    int Asked() => Logs.Count(l => l.Contains("最后一个碎片"));

    /// <summary>
    /// kv alternates field name and value, so kv[0] names the field that kv[1] is written to, and
    /// kv must hold an even count. W returns t, so a component can be created, wired and passed on
    /// in one expression.
    /// </summary>
    static T W<T>(T t, params object[] kv)
    {
        for (int i = 0; i < kv.Length; i += 2)
            Wire(t, (string)kv[i], kv[i + 1]);
        return t;
    }

    static GameObject Obj(GameObject parent) => Child<Transform>(parent).gameObject;

    /// <summary>Moves the stand-in server's clock to its real time plus seconds and re-syncs the game clock.</summary>
    void Clock(long seconds)
    {
        Server.TimeOffset = seconds;
        TSingleton<CreditServerMgr>.S.GetServerTime();
    }

    /// <summary>
    /// Builds one task row and one ticket item under their groups and hands them to the groups as
    /// m_ItemBase templates; the groups fill their rows from these. The prefab is registered at
    /// UI/PreRedeemPanel before OpenTopPanel, and Panel then returns the opened instance.
    /// </summary>
    static PreRedeemPanel OpenCampaign()
    {
        var root = NewPrefab("PreRedeemPanel");
        var tasks = Child<PreRedeemTaskGroup>(root);
        var row = Child<PreRedeemTaskItem>(tasks.gameObject);
        GameObject r = row.gameObject;
        W(row, "m_BtnOk", Child<Button>(r), "m_TxtBtn", Child<Text>(r), "m_TxtBtnCD", Child<Text>(r), "m_TxtDesc", Child<Text>(r), "m_ObjBar", Obj(r));
        W(tasks, "m_ItemBase", row, "m_TrsParent", Child<Transform>(root));
        var tickets = Child<PreRedeemTicketGroup>(root);
        var ticket = Child<PreRedeemTicketItem>(tickets.gameObject);
        GameObject t = ticket.gameObject;
        W(ticket, "m_ImgProgress", Child<Image>(t), "m_TxtValue", Child<Text>(t), "m_TxtProgress", Child<Text>(t));
        W(tickets, "m_ItemBase", ticket, "m_TrsParent", Child<Transform>(root), "m_Btn", Child<Button>(root));
        // The panel's groups are listed as tasks first, then tickets.
        W(root.AddComponent<PreRedeemPanel>(), "m_Groups", new PreRedeemBase[] { tasks, tickets });
        Register("UI/PreRedeemPanel", root);
        UIMgr.S.OpenTopPanel(PreRedeemUIID.PreRedeemPanel);
        return Panel<PreRedeemPanel>();
    }

    /// <summary>
    /// Only registers these two panels and opens neither; tests open them through game code. The
    /// withdraw panel gets an empty m_Btns and a single PettyWithdrawGroup, which is also the first
    /// entry of m_ObjWithdraw.
    /// </summary>
    static void RegisterExchangePanels()
    {
        var root = NewPrefab("PreRedeemWithdrawPanel");
        var group = Child<PettyWithdrawGroup>(root);
        var item = Child<PettyWithdrawItem>(group.gameObject);
        GameObject g = item.gameObject;
        W(item, "m_BtnOK", Child<Button>(g), "m_ImgBtnBg", Child<Image>(g), "m_ImgIcon", Child<Image>(g), "m_TxtDesc", Child<Text>(g),
            "m_TxtBtn", Child<Text>(g), "m_TxtConsume", Child<Text>(g), "m_TxtSum", Child<Text>(g), "m_TxtValidity", Child<Text>(g));
        W(group, "m_PettyWithdrawItem", item, "m_TrsParent", group.transform, "m_ObjPettyDesc", Obj(root), "m_ObjPettyGroup", Obj(root));
        W(root.AddComponent<PreRedeemWithdrawPanel>(), "m_Btns", new Button[0], "m_TxtWithdraw", new[] { Child<Text>(root), Child<Text>(root) },
            "m_TxtWithdrawIntro", Child<Text>(root), "m_ObjWithdraw", new[] { group.gameObject, Obj(root) }, "m_ObjActivity", Obj(root),
            "m_WithdrawGroup", new WithdrawGroup[] { group });
        Register("UI/PreRedeemWithdrawPanel", root);

        var confirm = NewPrefab("WithdrawConfirmPanel");
        W(confirm.AddComponent<WithdrawConfirmPanel>(), "m_BtnWithdraw", Child<Button>(confirm), "m_BtnClose", Child<Button>(confirm),
            "m_InputName", Child<InputField>(confirm), "m_InputIDCard", Child<InputField>(confirm), "m_BtnHttp", Child<Button>(confirm));
        Register("UI/WithdrawConfirmPanel", confirm);
    }

    [Fact]
    public void FetchedConfigReplacesDefaultsAndTheRandomSlotBecomesAProp()
    {
        List<int> propSlotsAtPullEnd = null;
        // Registered before Boot so that the prop slot list is captured at the moment the pull
        // ends, not later.
        EventSystem.S.Register(PreRedeemEventId.DataPullEnd, (k, a) => propSlotsAtPullEnd = Rc.GetRcWheelNodePropIdData());
        Boot();
        var conf = Rc.PreRedeemRCConf;
        Assert.True(Rc.IsHasData);
        Assert.Equal("cash_coupon_1", conf.m_PreRedeemConfData.activity_id);
        Assert.Equal("60_300_600", Rc.GetRcTask(1).m_CDTimes);
        Assert.Equal(new[] { 0, 1, 3, 4, 5, 7 }, Rc.GetRcWheelNodeIdData(WheelRewardType.Coin));
        // At pull end slot 2 is the only prop slot. The next line allows any of three prop reward
        // kinds for it.
        Assert.Equal(new[] { 2 }, propSlotsAtPullEnd);
        var slot2 = (WheelRewardType)Rc.GetRcReward(conf.m_lstRcWheelData[2].m_RewardId).m_RewardType;
        Assert.Contains(slot2, new[] { WheelRewardType.Prop, WheelRewardType.RCPropClear, WheelRewardType.RCPropChange });

        // A handler whose key has no fetched config reports no data and keeps its built-in
        // defaults, whose activity id differs from the fetched one.
        var unknown = new PreRedeemRCHandler("no_such_key");
        unknown.Init("all");
        Assert.False(unknown.IsHasData);
        Assert.Equal("happy_pigpig_activity_test", unknown.PreRedeemRCConf.m_PreRedeemConfData.activity_id);
    }

    [Fact]
    public void ActivityPullFillsFragmentsAndCouponsAndANewStartTimeRestartsProgress()
    {
        Boot();
        var data = DataClassHandler<PreRedeemData>.data;
        Assert.Equal(Act.ActivityInfo.start_time.ToString(), data.m_ActivityStartTime);
        Assert.Equal(new[] { 0.3, 0.5, 1, 5 }, Clips.m_LstRewardItemData.OrderBy(c => c.m_OrderNo).Select(c => c.m_Value));
        Assert.Empty(Coupons);

        // ticket_2 yields the 0.5 coupon. A pull in the same period leaves the fragment count of 5
        // alone.
        Grant("ticket_2");
        Assert.Equal(0.5, Coupons.Single().ticket_value);
        Clips.GetRewardItemData(2).m_CurClipSum = 5;
        Pull();
        Assert.Equal(5, Clips.GetRewardItemData(2).m_CurClipSum);

        // saved progress of an earlier period
        data.m_ActivityStartTime = "1";
        data.m_ActivityStartDay = 4;
        // The stored start time "1" is not the activity's start time, so this pull resets all four
        // fragment counts to 0 and the start day from 4 to 1. The coupon list still holds its one
        // coupon.
        Pull();
        Assert.Equal(4, Clips.m_LstRewardItemData.Count);
        Assert.All(Clips.m_LstRewardItemData, c => Assert.Equal(0, c.m_CurClipSum));
        Assert.Equal(0, Clips.GetRewardItemData(2).m_CurClipSum);
        Assert.Equal(1, data.m_ActivityStartDay);
        Assert.Single(Coupons);
    }

    [Fact]
    public void VideoTaskGivesSpinsThenCoolsDownAsConfiguredUntilItsDailyCap()
    {
        Boot();
        var panel = OpenCampaign();
        var row = panel.GetComponentsInChildren<PreRedeemTaskItem>().Single();
        Text label = Get<Text>(row, "m_TxtBtn"), countdown = Get<Text>(row, "m_TxtBtnCD");
        Button button = Get<Button>(row, "m_BtnOk");
        var wheel = PreRedeemDataMgr.GetPreRedeemWheelData();
        int spins = wheel.GetRemainCount();
        Assert.Equal("观看1次视频，获得2次抽奖机会（每日3次）", Get<Text>(row, "m_TxtDesc").text);
        // Cooldowns after the first and second claims match the first two parts of m_CDTimes
        // "60_300_600". The third claim reaches the daily cap of 3, so the loop breaks before any
        // cooldown is checked.
        string[] cooldowns = { "01:00", "05:00" };
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal("去观看", label.text);
            Assert.True(label.gameObject.activeSelf);
            // The first click leaves the label at 领取 and the second click adds two spins. The row
            // therefore needs two clicks for each reward.
            button.Click();
            Assert.Equal("领取", label.text);
            Assert.True(label.gameObject.activeSelf);
            button.Click();
            Assert.Equal(spins += 2, wheel.GetRemainCount());
            if (i == 2)
                break;
            Assert.True(countdown.gameObject.activeSelf);
            Assert.False(label.gameObject.activeSelf);
            Assert.Equal(cooldowns[i], countdown.text);
            Logs.Clear();
            // A click during the cooldown only logs the wait message and leaves the spin count
            // unchanged.
            button.Click();
            Assert.Contains("请稍后再来～～～", Logs);
            Assert.Equal(spins, wheel.GetRemainCount());
            // The server clock jumps 120 s (600 s on the second round), yet one one-second frame
            // later the countdown reads 00:59 (04:59). The countdown therefore runs on frame time,
            // not on server time.
            Clock(i == 0 ? 120 : 600);
            Step(1, 1f);
            Assert.Equal(i == 0 ? "00:59" : "04:59", countdown.text);
            if (i == 1)
            {
                // a rebuild with a task type that has no table row drops the counting row, whose countdown stops
                Rc.PreRedeemRCConf.m_LstRcTask.Add(new PreRedeemRcTask { m_IdKey = 2, m_IdTaskType = 99, m_Desc = "", m_TimesCanReceive = 1 });
                EventSystem.S.Send(PreRedeemEventId.TaskCreat);
                Step(2, 1f);
                Assert.Equal("04:59", countdown.text);
                var rows = panel.GetComponentsInChildren<PreRedeemTaskItem>();
                // The added task type 99 gets a second row with no label text. The loop's
                // references then move to the rebuilt first row, because the old row no longer
                // counts down.
                Assert.Equal((2, null), (rows.Length, Get<Text>(rows[1], "m_TxtBtn").text));
                row = rows[0];
                (label, countdown, button) = (Get<Text>(row, "m_TxtBtn"), Get<Text>(row, "m_TxtBtnCD"), Get<Button>(row, "m_BtnOk"));
            }
            // Runs the rest of the cooldown: 59 more one-second frames after 00:59, or 299 after
            // 04:59. The next round then expects 去观看 again.
            Step(i == 0 ? 59 : 299, 1f);
        }
        Assert.Contains("Event: ad_watched preredeem_task", Logs);
        // After three claims the label shows 已完成, and a further click only logs the done message
        // without adding spins.
        Assert.Equal("已完成", label.text);
        Assert.True(label.gameObject.activeSelf);
        button.Click();
        Assert.Contains("该任务今天已完成～～～", Logs);
        Assert.Equal(spins, wheel.GetRemainCount());
    }

    /// <summary>
    /// Draws 60 next-reward indexes and keeps only the distinct ones. Callers can then check which
    /// slots can come up, but not how often.
    /// </summary>
    static HashSet<int> Picks(PreRedeemWheelData wheel)
    {
        var picks = new HashSet<int>();
        for (int i = 0; i < 60; i++)
        {
            wheel.CalcuNextRewardIndex();
            picks.Add(wheel.m_NextRewardIndex);
        }
        return picks;
    }

    [Fact]
    public void NextWheelRewardIsPickedLocallyByWeightAndByTheServerForALastFragment()
    {
        Boot();
        var wheel = PreRedeemDataMgr.GetPreRedeemWheelData();
        // With fragment order 1 at 9 of 9, slots 0 and 4 never come up. These are the two slots
        // the last-fragment case below lands on.
        Clips.GetRewardItemData(1).m_CurClipSum = 9;
        var picks = Picks(wheel);
        Assert.Subset(new HashSet<int> { 1, 2, 3, 5, 6, 7 }, picks);
        Assert.Contains(picks, p => p % 2 == 1);
        // With 8 spins already made today the pool shrinks to 1, 2 and 6, and slot 1 shows up
        // within 60 draws. So far no pick has gone to the server.
        wheel.m_WheelRotSumToday = 8;
        picks = Picks(wheel);
        Assert.Subset(new HashSet<int> { 1, 2, 6 }, picks);
        Assert.Contains(1, picks);
        Assert.Equal(0, Asked());

        // Order 1 is one short at 8, and orders 2 to 4 sit at 9. The next pick can now need order
        // 1's last fragment, which is asked from the server; the loop makes up to 50 draws until
        // the first ask is logged.
        wheel.m_WheelRotSumToday = 0;
        Clips.GetRewardItemData(1).m_CurClipSum = 8;
        foreach (int order in new[] { 2, 3, 4 })
            Clips.GetRewardItemData(order).m_CurClipSum = 9;
        for (int i = 0; i < 50 && Asked() == 0; i++)
            wheel.CalcuNextRewardIndex();
        // The server grants it: the pick lands on 0 or 4, and a coupon worth 0.3, order 1's value,
        // appears.
        Assert.Contains(wheel.m_NextRewardIndex, new[] { 0, 4 });
        Assert.Equal(0.3, Coupons.Single().ticket_value);

        // the unused coupon of that ticket makes the server refuse the fragment
        int asked = Asked();
        // After that coupon exists, further draws keep asking and only slots 2 and 6 come up.
        Assert.Subset(new HashSet<int> { 2, 6 }, Picks(wheel));
        Assert.True(Asked() > asked);

        // GetFakeRandomIndex is private, so it is called through reflection with keys 5 and 6,
        // each mapped to 1. Over 40 calls both keys appear and nothing else does.
        var draw = typeof(PreRedeemWheelData).GetMethod("GetFakeRandomIndex", BindingFlags.NonPublic | BindingFlags.Instance);
        var drawn = Enumerable.Range(0, 40).Select(_ => draw.Invoke(wheel, new object[] { new Dictionary<int, int> { { 5, 1 }, { 6, 1 } } }));
        Assert.Equal(new object[] { 5, 6 }, drawn.Distinct().OrderBy(k => k));
    }

    [Fact]
    public void AFragmentIsSubmittedAsSmallRedeemMissionAndShownOnItsTicket()
    {
        Boot();
        var items = OpenCampaign().GetComponentsInChildren<PreRedeemTicketItem>();
        Assert.Equal(4, items.Length);
        // Ticket item 2 is fragment order 3, shown as 1元, and it needs 9 fragments.
        Assert.Equal("0/9", Get<Text>(items[2], "m_TxtProgress").text);
        // AddCurClipSum takes the order number: one fragment goes to order 3, the ticket text
        // becomes 1/9, and the server records one SmallRedeem_3 mission.
        Clips.AddCurClipSum(3);
        Assert.Equal("1元", Get<Text>(items[2], "m_TxtValue").text);
        Assert.Equal("1/9", Get<Text>(items[2], "m_TxtProgress").text);
        CreditHttpPortData.Mission_Query.DataReceive reply = null;
        TSingleton<CreditServerMgr>.S.QueryMissionCompletion(r => reply = r, "SmallRedeem_3");
        Assert.Equal(1, reply.data.total);
        Assert.Equal(1, Clips.GetRewardItemData(3).m_CurClipSum);
    }

    [Fact]
    public void ExchangeButtonOpensTheExchangePanelOnlyInsideTheExchangeTime()
    {
        Boot();
        RegisterExchangePanels();
        var button = Get<Button>(OpenCampaign().GetComponentInChildren<PreRedeemTicketGroup>(), "m_Btn");
        foreach (long days in new long[] { -2, 14 })
        {
            // Offsets of 2 days before and 14 days after the server's base time, at 86400 s a day,
            // both fall outside the exchange window. Each click only logs 还未到兑换时间哦！ and opens no
            // panel, which gives the two log lines counted below.
            Clock(days * 86400);
            button.Click();
            Assert.Null(Panel<PreRedeemWithdrawPanel>());
        }
        Assert.Equal(2, Logs.Count(l => l == "还未到兑换时间哦！"));
        // Back at offset 0 the click opens the exchange panel and logs the enter event with
        // argument 0.
        Clock(0);
        button.Click();
        Assert.NotNull(Panel<PreRedeemWithdrawPanel>());
        Assert.Contains("Event: preredeem_enter_exchange_panel 0", Logs);
    }

    [Fact]
    public void ACouponRedeemedThroughTheConfirmPanelIsUsedAndCostsCoinsButNotWithTooFewCoins()
    {
        Boot();
        RegisterExchangePanels();
        Grant("ticket_1");
        Grant("ticket_4");
        // The bonus gives 5000 coins. The 0.3 coupon costs 3000 (5000 leaves 2000), and the 5 yuan
        // coupon needs 50000.
        TSingleton<CreditServerMgr>.S.MissionSubmit("x", bonus: 5000);
        UIMgr.S.OpenTopPanel(PreRedeemUIID.PreRedeemExchangePanel);
        var group = Panel<PettyWithdrawGroup>();
        // Row 0 holds the 0.3 coupon and row 1 the 5 yuan coupon, as the asserts below show.
        PettyWithdrawItem Item(int i) => Get<List<GameObject>>(group, "m_ObjItems")[i].GetComponent<PettyWithdrawItem>();
        // Clicks the row, fills both inputs on the confirm panel, sets the server clock offset to
        // clock seconds, then confirms. The offset stays in place until the next call.
        void Redeem(int i, long clock = 0)
        {
            Get<Button>(Item(i), "m_BtnOK").Click();
            var confirm = Panel<WithdrawConfirmPanel>();
            Get<InputField>(confirm, "m_InputName").text = "张三";
            Get<InputField>(confirm, "m_InputIDCard").text = "110101199001011234";
            Server.TimeOffset = clock;
            Get<Button>(confirm, "m_BtnWithdraw").Click();
        }

        // today's rate is known from the start: the game refuses the 5 yuan coupon itself
        Get<Button>(Item(1), "m_BtnOK").Click();
        Assert.Contains("你的金币不足50000,无法进行提现", Logs);
        Assert.Null(Panel<WithdrawConfirmPanel>());

        // the server refuses a coupon past its validity
        Redeem(0, 14 * 86400);
        Assert.Contains("coupon not valid today", Logs);
        Assert.Equal("5000", User.strPt);
        Assert.DoesNotContain(Coupons, c => c.is_used);

        // At offset 0 the redemption succeeds: 3000 coins are spent, the 0.3 coupon is marked
        // used, the confirm panel closes, and row 0 shows 已使用 with its button disabled. The 5 yuan
        // coupon stays unused.
        Redeem(0);
        Assert.Contains("提现成功", Logs);
        Assert.Equal("2000", User.strPt);
        Assert.True(Coupons.Single(c => c.ticket_value == 0.3).is_used);
        Assert.Null(Panel<WithdrawConfirmPanel>());
        Assert.Equal("已使用", Get<Text>(Item(0), "m_TxtBtn").text);
        Assert.False(Get<Button>(Item(0), "m_BtnOK").interactable);
        Assert.False(Coupons.Single(c => c.ticket_value == 5).is_used);
    }
}
