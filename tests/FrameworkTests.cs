using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixberex;
using UnityEngine;
using Xunit;

public class FrameworkTests : GameTest
{
    /// <summary>
    /// Same member name, different values. The handler receives the numeric value, 50000, as its
    /// key.
    /// </summary>
    enum Red { Ping = 50000 }
    enum Blue { Ping = 51000 }

    static string s_SeenAtLoad;

    /// <summary>
    /// Saved as Notes.json in the data directory, the name the corrupt-file test writes to.
    /// </summary>
    public class Notes : IDataClass
    {
        public int count;
        public string text;
        public override void InitWithEmptyData() => text = "empty";
        public override void OnDataLoadFinish() => s_SeenAtLoad = text;
    }

    /// <summary>
    /// Clears the cached instance so every test starts with a load.
    /// </summary>
    public FrameworkTests() => Forget();

    /// <summary>
    /// Nulling s_Data makes the next access to .data load from disk again.
    /// </summary>
    static void Forget() => typeof(DataClassHandler<Notes>).GetField("s_Data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    static Notes Relaunch()
    {
        Step();
        Restart();
        Forget();
        DataClassHandler<Notes>.EnableAutoSave();
        return DataClassHandler<Notes>.data;
    }

    [Fact]
    public void EventReachesItsHandlerUntilUnRegistered()
    {
        var got = new List<object>();
        OnEvent late = (k, a) => got.Add("late");
        // Removing late while h is running stops late from getting that same send, so "late" never
        // appears.
        OnEvent h = (k, a) => { got.Add(k); got.Add(a[0]); EventSystem.S.UnRegister(Red.Ping, late); };
        EventSystem.S.Register(Red.Ping, h);
        EventSystem.S.Register(Red.Ping, late);
        EventSystem.S.Send(Red.Ping, "a");
        EventSystem.S.UnRegister(Red.Ping, h);
        EventSystem.S.Send(Red.Ping, "b");
        Assert.Equal(new object[] { 50000, "a" }, got);
    }

    [Fact]
    public void EnumsWithEqualNamesDoNotCross()
    {
        int red = 0, blue = 0;
        EventSystem.S.Register(Red.Ping, (k, a) => red++);
        EventSystem.S.Register(Blue.Ping, (k, a) => blue++);
        EventSystem.S.Send(Blue.Ping);
        Assert.Equal((0, 1), (red, blue));
    }

    [Fact]
    public void TimerTicksOneTwoThreeThenStopsAtItsCountOrOnCancel()
    {
        var scaled = new List<int>();
        var real = new List<int>();
        Timer.S.Post2Scale(scaled.Add, 1f, 3);
        int id = Timer.S.Post2Really(real.Add, 1f, -1);
        Time.timeScale = 0;
        // Four steps of 0.5 s is 2 real seconds while scaled time is frozen, so only the real
        // timer ticks, twice.
        Step(4, 0.5f);
        Time.timeScale = 1;
        Assert.Empty(scaled);
        Assert.Equal(new[] { 1, 2 }, real);
        // 5 more seconds takes the real timer to 7, while the scaled timer stops at its count of
        // 3.
        Step(10, 0.5f);
        Timer.S.Cancel(id);
        // After Cancel the real timer gets no further ticks.
        Step(10, 0.5f);
        Assert.Equal(new[] { 1, 2, 3 }, scaled);
        Assert.Equal(Enumerable.Range(1, 7), real);
    }

    [Fact]
    public void SavedDataIsReadBackByANewHandlerAfterARestart()
    {
        DataClassHandler<Notes>.EnableAutoSave();
        Notes d = DataClassHandler<Notes>.data;
        d.count = 3;
        d.text = "mine";
        // Only data marked dirty is saved before the relaunch.
        d.SetDataDirty();
        d = Relaunch();
        Assert.Equal((3, "mine"), (d.count, d.text));
        d.count = 4;
        d.SetDataDirty();
        Assert.Equal(4, Relaunch().count);
    }

    [Fact]
    public void EmptyDataStartsThroughInitWithEmptyData()
    {
        Assert.Equal("empty", DataClassHandler<Notes>.data.text);
        // OnDataLoadFinish runs after InitWithEmptyData, so it already sees "empty".
        Assert.Equal("empty", s_SeenAtLoad);
        Directory.CreateDirectory(Application.persistentDataPath);
        // Unparsable JSON is treated as no data and goes through InitWithEmptyData again.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Notes.json"), "{oops");
        Assert.Equal("empty", Relaunch().text);
    }
}
