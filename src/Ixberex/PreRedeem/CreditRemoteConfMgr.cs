/*
 * Keeps the pre-redeem remote config handler, passes the channel to it in Init, and builds GET
 * requests for the remote_config endpoint.
 */
using System;
using Proyecto26;

namespace Ixberex
{
    /// <summary>
    /// Owns the remote config handlers and builds their requests.
    /// </summary>
    public class CreditRemoteConfMgr : TSingleton<CreditRemoteConfMgr>
    {
        public PreRedeemRCHandler preRedeemRCHandler = new PreRedeemRCHandler("preredeem_key");

        public void Init(string channelId)
        {
            preRedeemRCHandler.Init(channelId);
        }

        public RequestHelper GetRequestHelper_Get(string key, string channelId)
        {
            return new RequestHelper
            {
                Uri = string.Format("{0}/remote_config?key={1}&channel={2}", CreditHttpConfig.serverUrl, Uri.EscapeDataString(key), Uri.EscapeDataString(channelId ?? "all")),
                Method = "GET",
            };
        }
    }
}
