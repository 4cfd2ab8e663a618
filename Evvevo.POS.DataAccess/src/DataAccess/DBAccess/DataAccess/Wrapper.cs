/*
 * A container exposing one settable Session property.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class Wrapper
    {
        public Session Session { get; set; }
    }
}
