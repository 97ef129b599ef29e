/*
 * InitDataPull asks HttpTime to fetch the server time. LoginDataPull resets a pending-pull counter
 * that each pull raises and DataPullEnd lowers.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SydaTia.Game
{
    public class HttpRequest : TSingleton<HttpRequest>
    {
        int PullDataSum = 0;
        public void InitDataPull()
        {
            TSingleton<HttpTime>.S.PullUtcTime();
        }

        public void LoginDataPull()
        {
            PullDataSum = 0;
            PullAccountInfo();
        }

        public void DataPullEnd()
        {
            PullDataSum--;
        }

        void PullAccountInfo()
        {
            // Raised and lowered in the same call, so the counter is back at 0 after
            // LoginDataPull.
            PullDataSum++;

            DataPullEnd();
        }
    }
}
