/*
 * Saves CoreHelper models together with their child rows, using the SQLiteNetExtensions
 * WithChildren calls, and reads them back with GetWithChildren. Each test works on an in-memory
 * database from Till.Database that holds only the tables it names. The `using` disposes the
 * connection, which discards the database. The checks confirm that children come back in full and
 * are linked to their parent's key.
 */
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.DataAccess;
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
            // Session is created together with SessionDenomination, PaymentSummary and
            // Denomination. The engine's connection is to ":memory:", so closing it at the end of
            // the test drops all data.
            using var connection = Till.Database(typeof(Session), typeof(SessionDenomination), typeof(PaymentSummary), typeof(Denomination)).SQLiteConnection;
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
            // The key is passed as 42L, a long, to match the key type the lookup expects.
            Session read = connection.GetWithChildren<Session>(42L);

            Assert.Equal("cashier", read.UserName);
            Assert.Equal(2, read.SessionDenominations.Count);
            Assert.All(read.SessionDenominations, d => Assert.Equal(42, d.SessionId));
            // 30 + 5 = 35. Adding the two totals keeps the check independent of the order the rows
            // come back in.
            Assert.Equal(35, read.SessionDenominations[0].TotalValue + read.SessionDenominations[1].TotalValue);
        }

        [Fact]
        public void PrescriptionIsSavedAndReadBackWithItsDetails()
        {
            using var connection = Till.Database(typeof(Prescription), typeof(PrescriptionDtl)).SQLiteConnection;
            var prescription = new Prescription
            {
                PrescriptionPK = 7,
                UserPrescriptionid = "RX-7",
                PrescriptionDtl = new List<PrescriptionDtl>
                {
                    new PrescriptionDtl { PrescriptionFK = 7, PrescriptonItemCode = 101, PrescribedQty = 2 },
                    new PrescriptionDtl { PrescriptionFK = 7, PrescriptonItemCode = 102, PrescribedQty = 1 }
                }
            };

            // The All variant takes a collection, so the single prescription is wrapped in an
            // array.
            connection.InsertOrReplaceAllWithChildren(new[] { prescription }, recursive: true);
            Prescription read = connection.GetWithChildren<Prescription>(7L);

            // The item codes are sorted before comparing, so the check does not depend on the
            // order in which the detail rows are returned.
            Assert.Equal(new long[] { 101, 102 }, read.PrescriptionDtl.Select(d => d.PrescriptonItemCode).OrderBy(c => c));
        }
    }
}
