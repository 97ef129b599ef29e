// The host's part of a launch, as Unity would do it: the scene's persistent object is created and frames are stepped.
using System;
using System.IO;
using CreditServer;
using Ixberex;
using SydaTia.Game;
using UnityEngine;

class Program
{
    static void Main()
    {
        using var server = new StandInServer();
        // Both URLs point at the local server, and they are set before any component exists that
        // could read them.
        CreditHttpConfig.cdnUrl = CreditHttpConfig.serverUrl = server.Start();
        // A new folder for each run, so nothing saved by an earlier run is loaded.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        Console.WriteLine("stand-in server at " + server.Url);

        new GameObject("HttpAppInit").AddComponent<HttpAppInit>();
        // Ten steps of 0.1 s advance one second of frame time before the state is printed below.
        for (int i = 0; i < 10; i++)
        {
            EngineLoop.Step(0.1f);
        }

        var user = DataClassHandler<CreditLocalData>.data;
        var conf = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler;
        var activity = TSingleton<PreRedeemServerHandler>.S.ActivityInfo;
        Console.WriteLine("user id: " + user.userId + ", nickname: " + user.nickname + ", coins: " + user.strPt);
        Console.WriteLine("server time: " + TSingleton<HttpTime>.S.TimeStamp() + " (synced: " + TSingleton<HttpTime>.S.m_IsServerTime + ")");
        Console.WriteLine("campaign config loaded: " + conf.IsHasData + ", tasks: " + conf.PreRedeemRCConf.m_LstRcTask.Count + ", rewards: " + conf.PreRedeemRCConf.m_LstRcReward.Count);
        Console.WriteLine("coupon activity: " + (activity == null ? "none" : activity.id + " period " + activity.period_id));
        Console.WriteLine("fragment tickets: " + PreRedeemDataMgr.GetPreRedeemRewardData().m_LstRewardItemData.Count + ", coupons held: " + PreRedeemDataMgr.GetPreRedeemTicketData().m_LstCarryCash.Count);
    }
}
