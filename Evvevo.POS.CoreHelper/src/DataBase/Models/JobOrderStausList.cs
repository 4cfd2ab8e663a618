/*
 * Exposes all JobOrderStaus values through EnumHelper.GetValues; the expression body calls it
 * again on every access.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public static class JobOrderStausList
    {
        public static IEnumerable<JobOrderStaus> Values => EnumHelper.GetValues<JobOrderStaus>();
    }
}
