namespace Evvevo.POS.BusinessAccess.DataAccess
{
    /// <summary>
    /// The PROFCONFIG configuration JSON: which quantities and costs the profit calculation uses.
    /// </summary>
    public class ProfitConfiguration
    {
        public bool DefaultProfitConfiguration { get; set; }
        public bool ManualProfitCalculation { get; set; }
        public bool DividedByPurchaseCost { get; set; }
        public bool ProfitWithoutTax { get; set; }
        public bool PurchaseQuantityOnly { get; set; }
        public bool SalesQuantityOnly { get; set; }
        public bool SalesQuantityWithFree { get; set; }
    }
}
