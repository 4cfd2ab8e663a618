/*
 * Holds four text labels, Quantity, Card, Cash and Credit, each value equal to its constant name.
 */
namespace Evvevo.POS.Core.Common
{
    public static class POSExtensionConstants
    {
        public const string Quantity = "Quantity";

        public const string Card = "Card";

        public const string Cash = "Cash";

        public const string Credit = "Credit";
    }
}
