using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace SydaTia.Game
{
    /// <summary>
    /// One row of Data/TDPreRedeemWheelRewardTable.json. It holds from spin "spin" of the day
    /// until the next row; "days"[d - 1] maps wheel slot id to weight on activity day d.
    /// </summary>
    public class TDPreRedeemWheelReward
    {
        public int spin;
        public List<Dictionary<string, int>> days;

        /// <summary>
        /// A new dictionary each call (callers remove from it); null when the row has nothing for
        /// that day.
        /// </summary>
        public Dictionary<int, int> GetDicReward(int day)
        {
            if (days == null || day < 1 || day > days.Count || days[day - 1] == null)
            {
                return null;
            }
            var dic = new Dictionary<int, int>();
            foreach (var item in days[day - 1])
            {
                dic.Add(int.Parse(item.Key), item.Value);
            }
            return dic;
        }
    }

    public static class TDPreRedeemWheelRewardTable
    {
        private static List<TDPreRedeemWheelReward> m_LstData;

        /// <summary>
        /// The row with the largest "spin" not above the given spin; null before the first row.
        /// </summary>
        public static TDPreRedeemWheelReward GetWheelReward(int spin)
        {
            if (m_LstData == null)
            {
                string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "TDPreRedeemWheelRewardTable.json"));
                m_LstData = JsonMapper.ToObject<List<TDPreRedeemWheelReward>>(text);
                m_LstData.Sort((a, b) => a.spin.CompareTo(b.spin));
            }
            TDPreRedeemWheelReward result = null;
            for (int i = 0; i < m_LstData.Count; i++)
            {
                if (m_LstData[i].spin <= spin)
                {
                    result = m_LstData[i];
                }
            }
            return result;
        }
    }
}
