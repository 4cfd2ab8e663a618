/*
 * Optical sources numbered from 1, each with Description text. Outlet is shown as "branch", and
 * the default value 0 names no member.
 */
using System.ComponentModel;

namespace Evvevo.POS.Core.Domain.Models
{
    public enum OpticalSource
    {
        [Description("I'm Sending")]
        IAmSending = 1,

        [Description("Warehouse")]
        Warehouse = 2,

        [Description("branch")]
        Outlet = 3
    }
}
