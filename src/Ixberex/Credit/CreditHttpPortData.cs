/*
 * These are field-only classes that LitJson fills from credit-server replies. Reply carries code
 * and msg, Reply<T> adds data, and each route has a nested class whose DataReceive fixes data to
 * that route's payload type. Post<T> requires T : Reply, new(), so each DataReceive is a
 * parameterless class deriving from Reply. Some payload types are reused: Exchange_Request replies
 * with Withdraw_Request.SubData, and Store_Data and Retrieve_Data both carry KeyValue.
 */
using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// Reply types of the credit server; field names are the JSON names.
    /// </summary>
    public class CreditHttpPortData
    {
        /// <summary>
        /// code is read against CreditResponseDataCode, where 0 means success. The value -1 never
        /// comes from the server; Fail sets it on the client.
        /// </summary>
        public class Reply
        {
            /// <summary>
            /// A reply without a code field leaves code at 0.
            /// </summary>
            public int code;
            public string msg;
        }

        public class Reply<T> : Reply
        {
            /// <summary>
            /// data keeps its default, null for class types, when the JSON has no data field. This
            /// is the case in every reply built by Fail.
            /// </summary>
            public T data;
        }

        public class UserInfo
        {
            public string id;
            public string nickname;
            public long coin;
            public string invite_code;
            public string social;
            public string inviter;
        }

        /// <summary>
        /// RegisterGuest, BindSocial and GetUserInfo all reply with this type.
        /// CreditLocalData.UpdateNetData copies its fields.
        /// </summary>
        public class UserDataReceive : Reply<UserInfo> { }

        public class Health_Check
        {
            /// <summary>
            /// HealthCheck passes server_time on to its callback as a string.
            /// </summary>
            public class SubData { public long server_time; }
            public class DataReceive : Reply<SubData> { }
        }

        public class User_Ranking
        {
            public class SubData { public int rank; public string id; public string nickname; public long coin; }
            public class DataReceive : Reply<List<SubData>> { }
        }

        public class Get_Mission_Info
        {
            /// <summary>
            /// Each list item holds one mission's today and total counts.
            /// </summary>
            public class SubData { public string mission_id; public int today_count; public int total_count; public long today_coin; }
            public class DataReceive : Reply<List<SubData>> { }
        }

        public class Mission_Submit
        {
            /// <summary>
            /// coin_delta is this submission's change in coins. current_coin is the balance after
            /// it.
            /// </summary>
            public class SubData { public string record_id; public string mission_id; public long coin_delta; public long current_coin; }
            public class DataReceive : Reply<SubData> { }
        }

        public class Mission_Submit_Multi
        {
            public class SubData { public string record_id; public long coin_delta; public long current_coin; }
            public class DataReceive : Reply<SubData> { }
        }

        public class Mission_Query
        {
            public class Record { public string id; public string mission_id; public long coin_delta; public long time; }
            /// <summary>
            /// total comes from the server and is separate from records.Count. The query itself is
            /// paged by size and index.
            /// </summary>
            public class SubData { public int total; public List<Record> records; }
            public class DataReceive : Reply<SubData> { }
        }

        public class Withdraw_Request
        {
            public class SubData { public string request_id; public long current_coin; }
            public class DataReceive : Reply<SubData> { }
        }

        public class Get_Withdraw_Info
        {
            public class Mission { public string id; public long coin; public double amount; public int times; }
            /// <summary>
            /// CreditWithdrawData keeps today_exchange_rate as todayRatio, together with the
            /// missions list.
            /// </summary>
            public class SubData { public double today_exchange_rate; public List<Mission> missions; }
            public class DataReceive : Reply<SubData> { }
        }

        public class Exchange_Request
        {
            /// <summary>
            /// An exchange reply has the same shape as a withdraw reply: a request id and the
            /// remaining coins.
            /// </summary>
            public class DataReceive : Reply<Withdraw_Request.SubData> { }
        }

        public class Bind_Invitation
        {
            /// <summary>
            /// The bound user's record comes back together with the new balance and the award for
            /// binding.
            /// </summary>
            public class SubData { public UserInfo user; public long current_coin; public long award; }
            public class DataReceive : Reply<SubData> { }
        }

        public class Get_Invitation_Record
        {
            /// <summary>
            /// CreditJackpotData stores these records and the count and award_total of SubData.
            /// </summary>
            public class Record { public string user_id; public string nickname; public long award; public long time; }
            public class SubData { public int count; public long award_total; public List<Record> records; }
            public class DataReceive : Reply<SubData> { }
        }

        /// <summary>
        /// value is a string in both directions, in store_data requests and in the retrieve_data
        /// reply.
        /// </summary>
        public class KeyValue { public string key; public string value; }

        public class Store_Data
        {
            public class DataReceive : Reply<KeyValue> { }
        }

        public class Retrieve_Data
        {
            public class DataReceive : Reply<KeyValue> { }
        }

        public class GetCashConponActivityInfo
        {
            public class SubData
            {
                public string id;
                public string period_id;
                /// <summary>
                /// The start and end fields are numbers. The coupon record validity further down is
                /// sent as strings.
                /// </summary>
                public long start_time;
                public long end_time;
                public long exchange_start_time;
                public long exchange_end_time;
            }
            public class DataReceive : Reply<SubData> { }
        }

        public class GetCashConponActivityTicket
        {
            public class SubData { public string id; public int order_no; public string name; public double value; }
            public class DataReceive : Reply<List<SubData>> { }
        }

        public class GetCashConponRequest
        {
            /// <summary>
            /// is_bingo is the only field of a coupon request reply.
            /// </summary>
            public class SubData { public bool is_bingo; }
            public class DataReceive : Reply<SubData> { }
        }

        public class GetCashConponRefer
        {
            public class SubData
            {
                /// <summary>
                /// record_id is a long here, while GetCashConponWithdraw sends ticket_record_id as
                /// a string.
                /// </summary>
                public long record_id;
                public double ticket_value;
                public bool is_permanent;
                /// <summary>
                /// valid_from and valid_to arrive as strings.
                /// </summary>
                public string valid_from;
                public string valid_to;
                public bool is_used;
                public string withdraw_record_id;
            }
            public class DataReceive : Reply<List<SubData>> { }
        }

        public class GetCashConponWithdraw
        {
            public class SubData { public long current_coin; }
            public class DataReceive : Reply<SubData> { }
        }
    }
}
