// Stand-in for the game's credit and remote-config server: reply codes, state records and data-file rows.
using System;
using System.Collections.Generic;

namespace CreditServer
{
    public static class ResponseCode
    {
        public const int Ok = 0;
        public const int BadRequest = 1;
        public const int UserNotFound = 2;
        public const int CoinNotEnough = 3;
        public const int NotFound = 4;
        public const int Refused = 5;
        public const int ClientOutdated = 100;
    }

    internal class Refusal : Exception
    {
        public readonly int Code;

        public Refusal(int code, string msg) : base(msg)
        {
            Code = code;
        }
    }

    internal class User
    {
        public string Id, Nickname, InviteCode, Social, Inviter;
        public long Coin, InvitedAt;
        public readonly Dictionary<string, string> Store = new Dictionary<string, string>();
    }

    internal class MissionRecord
    {
        public string Id, UserId, MissionId;
        public long Delta, Time, ParentLev, MissionType, Stage;
        public bool Multiplied;
    }

    internal class Coupon
    {
        public long Id;
        public string UserId, TicketId, From, To, WithdrawId;
        public double Value;
        public bool Used;
    }

    internal class Request
    {
        public string Id, UserId, ItemId;
        public long Coin, Time;
    }

    public class ActivityConf
    {
        public string id;
        public string period_id;
        public int start_day, end_day, exchange_start_day, exchange_end_day;
        public List<Ticket> tickets;
    }

    public class Ticket
    {
        public string id;
        public int order_no;
        public string name;
        public double value;
    }

    public class WithdrawConf
    {
        public long exchange_rate;
        public List<WithdrawMission> missions;
    }

    public class WithdrawMission
    {
        public string id;
        public long coin;
        public double amount;
    }

    public class Gift
    {
        public string id;
        public string name;
        public long coin;
    }
}
