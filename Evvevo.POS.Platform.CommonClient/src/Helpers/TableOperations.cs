/*
 * Sets up and clears the local SQLite tables for sale records and their detail rows, using the
 * connection held by the assigned SyncEngine. CreateTables makes the fifteen tables in one
 * transaction and then turns on foreign key checks. DropRegisteredTables empties those same
 * fifteen tables but keeps them. SyncEngine must be assigned before either call, or a
 * NullReferenceException follows.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.CommonClient.Helpers
{
    public class TableOperations : ITableOperations
    {

        /// <summary>
        /// Supplies the SQLite connection that every method here uses; nothing in this class
        /// assigns it.
        /// </summary>
        public SyncEngine.Helpers.SyncEngine SyncEngine { get; set; }

        public void CreateTables()
        {
            // RunInTransaction commits when the lambda finishes. If any CreateTable throws, it
            // rolls back and rethrows, so a failed run leaves none of its new tables behind.
            SyncEngine.SQLiteConnection.RunInTransaction(() =>
            {
                SyncEngine.SQLiteConnection.CreateTable<Sale>();
                SyncEngine.SQLiteConnection.CreateTable<SaleCustomer>();
                SyncEngine.SQLiteConnection.CreateTable<SaleCustomerAttribute>();
                SyncEngine.SQLiteConnection.CreateTable<SaleDenomination>();
                SyncEngine.SQLiteConnection.CreateTable<SaleDoctor>();
                SyncEngine.SQLiteConnection.CreateTable<SaleIngredient>();
                SyncEngine.SQLiteConnection.CreateTable<SaleMatrixDetail>();
                SyncEngine.SQLiteConnection.CreateTable<SalePayment>();
                SyncEngine.SQLiteConnection.CreateTable<SaleProduct>();
                SyncEngine.SQLiteConnection.CreateTable<SaleProductTax>();
                SyncEngine.SQLiteConnection.CreateTable<SaleSerialDetail>();
                SyncEngine.SQLiteConnection.CreateTable<SaleTax>();
                SyncEngine.SQLiteConnection.CreateTable<SaleCnDetails>();
                SyncEngine.SQLiteConnection.CreateTable<SaleRrnDetails>();
                SyncEngine.SQLiteConnection.CreateTable<SaleGiftVoucherDetail>();
            });
            SyncEngine.SQLiteConnection.Commit();
            SyncEngine.SQLiteConnection.Execute("PRAGMA foreign_keys = ON");
        }

        /// <summary>
        /// Declared async but awaits nothing, so the rows are already deleted by the time the task
        /// is returned.
        /// </summary>
        public async Task DropRegisteredTables()
        {
            DropTables();
        }

        public async Task DropUnRegisteredTables()
        {
        }

        private void DropTables()
        {
            // Deletes every row but keeps the tables and their schema. As in CreateTables, an
            // exception rolls back all fifteen deletions.
            SyncEngine.SQLiteConnection.RunInTransaction(() =>
            {
                SyncEngine.SQLiteConnection.DeleteAll<Sale>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleCustomer>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleCustomerAttribute>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleDenomination>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleDoctor>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleIngredient>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleMatrixDetail>();
                SyncEngine.SQLiteConnection.DeleteAll<SalePayment>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleProduct>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleProductTax>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleSerialDetail>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleTax>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleCnDetails>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleRrnDetails>();
                SyncEngine.SQLiteConnection.DeleteAll<SaleGiftVoucherDetail>();
            });
            SyncEngine.SQLiteConnection.Commit();
            SyncEngine.SQLiteConnection.Execute("PRAGMA foreign_keys = ON");
        }
    }
}
