/*
 * Releases the serial numbers held by serialized bill items. Each such line is converted to a
 * model, flagged as not used and committed through the serial item repository with the view
 * model's sync engine, one awaited commit at a time.
 */
using System.Windows;
using System.Linq;
using System;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public partial class SalesCustomizationViewModel : ViewModelBase
    {
        private async void SetNotAvailableSerialNumberAsUsed()
        {
            // Product type is compared after invariant upper-casing, so any casing of "serialized"
            // matches; lines without a serial number are skipped.
            var serializedProducts = BillGridModelItems?.BillItem?.Where(i => i.ProductType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) ==
              "SERIALIZED" && i.SerialNumber != null);

            // A null bill grid or item list yields null, and null > 0 is false, so nothing is
            // committed.
            if (serializedProducts?.Count() > 0)
            {
                foreach (var product in serializedProducts)
                {
                    var serialNumber = product?.SerialNumber.ToModel();
                    serialNumber.Used = false;
                    // Commits run one after another, and none can be cancelled.
                    await new SerialItemRepositryAccess()
                        .CommitSerialNumberDataAsync(serialNumber, SyncEngine, System.Threading.CancellationToken.None);
                }
            }
        }
    }
}
