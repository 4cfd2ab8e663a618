/*
 * A named amount whose display string is rebuilt by DoubleHelper from Amount on every read.
 */
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class AdditionalRowProduct
    {
        public string Name { get; set; }

        public double Amount { get; set; }

        public string AmountWithCurrency { get { return DoubleHelper.RoundedStringWithCurrency(Amount); } }
    }
}
