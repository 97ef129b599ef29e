/*
 * Holds the current gameplay mode, which starts as ClassicMode, the only GamePlayMode value.
 */
using Ixberex;

namespace SydaTia.Game
{
    public enum GamePlayMode
    {
        ClassicMode,
    }

    public class GameWorldMgr : TSingleton<GameWorldMgr>
    {
        public GamePlayMode CurrentMode { get; set; } = GamePlayMode.ClassicMode;
    }
}
