/*
 * Declares an empty internal class with no members.
 */
using OAuthLib.Evdeza.Accounts.Entity;

namespace OAuthLib.Evdeza.Accounts.Util
{
    internal class StorageUtil
    {

    }
}
