/*
 * Models OAuth tokens and their stored form. ZToken is the public result handed to callers,
 * holding either a token with its absolute expiry and remaining lifetime, or an error status with
 * its exception. ZOAuthToken adds scopes, a type tag and expiry checks with a safety margin;
 * TokenTable is the SQLite row, keeping expiry as a string.
 */
using OAuthLib.Evdeza.Accounts.Models;
using OAuthLib.Evdeza.Accounts.Util;
using SQLite;
using System;

namespace OAuthLib.Evdeza.Accounts.Entity
{
    internal class ZOAuthToken : ZToken
    {
        #region Constants
        internal const String TYPE_ACCESS_TOKEN = "AT";
        internal const String TYPE_REFRESH_TOKEN = "RT";
        internal const String TYPE_CLIENT_SECRET = "CS";
        internal const Int64 OffsetForWMS = 7 * 60 * 1000;
        internal const Int64 RegularOffset = 1 * 60 * 1000;
        #endregion
        #region Member Variables
        internal String Scopes { get; private set; }
        internal String Type { get; private set; }
        #endregion
        #region Constructor
        internal ZOAuthToken(String token, Int64 validUpto, String scopes, String type) : base(token, validUpto)
        {
            Scopes = scopes;
            Type = type;
        }
        internal ZOAuthToken(ZErrorCodes status, Exception exception) : base(status, exception) { }
        #endregion
        #region Internal Methods
        internal Boolean IsAccessToken() => Type.Equals(TYPE_ACCESS_TOKEN);

        /// <summary>
        /// Only access tokens count as expired, and expiry is brought forward by 7 minutes when
        /// specialCase is set, else 1 minute; with ValidUpto at 10:00 and specialCase false, the
        /// token is expired from just after 9:59.
        /// </summary>
        internal Boolean HasExpired(Boolean specialCase) => (IsAccessToken() && ValidUpto - (specialCase ? OffsetForWMS : RegularOffset) < DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

        internal ZOAuthToken ReturnOffsetOAuthToken()
        {
            // Shortens the reported lifetime by the 7-minute margin, changing this instance and
            // returning it.
            ExpiresIn -= OffsetForWMS;
            return this;
        }
        internal ZToken GetZToken()
        {
            // ExpiresIn set in the constructor goes stale, so it is recomputed against the current
            // clock; a negative value means already expired.
            ExpiresIn = ValidUpto - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return this;
        }
        #endregion
        #region Database Operations
        internal TokenTable GetTokenTable(String zuid) => new TokenTable()
        {
            Zuid = zuid,
            Expiry = ValidUpto.ToString(),
            Scopes = Scopes,
            Token = Token,
            Type = Type
        };
        #endregion
    }

    public class ZToken
    {
        public String Token { get; internal set; }
        public Int64 ExpiresIn { get; internal set; }
        public ZErrorCodes Status { get; internal set; }
        public Exception Exception { get; internal set; }

        /// <summary>
        /// -1 marks an error token with no expiry, which makes the computed ExpiresIn negative.
        /// </summary>
        internal Int64 ValidUpto { get; private set; } = -1;

        internal ZToken(String token, Int64 validUpto) : this(token, validUpto, ZErrorCodes.ok, null) { }
        internal ZToken(ZErrorCodes errorCode, Exception exception) : this(null, -1, errorCode, exception) { }
        internal ZToken(String token, Int64 validUpto, ZErrorCodes status, Exception exception)
        {
            Token = token;
            ValidUpto = validUpto;
            ExpiresIn = validUpto - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            Status = status;
            Exception = exception;
        }
    }

    [Table("TokenTable")]
    internal class TokenTable
    {
        [NotNull, MaxLength(16)]
        public String Zuid { get; set; }
        /// <summary>
        /// The token text is the primary key, so each stored token string has one row while one
        /// Zuid can own several.
        /// </summary>
        [PrimaryKey, MaxLength(2048)]
        public String Token { get; set; }
        [MaxLength(256)]
        public String Scopes { get; set; }
        [NotNull, MaxLength(16)]
        public String Expiry { get; set; }
        [NotNull, MaxLength(4)]
        public String Type { get; set; }
        /// <summary>
        /// Int64.Parse throws unless Expiry holds a plain integer, as GetTokenTable writes it via
        /// ToString.
        /// </summary>
        internal ZOAuthToken GetZOAuthToken() => new ZOAuthToken(Token, Int64.Parse(Expiry), Scopes, Type);
    }
}
