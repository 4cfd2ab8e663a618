/*
 * Keeps user records and their tokens in a SQLite database through one lazily created sqlite-net
 * connection. DbPath must be set before the first GetInstance call, which opens the file and
 * creates both tables if needed. Unless InDebugMode is set, AddToken and UpdateToken protect token
 * text with CryptographyUtil and reads unprotect it, so the flag must match between writing and
 * reading. Writes after setup take WriteLock, and adding or deleting a user runs its steps in one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OAuthLib.Evdeza.Accounts.Entity;
using SQLite;

namespace OAuthLib.Evdeza.Accounts.Util
{
    internal class SQLiteUtil : IDisposable
    {
        private static readonly object InstanceLock = new object();
        private static readonly object WriteLock = new object();

        private SQLiteConnection SQLiteConn;
        /// <summary>
        /// Volatile, so a thread that skips the lock in GetInstance sees a fully built instance.
        /// </summary>
        private static volatile SQLiteUtil thisInstance = null;
        private SQLiteUtil()
        {
        }

        internal static string DbPath = string.Empty;
        internal static bool InDebugMode = false;

        internal static SQLiteUtil GetInstance()
        {
            // The instance is opened and its tables are created before it is stored, so no thread
            // gets a half-ready object. If Init throws, the exception propagates and thisInstance
            // stays null.
            if (thisInstance == null)
            {
                lock (InstanceLock)
                {
                    if (thisInstance == null)
                    {
                        var instance = new SQLiteUtil();
                        instance.Init();
                        instance.CreateTables();
                        thisInstance = instance;
                    }
                }
            }

            return thisInstance;
        }

        private void Init()
        {
            // The second argument makes sqlite-net store DateTime values as ticks.
            if (DbPath != string.Empty && DbPath != null)
                SQLiteConn = new SQLiteConnection(DbPath, true);
            else
                throw new Exception("DBPath is null");
        }

        private void CreateTables()
        {
            // IF NOT EXISTS lets this run on every start without touching existing data. The user
            // table comes first because the token table's foreign key names it.
            string userTableCmd = "CREATE TABLE IF NOT EXISTS UserDataTable (Email varchar(128), Location varchar(8), Zuid varchar(16) NOT NULL, DisplayName varchar(128), Scopes varchar(256), " +
                "AccountsBaseURL varchar(32), PhotoArray blob, PRIMARY KEY (Zuid)) ";
            Execute(userTableCmd);
            string userTableName = GetMapping<UserDataTable>().TableName;
            // The (Zuid, Type) primary key allows one token row per type for each user.
            var tokenTableCmd = "CREATE TABLE IF NOT EXISTS TokenTable (Token varchar(2048) NOT NULL, Type varchar(4) NOT NULL, Expiry varchar(16) NOT NULL, Scopes varchar(256), Zuid varchar(16), PRIMARY KEY (Zuid,Type) " +
                            ",FOREIGN KEY (Zuid) REFERENCES " + userTableName + "(Zuid))";
            Execute(tokenTableCmd);
        }

        internal UserData GetFromUserDataTable(string zuid)
        {
            if (zuid == null)
            {
                return null;
            }

            var user = Find<UserDataTable>(zuid);
            return user?.GetUserData();
        }

        internal ZOAuthToken GetFromTokenTable(string zuid, string type)
        {
            var cmd = "SELECT * FROM TokenTable WHERE Zuid = ? AND Type = ?";
            var tokenRow = CreateCommand(cmd, zuid, type).ExecuteQuery<TokenTable>().FirstOrDefault();
            if (tokenRow == null)
            {
                return null;
            }
            // The stored Token is ciphertext unless InDebugMode is set. Reading with a different
            // setting than the one used for writing gives wrong text or an exception.
            if (!InDebugMode)
            {
                return CryptographyUtil.GetDecryptedToken(tokenRow).GetZOAuthToken();
            }
            else
            {
                return tokenRow.GetZOAuthToken();
            }
        }

        /// <summary>
        /// Always returns three entries, in the order AT, RT, CS; a type with no stored row appears
        /// as null.
        /// </summary>
        internal List<ZOAuthToken> GetAllTokensOf(string zuid)
        {
            return new List<ZOAuthToken>
            {
                GetFromTokenTable(zuid, "AT"), GetFromTokenTable(zuid, "RT"), GetFromTokenTable(zuid, "CS")
            };
        }

        internal List<UserData> GetAllUsers()
        {
            List<UserData> users = new List<UserData>();
            var cmd = "SELECT * FROM UserDataTable";
            var userList = CreateCommand(cmd).ExecuteQuery<UserDataTable>();
            foreach (UserDataTable user in userList)
            {
                users.Add(user.GetUserData());
            }

            return users;
        }

        internal int GetUserCount()
        {
            // Loads every user row to count them.
            return SQLiteConn.Query<UserDataTable>("SELECT * FROM UserDataTable").Count;
        }

        internal void AddNewUser(UserData userData, List<ZOAuthToken> tokenList)
        {
            // The user row is inserted before its tokens. If any insert throws, RunInTransaction
            // rolls everything back and rethrows.
            SQLiteConn.RunInTransaction(() =>
            {
                AddUser(userData.GetUserDataTable());
                foreach (ZOAuthToken token in tokenList)
                {
                    AddToken(token.GetTokenTable(userData.Zuid));
                }
            });
        }

        internal void AddUser(UserDataTable userTable)
        {
            lock (WriteLock)
            {
                Insert(userTable);
            }
        }

        internal void AddToken(TokenTable token)
        {
            // Encryption replaces Token on the passed object itself, so the caller's instance
            // holds ciphertext after this call.
            if (!InDebugMode)
            {
                token = CryptographyUtil.GetEncryptedToken(token);
            }
            lock (WriteLock)
            {
                Insert(token);
            }
        }

        internal void UpdateUser(UserDataTable userTable)
        {
            lock (WriteLock)
            {
                Update(userTable);
            }
        }

        internal void UpdateToken(TokenTable token)
        {
            if (!InDebugMode)
            {
                token = CryptographyUtil.GetEncryptedToken(token);
            }

            lock (WriteLock)
            {
                // Only updates an existing row with the same Type and Zuid; if none exists,
                // nothing is written.
                UpdateTokenTable(token);
            }
        }

        internal void UpdateAllTokensScope(UserData userData, string scope)
        {
            // Rows are read as stored, so each Token is written back unchanged without another
            // encryption pass, and only Scopes changes.
            var cmd = "SELECT * FROM TokenTable where Zuid = ?";
            var tokens = CreateCommand(cmd, userData.Zuid).ExecuteQuery<TokenTable>();
            foreach (TokenTable token in tokens)
            {
                token.Scopes = scope;
                UpdateTokenTable(token);
            }
        }

        private void UpdateTokenTable(TokenTable token)
        {
            string cmd = "UPDATE TokenTable SET Token = ?, Expiry = ?, Scopes = ? Where Type = ? AND Zuid = ?";
            // WriteLock is re-entrant, so this also works when UpdateToken already holds it.
            lock (WriteLock)
            {
                CreateCommand(cmd, token.Token, token.Expiry, token.Scopes, token.Type, token.Zuid).ExecuteNonQuery();
            }
        }

        internal void DeleteUser(string zuid)
        {
            // Tokens go first so no token row is left pointing at a removed user. A failure rolls
            // back both deletes.
            SQLiteConn.RunInTransaction(() =>
            {
                DeleteAllTokensOf(zuid);
                DeleteUserInfoOf(zuid);
            });
        }

        private bool DeleteUserInfoOf(string zuid)
        {
            var cmd = "DELETE FROM UserDataTable WHERE Zuid = ?";
            lock (WriteLock)
            {
                CreateCommand(cmd, zuid).ExecuteNonQuery();
            }
            return true;
        }

        private void DeleteAllTokensOf(string zuid)
        {
            var cmd = "DELETE FROM TokenTable WHERE Zuid = ?";
            lock (WriteLock)
            {
                CreateCommand(cmd, zuid).ExecuteNonQuery();
            }
        }

        internal void DeleteFromTokenTable(TokenTable token)
        {
            var cmd = "DELETE FROM TokenTable WHERE Zuid = ? AND Type = ?";
            lock (WriteLock)
            {
                CreateCommand(cmd, token.Zuid, token.Type).ExecuteNonQuery();
            }
        }

        internal void DeleteTables()
        {
            // Drops only TokenTable and keeps UserDataTable; the connection is then closed.
            string cmd = "DROP Table TokenTable";
            lock (WriteLock)
            {
                CreateCommand(cmd).ExecuteNonQuery();
            }

            SQLiteConn.Commit();
            CloseConnection();
        }

        private SQLiteCommand CreateCommand(string cmdText, params object[] args)
        {
            return SQLiteConn.CreateCommand(cmdText, args);
        }

        private TableMapping GetMapping<T>()
        {
            return SQLiteConn.GetMapping<T>();
        }

        private T Find<T>(object pk) where T : new()
        {
            return SQLiteConn.Find<T>(pk);
        }

        private int Execute(string query, params object[] args)
        {
            return SQLiteConn.Execute(query, args);
        }

        private int Insert(object obj)
        {
            // An empty extra clause gives a plain INSERT, so a row whose key already exists makes
            // it throw instead of replacing the row.
            return SQLiteConn.Insert(obj, string.Empty, obj.GetType());
        }

        /// <summary>
        /// Only PhotoArray is written; every other field of the passed row is ignored.
        /// </summary>
        private int Update(UserDataTable user)
        {
            var cmd = "UPDATE UserDataTable SET PhotoArray = ? WHERE Zuid = ?";
            return Execute(cmd, user.PhotoArray, user.Zuid);
        }

        internal void Commit()
        {
            SQLiteConn.Commit();
        }

        public void CloseConnection()
        {
            try
            {
                SQLiteConn.Close();
            }
            catch
            {
            }
        }
        #region Disposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private bool disposed = false;
        private System.Runtime.InteropServices.SafeHandle handle =
            new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// The disposed flag turns repeated calls into no-ops. Clearing thisInstance lets the next
        /// GetInstance open a fresh connection.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                handle.Dispose();
                thisInstance = null;
            }
            SQLiteConn.Dispose();
            disposed = true;
        }
        #endregion
    }
}
