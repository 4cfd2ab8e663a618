/*
 * Declares the settable line shape of a sales order: item and unit, quantities and rates, ten
 * category slots, discounts, the GST and cess split, kit and lens data, and two sourcing settings
 * objects from the Models namespace. OrderNo is int here but long in ISaleOrder, so joining lines
 * to their header needs a conversion. The slots are spelled Catagory1 to Catagory10 here but
 * Category1 to Category10 in ISaleMatrixDetail and ISkuDetail, so mapping by property name will
 * not match them across these types.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISalesOrderDetail
    {
        int OrderNo { get; set; }
        int Slno { get; set; }
        long ItemCode { get; set; }
        int OrderUnit { get; set; }
        double Quantity { get; set; }
        double OrderRate { get; set; }
        double ItemRate { get; set; }
        int ConvCode { get; set; }
        double ConvQty { get; set; }
        double ItemUnit { get; set; }
        /// <summary>
        /// Free is a single bool here, whereas ISaleProduct keeps free goods as quantities plus an
        /// IsFree flag.
        /// </summary>
        bool Free { get; set; }
        int Catagory1 { get; set; }
        int Catagory2 { get; set; }
        int Catagory3 { get; set; }
        int Catagory4 { get; set; }
        int Catagory5 { get; set; }
        int Catagory6 { get; set; }
        int Catagory7 { get; set; }
        int Catagory8 { get; set; }
        int Catagory9 { get; set; }
        int Catagory10 { get; set; }
        long CompanyId { get; set; }
        int DivisionId { get; set; }
        long LocationId { get; set; }
        double OrderAmount { get; set; }
        double DiscountPercentage { get; set; }
        double DiscountAmount { get; set; }
        double DiscountRate { get; set; }
        long RepCode { get; set; }
        string SalesManName { get; set; }
        string ItemRemarks { get; set; }
        double TaxPerc { get; set; }
        double TotalTaxAmnt { get; set; }
        double MaxRate { get; set; }
        /// <summary>
        /// IsInclusive is a string flag, like ISaleProduct.IsInclusiveTax in type but not in name.
        /// </summary>
        string IsInclusive { get; set; }
        int GstCode { get; set; }
        double SgstPercentage { get; set; }
        double SgstAmount { get; set; }
        double CgstPercentage { get; set; }
        double CgstAmount { get; set; }
        double IgstPercentage { get; set; }
        double IgstAmount { get; set; }
        double CessPercentage { get; set; }
        double CessAmount { get; set; }
        double CalamityCessPercentage { get; set; }
        double CalamityCessAmount { get; set; }
        double ExtraCessAmount { get; set; }
        int RowId { get; set; }
        long KitCode { get; set; }
        string ItemType { get; set; }
        string LensType { get; set; }
        string BarcodeValue { get; set; }
        double ItemNetAmount { get; set; }
        int AutoId { get; set; }
        string ItemName { get; set; }
        /// <summary>
        /// JobSourcing and LensSourcing are concrete Models classes, not interfaces, so this
        /// interface depends directly on those model types.
        /// </summary>
        Models.OpticalSourceSettingsDetail JobSourcing { get; set; }
        Models.LensSourceSettingsDetail LensSourcing { get; set; }
        long SkuId { get; set; }
        double BillDiscountAmount { get; set; }
        double BillDiscountPercent { get; set; }
    }
}
