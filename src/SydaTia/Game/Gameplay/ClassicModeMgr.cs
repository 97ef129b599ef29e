using Ixberex;

namespace SydaTia.Game
{
    public class ClassicModeMgr : TMonoSingleton<ClassicModeMgr>
    {
        public int CurrentLevel { get; private set; } = 1;

        /// <summary>
        /// True when the level-complete bonus is submitted to the credit server.
        /// </summary>
        public bool IsCommitLevelCompleteBonusMissionToServer { get; set; }

        public bool IsLevelComplete { get; set; }

        public void StartNextLevel()
        {
            CurrentLevel++;
            IsLevelComplete = false;
            Log.i("ClassicMode start level " + CurrentLevel);
        }
    }
}
