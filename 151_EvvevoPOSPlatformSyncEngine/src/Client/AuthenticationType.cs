namespace Evvevo.POS.Platform.SyncEngine.Client
{
    /// <summary>
    /// Authentication type
    /// </summary>
    public enum AuthenticationType
    {
        None = 0,
        Basic,
        OAuth1,
        Oauth2,
        Key,
    }
}
