/*
 * This is the credit account state that DataClassHandler saves as JSON and refreshes from server
 * replies. CreditLocalData holds the user record with withdraw and achievement data nested inside
 * it. CreditJackpotData keeps invite totals under a handler of its own. Each update method
 * overwrites its fields from a reply payload and marks the data dirty, so auto-save, once enabled,
 * writes it at the next check. The nested objects share the parent's recorder through
 * OnDataLoadFinish, so a change inside them rewrites the parent's whole file.
 */
using System.Collections.Generic;
using static Ixberex.CreditHttpPortData;

namespace Ixberex
{
    /// <summary>
    /// The saved credit account: who the player is on the server and the last coin count it sent.
    /// </summary>
    public class CreditLocalData : IDataClass
    {
        public string userId = "";
        public string nickname = "";
        public string inviteCode = "";
        /// <summary>
        /// The coin count is kept as a decimal string, "0" by default.
        /// </summary>
        public string strPt = "0";
        public CreditWithdrawData withdrawData = new CreditWithdrawData();
        public CreditAchievementData achievementData = new CreditAchievementData();

        /// <summary>
        /// Load has already attached a recorder to this object. The nested objects are built by
        /// LitJson or by field initialisers without one, so they are linked here on every load.
        /// Without this link, their SetDataDirty calls would do nothing.
        /// </summary>
        public override void OnDataLoadFinish()
        {
            // An older file may lack these fields, leaving them null or empty, so defaults are
            // restored here.
            if (string.IsNullOrEmpty(strPt))
                strPt = "0";
            withdrawData = withdrawData ?? new CreditWithdrawData();
            achievementData = achievementData ?? new CreditAchievementData();
            withdrawData.SetDirtyRecorder(m_Recorder);
            achievementData.SetDirtyRecorder(m_Recorder);
        }

        public void UpdateNetData(UserInfo user)
        {
            // Null fields in the reply become empty strings, so the saved strings are never null.
            userId = user.id ?? "";
            nickname = user.nickname ?? "";
            inviteCode = user.invite_code ?? "";
            // The long coin count becomes its decimal string, for example 1500 becomes "1500".
            strPt = user.coin.ToString();
            SetDataDirty();
        }

        public void SetPtCount(BigInteger count)
        {
            strPt = count.ToString();
            SetDataDirty();
        }
    }

    public class CreditWithdrawData : DataDirtyHandler
    {
        /// <summary>
        /// Coins per yuan today.
        /// </summary>
        public double todayRatio;
        public List<Get_Withdraw_Info.Mission> missions = new List<Get_Withdraw_Info.Mission>();

        public void UpdateNetData(double rate, List<Get_Withdraw_Info.Mission> lstMission)
        {
            todayRatio = rate;
            // A null mission list is replaced with an empty one, so readers can iterate without a
            // null check.
            missions = lstMission ?? new List<Get_Withdraw_Info.Mission>();
            SetDataDirty();
        }
    }

    public class CreditAchievementData : DataDirtyHandler
    {
        /// <summary>
        /// Completions per mission id among the records last queried.
        /// </summary>
        public Dictionary<string, int> missionCounts = new Dictionary<string, int>();

        /// <summary>
        /// The counts are rebuilt from scratch on each call, so missions absent from the new
        /// records drop out. Records with mission ids a, b, a give {a: 2, b: 1}.
        /// </summary>
        public void UpdateNetData(List<Mission_Query.Record> records)
        {
            missionCounts = new Dictionary<string, int>();
            foreach (var record in records ?? new List<Mission_Query.Record>())
            {
                // When the id is not yet present, TryGetValue leaves count at 0, so the first
                // record stores 1. A null id is counted under "".
                missionCounts.TryGetValue(record.mission_id ?? "", out int count);
                missionCounts[record.mission_id ?? ""] = count + 1;
            }
            SetDataDirty();
        }
    }

    public class CreditJackpotData : IDataClass
    {
        public int inviteCount;
        public long inviteAward;
        public List<Get_Invitation_Record.Record> inviteRecords = new List<Get_Invitation_Record.Record>();

        /// <summary>
        /// data.data must not be null. A failed reply built by Fail has no data, and passing it
        /// here throws.
        /// </summary>
        public void UpdateInviteData(Get_Invitation_Record.DataReceive data)
        {
            inviteCount = data.data.count;
            inviteAward = data.data.award_total;
            inviteRecords = data.data.records ?? new List<Get_Invitation_Record.Record>();
            SetDataDirty();
        }
    }
}
