/*
 * Pairs a category id with the quantity allowed for it.
 */
namespace Evvevo.POS.Platform.Payment.ViewModel
{
    class ProductCatGroup
    {
        public long CatId { get; set; }
        public double AllowedQty { get; set; }
    }
}
