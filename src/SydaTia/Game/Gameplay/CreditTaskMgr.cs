/*
 * Handles a failed credit mission by logging its id and code as a warning and showing a fixed
 * failure message.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class CreditTaskMgr : TSingleton<CreditTaskMgr>
    {
        public void HandleMissionFailed(int code, string missionId)
        {
            Log.w("mission failed: " + missionId + " code = " + code);
            FloatMessage.S.ShowMsg("奖励领取失败，请稍后再试");
        }
    }
}
