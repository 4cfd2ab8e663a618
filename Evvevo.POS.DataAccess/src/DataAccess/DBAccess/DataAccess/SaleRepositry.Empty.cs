using Evvevo.POS.Core;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using PlatformSyncEngine = Evvevo.POS.Platform.SyncEngine;
using POSException = Evvevo.POS.Core.Exceptions;
namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public partial class SaleRepositry : ISaleRepository
    {
    }
}
