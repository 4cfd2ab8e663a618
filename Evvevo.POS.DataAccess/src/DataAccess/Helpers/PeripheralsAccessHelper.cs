/*
 * Holds one settable, static peripherals WebSocket processor shared across the application.
 */
using Evvevo.POS.DataAccess.BusinessAccess;

namespace Evvevo.POS.DataAccess.Helpers
{
    public static class PeripheralsAccessHelper
    {
        public static PeripheralsWebSocketProcessor PeripheralsWebSocketProcessor { get; set; }
    }
}
