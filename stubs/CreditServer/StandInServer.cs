// Stand-in for the game's credit and remote-config server: in-memory state behind an HttpListener on loopback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;
using static CreditServer.ResponseCode;

namespace CreditServer
{
    public class StandInServer : IDisposable
    {
        private const long InviteAward = 1000;
        private readonly object m_Lock = new object();
        private readonly Dictionary<string, Func<JsonData, object>> m_Routes;
        private readonly Dictionary<string, User> m_Users = new Dictionary<string, User>();
        private readonly List<MissionRecord> m_Records = new List<MissionRecord>();
        private readonly List<Coupon> m_Coupons = new List<Coupon>();
        private readonly List<Request> m_Requests = new List<Request>();
        private readonly ActivityConf m_Activity = Load<ActivityConf>("coupon_activity.json");
        private readonly WithdrawConf m_Withdraw = Load<WithdrawConf>("withdraw_missions.json");
        private readonly List<Gift> m_Gifts = Load<List<Gift>>("exchange_gifts.json");
        private HttpListener m_Listener;
        private long m_Day0;
        private long m_NextId = 100000;

        public string Url { get; private set; }
        public string MinClientVersion { get; set; } = "1.0.0";
        public long TimeOffset { get; set; }

        private long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + TimeOffset; } }

        public StandInServer()
        {
            m_Routes = new Dictionary<string, Func<JsonData, object>>
            {
                { "health_check", b => D("server_time", Now) },
                { "register_guest", RegisterGuest },
                { "bind_social", BindSocial },
                { "get_user_info", b => UserJson(GetUser(b)) },
                { "user_ranking", UserRanking },
                { "get_mission_info", GetMissionInfo },
                { "mission_submit", MissionSubmit },
                { "mission_submit_multi", MissionSubmitMulti },
                { "mission_query", MissionQuery },
                { "withdraw_request", WithdrawRequest },
                { "get_withdraw_info", GetWithdrawInfo },
                { "exchange_request", ExchangeRequest },
                { "bind_invitation", BindInvitation },
                { "get_invitation_record", GetInvitationRecord },
                { "store_data", b => StoreData(b, true) },
                { "retrieve_data", b => StoreData(b, false) },
                { "cash_coupon_activity_info", CouponActivityInfo },
                { "cash_coupon_activity_ticket", b => CheckActivity(b, true).tickets },
                { "cash_coupon_request", CouponRequest },
                { "cash_coupon_refer", CouponRefer },
                { "cash_coupon_withdraw", CouponWithdraw },
            };
        }

        public string Start()
        {
            for (int i = 0; ; i++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                m_Listener = new HttpListener();
                m_Listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
                try
                {
                    m_Listener.Start();
                    Url = "http://127.0.0.1:" + port;
                    break;
                }
                catch (HttpListenerException)
                {
                    m_Listener.Close();
                    if (i >= 10)
                        throw;
                }
            }
            m_Day0 = DayStart(Now);
            m_Listener.BeginGetContext(OnContext, m_Listener);
            return Url;
        }

        public void Dispose()
        {
            if (m_Listener != null && m_Listener.IsListening)
                m_Listener.Close();
        }

        private void OnContext(IAsyncResult ar)
        {
            var listener = (HttpListener)ar.AsyncState;
            HttpListenerContext ctx;
            try
            {
                ctx = listener.EndGetContext(ar);
                listener.BeginGetContext(OnContext, listener);
            }
            catch (Exception)
            {
                return;
            }

            int status = 200;
            string text = null;
            byte[] image = null;
            string route = ctx.Request.Url.AbsolutePath.Trim('/');
            string imagePath = Path.Combine(AppContext.BaseDirectory, "CreditServerData", route.Substring(route.IndexOf('/') + 1));
            try
            {
                Func<JsonData, object> handler;
                if (route == "remote_config" && ctx.Request.HttpMethod == "GET")
                    text = RemoteConfig(ctx.Request.QueryString["key"]);
                else if (route.StartsWith("remoteconf_files/img/") && ctx.Request.HttpMethod == "GET" && File.Exists(imagePath))
                    image = File.ReadAllBytes(imagePath);
                else if (ctx.Request.HttpMethod == "POST" && m_Routes.TryGetValue(route, out handler))
                    text = Dispatch(handler, new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                else
                {
                    status = 404;
                    text = Reply(NotFound, "no route " + ctx.Request.HttpMethod + " /" + route, null);
                }
            }
            catch (Exception e)
            {
                status = 500;
                text = Reply(BadRequest, e.Message, null);
            }

            try
            {
                byte[] bytes = image ?? Encoding.UTF8.GetBytes(text);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = image != null ? "image/png" : "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        private string Dispatch(Func<JsonData, object> handler, string body)
        {
            try
            {
                JsonData b;
                try
                {
                    b = JsonMapper.ToObject(body);
                }
                catch (Exception)
                {
                    b = null;
                }
                Refuse(b == null || !b.IsObject, BadRequest, "body is not a JSON object");

                Version client, min = FullVersion(MinClientVersion);
                Refuse(!Version.TryParse(Str(b, "app_version"), out client), BadRequest, "bad app_version");
                Refuse(FullVersion(client.ToString()) < min, ClientOutdated, string.Format("客户端版本{0}过低，请升级到{1}或更高版本", client, MinClientVersion));

                lock (m_Lock)
                    return Reply(Ok, "", handler(b));
            }
            catch (Refusal r)
            {
                return Reply(r.Code, r.Message, null);
            }
        }

        private string RemoteConfig(string key)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "CreditServerData", key + ".json");
            if (string.IsNullOrEmpty(key) || !Regex.IsMatch(key, "^[A-Za-z0-9_-]+$") || !File.Exists(path))
                return JsonMapper.ToJson(D("success", false, "data", null));
            return JsonMapper.ToJson(D("success", true, "data", D("v", File.ReadAllText(path))));
        }

        private static string Reply(int code, string msg, object data)
        {
            return JsonMapper.ToJson(D("code", code, "msg", Uri.EscapeDataString(msg ?? ""), "data", data));
        }

        private object RegisterGuest(JsonData b)
        {
            string type = Str(b, "type", false);
            string social = string.IsNullOrEmpty(type) ? null : Social(type, Str(b, "code", false));
            User user = social == null ? null : m_Users.Values.FirstOrDefault(u => u.Social == social);
            if (user == null)
            {
                string id = (++m_NextId).ToString();
                user = new User { Id = id, Nickname = (social == null ? "Guest" : "WeChat") + id, InviteCode = "INV" + id, Social = social };
                m_Users[id] = user;
            }
            return UserJson(user);
        }

        private object BindSocial(JsonData b)
        {
            User user = GetUser(b);
            string social = Social(Str(b, "type"), Str(b, "code", false));
            Refuse(m_Users.Values.Any(u => u.Social == social && u != user), Refused, "this account is bound to another user");
            Refuse(user.Social != null && user.Social != social, Refused, "user already bound");
            user.Social = social;
            return UserJson(user);
        }

        // A WeChat code is accepted when it starts with "wx_" and has more after it.
        private static string Social(string type, string code)
        {
            Refuse(type != "wechat", BadRequest, "unsupported social type " + type);
            Refuse(code == null || !code.StartsWith("wx_") || code.Length <= 3, Refused, "invalid wechat code");
            return "wechat:" + code;
        }

        private object UserRanking(JsonData b)
        {
            long count = Num(b, "count", 10);
            Refuse(Str(b, "condition", false) != null && Str(b, "condition") != "coin", BadRequest, "unsupported condition");
            Refuse(count < 1, BadRequest, "count must be positive");
            var list = m_Users.Values.OrderByDescending(u => u.Coin).ThenBy(u => u.Id).Take((int)Math.Min(count, 100)).ToList();
            return list.Select((u, i) => D("rank", i + 1, "id", u.Id, "nickname", u.Nickname, "coin", u.Coin)).ToList();
        }

        private object BindInvitation(JsonData b)
        {
            User user = GetUser(b);
            string code = Str(b, "invite_code");
            User inviter = m_Users.Values.FirstOrDefault(u => u.InviteCode == code);
            Refuse(user.Inviter != null, Refused, "invitation already bound");
            Refuse(inviter == null, NotFound, "unknown invite code");
            Refuse(inviter == user, Refused, "own invite code");
            user.Inviter = inviter.Id;
            user.InvitedAt = Now;
            user.Coin += InviteAward;
            inviter.Coin += InviteAward;
            return D("user", UserJson(user), "current_coin", user.Coin, "award", InviteAward);
        }

        private object GetInvitationRecord(JsonData b)
        {
            User user = GetUser(b);
            var invited = m_Users.Values.Where(u => u.Inviter == user.Id).OrderBy(u => u.InvitedAt).ToList();
            var records = Flag(b, "detail")
                ? invited.Select(u => D("user_id", u.Id, "nickname", u.Nickname, "award", InviteAward, "time", u.InvitedAt)).ToList()
                : new List<Dictionary<string, object>>();
            return D("count", invited.Count, "award_total", invited.Count * InviteAward, "records", records);
        }

        private object StoreData(JsonData b, bool store)
        {
            User user = GetUser(b);
            string key = Str(b, "key");
            if (store)
            {
                Refuse(Str(b, "value", false) == null, BadRequest, "missing value");
                user.Store[key] = Str(b, "value", false);
            }
            string value;
            user.Store.TryGetValue(key, out value);
            return D("key", key, "value", value);
        }

        private object GetMissionInfo(JsonData b)
        {
            User user = GetUser(b);
            long today = DayStart(Now);
            return m_Records.Where(r => r.UserId == user.Id).GroupBy(r => r.MissionId).Select(g => D("mission_id", g.Key,
                "today_count", g.Count(r => r.Time >= today), "total_count", g.Count(), "today_coin", g.Where(r => r.Time >= today).Sum(r => r.Delta))).ToList();
        }

        private object MissionSubmit(JsonData b)
        {
            User user = GetUser(b);
            string missionId = Str(b, "mission_id");
            long bonus = Num(b, "bonus", 0), cost = Num(b, "cost", 0), multiple = Num(b, "multiple", 1);
            Refuse(bonus < 0 || cost < 0 || multiple < 1, BadRequest, "bonus and cost must not be negative, multiple at least 1");
            long delta = bonus * multiple - cost;
            Pay(user, -delta);
            var rec = new MissionRecord { Id = (++m_NextId).ToString(), UserId = user.Id, MissionId = missionId, Delta = delta, Time = Now,
                ParentLev = Num(b, "parent_lev", 0), MissionType = Num(b, "mission_type", 0), Stage = Num(b, "stage", 0) };
            m_Records.Add(rec);
            return D("record_id", rec.Id, "mission_id", missionId, "coin_delta", delta, "current_coin", user.Coin);
        }

        private object MissionSubmitMulti(JsonData b)
        {
            User user = GetUser(b);
            string missionId = Str(b, "mission_id"), recordId = Str(b, "record_id");
            long multiple = Num(b, "multiple", 2);
            var rec = m_Records.FirstOrDefault(r => r.Id == recordId && r.UserId == user.Id && r.MissionId == missionId);
            Refuse(rec == null, NotFound, "unknown mission record");
            Refuse(multiple < 2, BadRequest, "multiple must be at least 2");
            Refuse(rec.Multiplied || rec.Delta <= 0, Refused, rec.Multiplied ? "reward already multiplied" : "nothing to multiply");
            long extra = rec.Delta * (multiple - 1);
            rec.Delta += extra;
            rec.Multiplied = true;
            user.Coin += extra;
            return D("record_id", rec.Id, "coin_delta", extra, "current_coin", user.Coin);
        }

        private object MissionQuery(JsonData b)
        {
            User user = GetUser(b);
            string missionId = Str(b, "mission_id", false);
            long days = Num(b, "days", 0), size = Num(b, "size", 30), index = Num(b, "index", 1);
            Refuse(size < 1 || index < 1 || days < 0, BadRequest, "bad days, size or index");
            long from = days == 0 ? long.MinValue : DayStart(Now) - (days - 1) * 86400;
            var match = m_Records.Where(r => r.UserId == user.Id && (string.IsNullOrEmpty(missionId) || r.MissionId == missionId) && r.Time >= from)
                .OrderByDescending(r => r.Time).ThenByDescending(r => long.Parse(r.Id)).ToList();
            var page = match.Skip((int)((index - 1) * size)).Take((int)size).Select(r => D("id", r.Id, "mission_id", r.MissionId, "coin_delta", r.Delta,
                "time", r.Time, "parent_lev", r.ParentLev, "mission_type", r.MissionType, "stage", r.Stage)).ToList();
            return D("total", match.Count, "records", page);
        }

        private object WithdrawRequest(JsonData b)
        {
            User user = GetUser(b);
            var mission = m_Withdraw.missions.FirstOrDefault(m => m.id == Str(b, "mission_id"));
            Refuse(mission == null, NotFound, "unknown withdraw mission");
            Str(b, "real_name");
            Str(b, "card_id");
            return AddRequest(user, "withdraw", mission.id, mission.coin);
        }

        private object GetWithdrawInfo(JsonData b)
        {
            User user = GetUser(b);
            return D("today_exchange_rate", m_Withdraw.exchange_rate, "missions", m_Withdraw.missions.Select(m => D("id", m.id, "coin", m.coin,
                "amount", m.amount, "times", m_Requests.Count(r => r.UserId == user.Id && r.ItemId == m.id))).ToList());
        }

        private object ExchangeRequest(JsonData b)
        {
            User user = GetUser(b);
            var gift = m_Gifts.FirstOrDefault(g => g.id == Str(b, "gift_id"));
            Refuse(gift == null, NotFound, "unknown gift");
            Refuse(!Str(b, "email").Contains("@"), BadRequest, "bad email");
            return AddRequest(user, "exchange", gift.id, gift.coin);
        }

        private Dictionary<string, object> AddRequest(User user, string kind, string itemId, long cost)
        {
            Pay(user, cost);
            var req = new Request { Id = kind + "_" + (++m_NextId), UserId = user.Id, ItemId = itemId, Coin = cost, Time = Now };
            m_Requests.Add(req);
            return D("request_id", req.Id, "current_coin", user.Coin);
        }

        private static void Pay(User user, long cost)
        {
            Refuse(user.Coin - cost < 0, CoinNotEnough, string.Format("not enough coins: {0} needed, {1} held", cost, user.Coin));
            user.Coin -= cost;
        }

        private long Time(int day) { return m_Day0 + day * 86400L; }

        private ActivityConf CheckActivity(JsonData b, bool period)
        {
            Refuse(Str(b, "activity_id") != m_Activity.id || (period && Str(b, "period_id") != m_Activity.period_id), NotFound, "unknown activity or period");
            return m_Activity;
        }

        private object CouponActivityInfo(JsonData b)
        {
            var a = CheckActivity(b, false);
            return D("id", a.id, "period_id", a.period_id, "start_time", Time(a.start_day), "end_time", Time(a.end_day),
                "exchange_start_time", Time(a.exchange_start_day), "exchange_end_time", Time(a.exchange_end_day));
        }

        // Bingo while the activity runs and the user holds no unused coupon of that ticket; a bingo grants the coupon.
        private object CouponRequest(JsonData b)
        {
            var a = CheckActivity(b, true);
            User user = GetUser(b);
            var ticket = a.tickets.FirstOrDefault(t => t.id == Str(b, "ticket_id"));
            Refuse(ticket == null, NotFound, "unknown ticket");
            bool bingo = Now >= Time(a.start_day) && Now < Time(a.end_day)
                && !m_Coupons.Any(c => c.UserId == user.Id && c.TicketId == ticket.id && !c.Used);
            if (bingo)
                m_Coupons.Add(new Coupon { Id = m_Coupons.Count + 1, UserId = user.Id, TicketId = ticket.id, Value = ticket.value,
                    From = Date(Now), To = Date(Time(a.exchange_end_day)) });
            return D("is_bingo", bingo);
        }

        private object CouponRefer(JsonData b)
        {
            User user = GetUser(b);
            bool showUsed = Flag(b, "show_used");
            return m_Coupons.Where(c => c.UserId == user.Id && (showUsed || !c.Used)).Select(c => D("record_id", c.Id, "ticket_value", c.Value,
                "is_permanent", false, "valid_from", c.From, "valid_to", c.To, "is_used", c.Used, "withdraw_record_id", c.WithdrawId ?? "")).ToList();
        }

        private object CouponWithdraw(JsonData b)
        {
            User user = GetUser(b);
            Str(b, "real_name");
            Str(b, "id_card");
            long id;
            long.TryParse(Str(b, "ticket_record_id"), out id);
            var coupon = m_Coupons.FirstOrDefault(c => c.Id == id);
            Refuse(coupon == null || coupon.UserId != user.Id, NotFound, "unknown coupon");
            Refuse(coupon.Used, Refused, "coupon already used");
            Refuse(string.CompareOrdinal(Date(Now), coupon.From) < 0 || string.CompareOrdinal(Date(Now), coupon.To) >= 0, Refused, "coupon not valid today");
            var req = AddRequest(user, "coupon", coupon.TicketId, (long)Math.Round(coupon.Value * m_Withdraw.exchange_rate));
            coupon.Used = true;
            coupon.WithdrawId = (string)req["request_id"];
            return D("current_coin", user.Coin);
        }

        private User GetUser(JsonData b)
        {
            User user;
            Refuse(!m_Users.TryGetValue(Str(b, "user_id"), out user), UserNotFound, "unknown user");
            return user;
        }

        private static Dictionary<string, object> UserJson(User u)
        {
            return D("id", u.Id, "nickname", u.Nickname, "coin", u.Coin, "invite_code", u.InviteCode,
                "social", u.Social == null ? "" : u.Social.Substring(0, u.Social.IndexOf(':')), "inviter", u.Inviter ?? "");
        }

        private static void Refuse(bool when, int code, string msg)
        {
            if (when)
                throw new Refusal(code, msg);
        }

        private static string Str(JsonData b, string key, bool required = true)
        {
            string s = b.ContainsKey(key) && b[key] != null ? b[key].ToString() : null;
            Refuse(required && string.IsNullOrEmpty(s), BadRequest, "missing " + key);
            return s;
        }

        private static long Num(JsonData b, string key, long def)
        {
            string s = Str(b, key, false);
            long n;
            if (string.IsNullOrEmpty(s))
                return def;
            Refuse(!long.TryParse(s, out n), BadRequest, "bad number " + key);
            return n;
        }

        private static bool Flag(JsonData b, string key)
        {
            string s = Str(b, key, false);
            return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static Version FullVersion(string v)
        {
            var p = Version.Parse(v);
            return new Version(p.Major, p.Minor, Math.Max(p.Build, 0), Math.Max(p.Revision, 0));
        }

        private static long DayStart(long t)
        {
            return new DateTimeOffset(DateTimeOffset.FromUnixTimeSeconds(t).LocalDateTime.Date).ToUnixTimeSeconds();
        }

        private static string Date(long t)
        {
            return DateTimeOffset.FromUnixTimeSeconds(t).LocalDateTime.ToString("yyyy-MM-dd");
        }

        private static Dictionary<string, object> D(params object[] kv)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i < kv.Length; i += 2)
                d[(string)kv[i]] = kv[i + 1];
            return d;
        }

        private static T Load<T>(string name)
        {
            return JsonMapper.ToObject<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "CreditServerData", name)));
        }
    }
}
