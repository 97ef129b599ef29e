namespace Ixberex
{
    public static class CreditHttpConfig
    {
        public static string wxAppid = "wx5a1f0c2e7d9b3468";
        public static string privacyAgreement = "https://promo.example/privacy.html";
        public static string userAgreement = "https://promo.example/agreement.html";
        public static string FAQ = "https://promo.example/faq.html";

        /// <summary>
        /// Base address of the credit server; every request goes to serverUrl + "/" + route.
        /// </summary>
        public static string serverUrl = "http://127.0.0.1:18086";

        /// <summary>
        /// Base address of the CDN that serves remote-config pictures (no trailing slash).
        /// </summary>
        public static string cdnUrl = "http://cdn.example";
    }

    public enum CreditEventID
    {
        OnCreditUserInfoFetched = 3000,
        OnCreditWithdrawProgressed,
        OnCreditMissionInfoFetched,
        OnCreditMissionVerified,
        OnCreditMissionDoubled,
        OnCreditMissionCompletionQueried,
        OnCreditInviteAward,
        OnCreditInviteInfoFetched,
    }

    /// <summary>
    /// Reply codes of the credit server. CODE_NET_ERROR is the client's own: no usable reply arrived.
    /// </summary>
    public enum CreditResponseDataCode
    {
        CODE_NET_ERROR = -1,
        CODE_OK = 0,
        CODE_BAD_REQUEST = 1,
        CODE_USER_NOT_FOUND = 2,
        CODE_COIN_NOT_ENOUGH = 3,
        CODE_NOT_FOUND = 4,
        CODE_REFUSED = 5,
        CODE_CLIENT_OUTDATED = 100,
    }
}
