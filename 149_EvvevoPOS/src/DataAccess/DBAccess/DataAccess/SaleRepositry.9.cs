using Evvevo.POS.Core;
using Evvevo.POS.Core.Domain.Entities;
using Evvevo.POS.Core.Domain.Entities.Enums;
using Evvevo.POS.Core.Domain.Helpers;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Helpers.CurrentSession;
using Evvevo.POS.Core.Interfaces;
using Evvevo.POS.Core.Utilities;
using Evvevo.POS.Core.Utilities.Constants;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.DataBase.Models.Enums;
using Evvevo.POS.CoreHelper.EventArguments.UserActions;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using Evvevo.POS.DataAccess.Helper.Sync;
using Evvevo.POS.DataAccess.Utilities;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Platform.SyncEngine.Models;
using Newtonsoft.Json;
using PlatformSyncEngine = Evvevo.POS.Platform.SyncEngine;
using POSException = Evvevo.POS.Core.Exceptions;
namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public partial class SaleRepositry : ISaleRepository
    {
    }
}
