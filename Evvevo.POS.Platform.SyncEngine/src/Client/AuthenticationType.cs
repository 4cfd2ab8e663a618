namespace Evvevo.POS.Platform.SyncEngine.Client
{
    /// <summary>
    /// Authentication type the caller names for a request; APIClient keeps it with the request and
    /// sends the headers it is given in every case.
    /// </summary>
    public enum AuthenticationType
    {
        /// <summary>
        /// Values follow declaration order from 0 (Basic = 1 ... KeyGenerator = 22), so inserting a
        /// member renumbers every member after it.
        /// </summary>
        None = 0,
        Basic,
        OAuth1,
        Oauth2,
        Key,
        Online,
        APIToken,
        TokenBased,
        CustomToken,
        Token,
        OAuth,
        DataBaseOverrideLoginPassCode,
        PlainText,
        HTTPHeaders,
        Default,
        Dapper,
        AuthenticationToken,
        DataBaseToken,
        BaseAppKey,
        APIManager,
        PublicKey,
        POSToken,
        KeyGenerator,
    }
}
