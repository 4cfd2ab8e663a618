using System;
using System.Collections.Generic;
using System.IO;
using Evvevo.POS.CoreHelper.DataBase.Models;
using SQLite;
using SQLiteNetExtensions.Extensions;
using Xunit;

namespace Evvevo.POS.Tests.CoreHelper
{
    /// <summary>
    /// A CoreHelper model saved and read back with its children, as the repositories do it.
    /// </summary>
    public class ModelChildrenTests
    {
        [Fact]
        public void SessionIsSavedAndReadBackWithItsDenominations()
        {
            string path = Path.Combine(Path.GetTempPath(), "evvevo-children-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                using (var connection = new SQLiteConnection(path))
                {
                    connection.CreateTable<Session>();
                    connection.CreateTable<SessionDenomination>();
                    connection.CreateTable<PaymentSummary>();
                    connection.CreateTable<Denomination>();
                    var session = new Session
                    {
                        Id = 42,
                        UserName = "cashier",
                        SessionDenominations = new List<SessionDenomination>
                        {
                            new SessionDenomination { DenominationName = "Ten", DenominationValue = 10, Count = 3, TotalValue = 30 },
                            new SessionDenomination { DenominationName = "Five", DenominationValue = 5, Count = 1, TotalValue = 5 }
                        }
                    };

                    connection.InsertOrReplaceWithChildren(session, recursive: true);
                    Session read = connection.GetWithChildren<Session>(42L);

                    Assert.Equal("cashier", read.UserName);
                    Assert.Equal(2, read.SessionDenominations.Count);
                    Assert.All(read.SessionDenominations, d => Assert.Equal(42, d.SessionId));
                    Assert.Equal(35, read.SessionDenominations[0].TotalValue + read.SessionDenominations[1].TotalValue);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
