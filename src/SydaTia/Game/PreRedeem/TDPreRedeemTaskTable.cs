/*
 * Reads the task button-label table from JSON on the first lookup and caches it by task type id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace SydaTia.Game
{
    /// <summary>
    /// One row of Data/TDPreRedeemTask.json: a task type and its button labels
    /// (1: not done, 2: reward ready, 3: done for today).
    /// </summary>
    public class TDPreRedeemTask
    {
        public int taskTypeId;
        public string btnName1;
        public string btnName2;
        public string btnName3;
    }

    public static class TDPreRedeemTaskTable
    {
        /// <summary>
        /// Null until the first GetData call, which fills it; later calls reuse it.
        /// </summary>
        private static Dictionary<int, TDPreRedeemTask> m_DicData;

        public static TDPreRedeemTask GetData(int typeId)
        {
            if (m_DicData == null)
            {
                m_DicData = new Dictionary<int, TDPreRedeemTask>();
                // Reads Data/TDPreRedeemTask.json under the application base directory, not
                // through Unity Resources.
                string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "TDPreRedeemTask.json"));
                foreach (var row in JsonMapper.ToObject<List<TDPreRedeemTask>>(text))
                {
                    // If two rows share a taskTypeId, the later row replaces the earlier one.
                    m_DicData[row.taskTypeId] = row;
                }
            }
            TDPreRedeemTask data;
            // An unknown type id leaves data null, so callers get null.
            m_DicData.TryGetValue(typeId, out data);
            return data;
        }
    }
}
