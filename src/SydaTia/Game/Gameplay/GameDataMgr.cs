/*
 * Exposes the saved ClassicModeData through DataClassHandler and turns on its auto-save when the
 * singleton initialises. Each Add method changes a prop count and marks the data dirty so the
 * change is picked up by saving.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class GameDataMgr : TSingleton<GameDataMgr>
    {
        public override void OnSingletonInit()
        {
            DataClassHandler<ClassicModeData>.EnableAutoSave();
        }

        public ClassicModeData GetClassicModeData()
        {
            return DataClassHandler<ClassicModeData>.data;
        }
    }

    /// <summary>
    /// Saved prop counts of the classic mode.
    /// </summary>
    public class ClassicModeData : IDataClass
    {
        public int clickToChangePropCount;
        public int refreshPropCount;
        public int clickClearPropCount;

        /// <summary>
        /// The count is added as given, so a negative count subtracts with no floor at zero.
        /// </summary>
        public void AddClickToChangePropCount(int count)
        {
            clickToChangePropCount += count;
            SetDataDirty();
        }

        public void AddRefreshPropCount(int count)
        {
            refreshPropCount += count;
            SetDataDirty();
        }

        public void AddClickClearPropCount(int count)
        {
            clickClearPropCount += count;
            SetDataDirty();
        }
    }
}
