/*
 * Overrides ShortcutCreater's shortcut listing by awaiting the base call and returning its
 * OperationResult list of ShortcutEntry unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class ShortcutCreaterAccess : ShortcutCreater
    {
        public override async Task<OperationResult<List<ShortcutEntry>>> GetAllShortcuts()
        {
            return await base.GetAllShortcuts();
        }

    }
}
