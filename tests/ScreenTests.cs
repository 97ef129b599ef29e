using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ScreenTests : GameTest
{
    /// <summary>Builds and registers the prefab dir + T's class name, each serialized widget a named child.</summary>
    static T Build<T>(string dir, Action<T> more = null) where T : Component
    {
        var root = NewPrefab(typeof(T).Name);
        root.AddComponent<RectTransform>();
        var c = root.AddComponent<T>();
        // Fill runs before more, so the callback can replace any widget Fill made.
        Fill(c);
        more?.Invoke(c);
        Register(dir + typeof(T).Name, root);
        return c;
    }

    static void Fill(Component c)
    {
        // Walks up the base classes only while they belong to the game assembly, so Unity's own
        // fields are never filled. DeclaredOnly makes each level report just its own private
        // fields.
        for (Type t = c.GetType(); t.Assembly == typeof(TipsBase).Assembly; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.IsDefined(typeof(SerializeField)) && typeof(Object).IsAssignableFrom(f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType))
                    f.SetValue(c, Widget(c.gameObject, f.FieldType, f.Name.Substring(2)));
    }

    static object Widget(GameObject parent, Type type, string name)
    {
        if (type.IsArray)
        {
            // Arrays get two elements, named name0 and name1.
            var a = Array.CreateInstance(type.GetElementType(), 2);
            for (int i = 0; i < 2; i++)
                a.SetValue(Widget(parent, type.GetElementType(), name + i), i);
            return a;
        }
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        if (type == typeof(GameObject))
            return go;
        // Every GameObject already has a Transform, so Transform-typed fields get a RectTransform
        // instead of a second Transform.
        var c = go.AddComponent(typeof(Transform).IsAssignableFrom(type) ? typeof(RectTransform) : type);
        // Game components that have their own serialized widgets are filled in turn.
        Fill(c);
        return c;
    }

    static void Tips<T>() where T : TipsBase
    {
        // Tips are shown inside TipsMsgPanel, so that panel is registered under UI/ and the tip
        // under Tips/.
        UIDataModule.RegisterAllPanel();
        Build<TipsMsgPanel>("UI/");
        Build<T>("Tips/");
    }

    /// <summary>
    /// The arguments reach PlayTipsMsg unchanged: the tip type first, then its own parameters.
    /// </summary>
    static void Tip(params object[] args) => UIMgr.S.OpenTopPanel(UIID.TipsMsgPanel, p => ((TipsMsgPanel)p).PlayTipsMsg(args));

    static void Click(object o, string field) => Get<Button>(o, field).Click();

    /// <summary>A reward tip locks its close button and counts 3 seconds down on it before unlocking.</summary>
    static void CloseUnlocksAfterCountdown(TipsBase tip)
    {
        Button close = Get<Button>(tip, "m_BtnClose");
        Text label = Get<Text>(tip, "m_TxtClose");
        Assert.Equal((false, "3"), (close.interactable, label.text));
        Step(15);
        Assert.Equal((false, "2"), (close.interactable, label.text));
        Step(20);
        Assert.Equal((true, "X"), (close.interactable, label.text));
    }

    [Fact]
    public void SettingsSwitchTurnsSoundAndMusicOffAndOnAndOpensTheLinks()
    {
        UIDataModule.RegisterAllPanel();
        Build<SettingPanel>("UI/");
        UIMgr.S.OpenTopPanel(UIID.SettingPanel);
        var p = Panel<SettingPanel>();
        // One switch turns both sound and music off.
        Click(p, "m_SoundOnBtn");
        Assert.False(AudioMgr.S.isSoundEnable || AudioMgr.S.isMusicEnable);
        Click(p, "m_CloseBtn");
        // The panel closes only after a few frames.
        Step(3);
        Assert.Null(Panel<SettingPanel>());

        UIMgr.S.OpenTopPanel(UIID.SettingPanel);
        p = Panel<SettingPanel>();
        Button on = Get<Button>(p, "m_SoundOnBtn"), off = Get<Button>(p, "m_SoundOffBtn");
        // Reopening shows the off button, and clicking it restores both sound and music.
        Assert.True(off.gameObject.activeSelf && !on.gameObject.activeSelf);
        off.Click();
        Assert.True(AudioMgr.S.isSoundEnable && AudioMgr.S.isMusicEnable && on.gameObject.activeSelf && !off.gameObject.activeSelf);
        Click(p, "m_PrivacyBtn");
        Click(p, "m_QuestionBtn");
        Click(p, "m_ProtocalBtn");
        // Each link button opens its own URL, in click order.
        Assert.Equal(new[] { CreditHttpConfig.privacyAgreement, CreditHttpConfig.FAQ, CreditHttpConfig.userAgreement }.Select(u => "OpenURL: " + u),
            Logs.Where(l => l.StartsWith("OpenURL")));
    }

    [Fact]
    public void ToastRisesAndReturnsToThePool()
    {
        Tips<TipsTxtBottom>();
        FloatMessage.S.ShowMsg("hello");
        var tip = Panel<TipsTxtBottom>();
        var child = Get<Transform>(tip, "m_TrsChild");
        float y = child.localPosition.y;
        Assert.Equal("hello", Get<Text>(tip, "m_TxtSum").text);
        Step(5);
        // The toast rises 200 units within five steps.
        Assert.Equal(y + 200, child.localPosition.y, 3);
        Step(13);
        Assert.False(tip.gameObject.activeSelf);
        // When it finishes, it is deactivated and parked under its pool. The host panel closes
        // with its last tip.
        Assert.Equal("Pool_Tips/TipsTxtBottom", tip.transform.parent.name);
        Assert.Null(Panel<TipsMsgPanel>());

        FloatMessage.S.ShowMsg("again");
        // The pooled instance is reused, with its alpha and height reset.
        Assert.Same(tip, Panel<TipsTxtBottom>());
        Assert.Equal((1f, y), (Get<Image>(tip, "m_ImgBg").color.a, child.localPosition.y));
    }

    [Fact]
    public void WaitingTipOpensOnceSpinsAndCloses()
    {
        Tips<TipsWaitting>();
        TipsMgr.S.WaitingOpen();
        TipsMgr.S.WaitingOpen();
        // Opening twice still shows a single waiting tip.
        Assert.Equal(1, Get<Transform>(Panel<TipsMsgPanel>(), "m_Root").childCount);
        var tip = Panel<TipsWaitting>();
        Step(5);
        Assert.NotEqual(0f, Get<Transform>(tip, "m_TrsParent").localEulerAngles.z);

        TipsMgr.S.WaitingClose();
        Assert.False(tip.gameObject.activeSelf);
        Step();
        Assert.Null(Panel<TipsMsgPanel>());
        // The repeating spin timer stops with the tip.
        var arm = Get<Transform[]>(tip, "m_ArrChildTrs")[0];
        float z = arm.localEulerAngles.z;
        Step(25);
        Assert.Equal(z, arm.localEulerAngles.z);
    }

    [Fact]
    public void QuitTipClosesOnTheBackKeyAndQuitsOnOk()
    {
        Tips<TipsNetCheck>();
        Tip(TipsType.TipsNetCheck);
        var tip = Panel<TipsNetCheck>();
        Step(3);
        // The opening scale reaches 1 within three steps.
        Assert.Equal(1f, Get<Transform>(tip, "m_TrsScale").localScale.x);
        Input.PressKey(KeyCode.Escape);
        Step(4);
        Assert.False(tip.gameObject.activeSelf);
        Assert.Null(Panel<TipsMsgPanel>());

        Tip(TipsType.TipsNetCheck);
        Click(tip, "m_BtnOK");
        // OK quits exactly once and reports the quit event.
        Assert.Single(Logs, "Quit");
        Assert.Contains("Event: tips_back quit_app", Logs);
    }

    [Fact]
    public void FragmentRewardAdAddsOneFragmentAndRunsTheCloseActionOnce()
    {
        Boot();
        Tips<TipsPettyReward>();
        var item = PreRedeemDataMgr.GetPreRedeemRewardData().GetRewardItemData(2);
        int before = item.m_CurClipSum, closed = 0;
        Tip(TipsType.TipsPettyReward, 2, (Action)(() => closed++));
        var tip = Panel<TipsPettyReward>();
        // The description shows the fragment's value.
        Assert.Contains(item.m_Value.ToString(), Get<Text>(tip, "m_TxtDesc").text);
        CloseUnlocksAfterCountdown(tip);
        Click(tip, "m_BtnDouble");
        // The ad adds one fragment, runs the close action once, and hides the tip.
        Assert.Equal((before + 1, 1, false), (item.m_CurClipSum, closed, tip.gameObject.activeSelf));
        Step();
        Restart();
        // The new count survives a restart.
        Assert.Equal(before + 1, PreRedeemDataMgr.GetPreRedeemRewardData().GetRewardItemData(2).m_CurClipSum);
    }

    [Fact]
    public void FragmentRewardTipOfAnUnknownRewardClosesAtOnce()
    {
        Boot();
        Tips<TipsPettyReward>();
        int closed = 0;
        Tip(TipsType.TipsPettyReward, 99, (Action)(() => closed++));
        // A reward id with no data runs the close action at once and shows nothing.
        Assert.Equal(1, closed);
        Assert.Null(Panel<TipsPettyReward>());
    }

    [Fact]
    public void PropRewardAdAddsOneOfTheShownProp()
    {
        Tips<TipsPropReward>();
        var data = TSingleton<GameDataMgr>.S.GetClassicModeData();
        var types = new[] { WheelRewardType.Change, WheelRewardType.Refresh, WheelRewardType.Clear };
        int closed = 0;
        for (int i = 0; i < types.Length; i++)
        {
            Tip(TipsType.TipsPropReward, types[i], (Action)(() => closed++));
            CloseUnlocksAfterCountdown(Panel<TipsPropReward>());
            Click(Panel<TipsPropReward>(), "m_BtnDouble");
            // Each prop type raises only its own counter: Change, then Refresh, then Clear. Each
            // tip runs the close action once.
            Assert.Equal(new[] { 1, i >= 1 ? 1 : 0, i >= 2 ? 1 : 0, i + 1 },
                new[] { data.clickToChangePropCount, data.refreshPropCount, data.clickClearPropCount, closed });
        }
        Step();
        Restart();
        Assert.Equal(1, TSingleton<GameDataMgr>.S.GetClassicModeData().clickClearPropCount);
    }

    [Fact]
    public void WithdrawConfirmRefusesAnEmptyNameOrIdAndSendsBothOn()
    {
        Boot();
        Tips<TipsTxtBottom>();
        Build<WithdrawConfirmPanel>("UI/");
        Build<WithdrawSuccessPanel>("UI/");
        string sent = null;
        int submitted = 0;
        UIMgr.S.OpenTopPanel(UIID.WithdrawConfirmPanel, null, "m1", WithdrawType.NormalWithdraw,
            (Action<string, string>)((n, id) => sent = n + "|" + id), (Action)(() => submitted++));
        var p = Panel<WithdrawConfirmPanel>();
        Logs.Clear();
        Click(p, "m_BtnWithdraw");
        Get<InputField>(p, "m_InputName").text = "Li Lei";
        Click(p, "m_BtnWithdraw");
        // An empty name is refused first; with a name but no ID number, the ID is refused. Neither
        // sends anything.
        Assert.Equal(new[] { "请输入真实姓名", "请输入正确的身份证号码" }, Logs.Where(l => l.StartsWith("请")));
        Assert.Null(sent);

        Get<InputField>(p, "m_InputIDCard").text = "110101199001011234";
        Click(p, "m_BtnWithdraw");
        // The second click does not submit again.
        Click(p, "m_BtnWithdraw");
        Assert.Equal(("Li Lei|110101199001011234", 1), (sent, submitted));

        // A successful progress event closes the confirm panel and opens the success panel.
        EventSystem.S.Send(CreditEventID.OnCreditWithdrawProgressed, true);
        Assert.Null(Panel<WithdrawConfirmPanel>());
        var success = Panel<WithdrawSuccessPanel>();
        Assert.Equal((true, false), (Get<GameObject>(success, "m_ObjInstance").activeSelf, Get<GameObject>(success, "m_ObjNotInstance").activeSelf));
    }

    [Fact]
    public void WithdrawPanelSwitchesTabs()
    {
        Boot();
        Build<PreRedeemWithdrawPanel>("UI/", p =>
        {
            // The group array needs concrete subclasses that carry their withdraw type, which Fill
            // cannot make.
            WithdrawGroup Group<T>(WithdrawType type) where T : WithdrawGroup => Wire((T)Widget(p.gameObject, typeof(T), typeof(T).Name), "m_WithdrawType", type);
            // Buttons in tab order: petty, big, close.
            Wire(p, "m_Btns", new[] { "BtnPettyWithdraw", "BtnBigWithdraw", "BtnClose" }.Select(n => Child<Button>(p.gameObject, n)).ToArray());
            Wire(p, "m_WithdrawGroup", new[] { Group<PettyWithdrawGroup>(WithdrawType.PettyWithdraw), Group<LargeWithdrawGroup>(WithdrawType.NormalWithdraw) });
        });
        UIMgr.S.OpenTopPanel(PreRedeemUIID.PreRedeemExchangePanel);
        var panel = Panel<PreRedeemWithdrawPanel>();
        var btns = Get<Button[]>(panel, "m_Btns");
        var tabs = Get<GameObject[]>(panel, "m_ObjWithdraw");
        var groups = Get<WithdrawGroup[]>(panel, "m_WithdrawGroup");
        // The petty tab also drives the activity object and an intro starting with "小额".
        Action<bool> shows = petty => Assert.Equal(new[] { petty, !petty, petty, !petty, petty, petty }, new[] {
            tabs[0].activeSelf, tabs[1].activeSelf, Get<GameObject>(groups[0], "m_ObjPettyDesc").activeSelf,
            Get<GameObject>(groups[1], "m_ObjLargeDesc").activeSelf, Get<GameObject>(panel, "m_ObjActivity").activeSelf,
            Get<Text>(panel, "m_TxtWithdrawIntro").text.StartsWith("小额") });
        shows(true);
        btns[1].Click();
        shows(false);
        btns[0].Click();
        shows(true);
        // a coupon pulled while the tab shows replaces the description with the list
        TSingleton<PreRedeemServerHandler>.S.GetCashConponRequest("cash_coupon_1", "1", User.userId, "ticket_2", null);
        Assert.Equal((true, false), (Get<GameObject>(groups[0], "m_ObjPettyGroup").activeSelf, Get<GameObject>(groups[0], "m_ObjPettyDesc").activeSelf));
        // The close button removes the panel after a few frames.
        btns[2].Click();
        Step(3);
        Assert.Null(Panel<PreRedeemWithdrawPanel>());
    }

    [Fact]
    public void CampaignPictureDownloadsOnceAndServesTheSecondRequestFromDisk()
    {
        var panel = new GameObject().AddComponent<PreRedeemPanel>();
        string name = panel.RCPicture.ticket_btn, dir = Path.Combine(Application.persistentDataPath, "Cache");
        byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "CreditServerData", "img", "preredeem", name));
        Image first = new GameObject().AddComponent<Image>(), missing = new GameObject().AddComponent<Image>(), second = new GameObject().AddComponent<Image>();
        // The first request downloads the picture and writes one identical copy into Cache.
        panel.SetImage(first, name, true);
        Assert.Equal(png, first.sprite.texture.EncodeToPNG());
        Assert.Equal(png, File.ReadAllBytes(Assert.Single(Directory.GetFiles(dir))));
        // An unknown path leaves the sprite null and writes nothing.
        panel.SetImage(missing, "1223/none.png", true);
        Assert.Null(missing.sprite);
        Assert.Single(Directory.GetFiles(dir));
        // A direct download into the same folder adds a second file.
        TSingleton<CacheImageMgr>.S.DownLoad(CreditHttpConfig.cdnUrl + "/remoteconf_files/img/preredeem/" + panel.RCPicture.bg_001, "bg", "Cache");
        Assert.Equal(2, Directory.GetFiles(dir).Length);

        // With the server gone, the earlier picture still loads from disk.
        Server.Dispose();
        panel.SetImage(second, name, true);
        Assert.Equal(png, second.sprite.texture.EncodeToPNG());
    }
}
