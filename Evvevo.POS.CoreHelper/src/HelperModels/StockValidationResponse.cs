/*
 * Groups the outcome of a stock check: a load state, products to bind, mismatched products and
 * products with insufficient stock.
 */
using SQLite;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    /// <summary>
    /// While Using Load this class is Required.
    /// </summary>
    public class StockValidationResponse
    {
        public SOLoadState SOLoadState { get; set; }
        public List<Product> BindingProducts { get; set; }
        public List<MisMatchProductList> MatchProductList { get; set; }
        public List<Product> InsufficientStockProduct { get; set; }
    }
    /// <summary>
    /// One mismatched product: whether it is already bound in the cart, its available stock as text
    /// and its pending stock as a number.
    /// </summary>
    public class MisMatchProductList
    {
        public Product Product { get; set; }
        public bool IsBindedInCart { get; set; }
        public string AvailableStock { get; set; }
        public double PendingStock { get; set; }
    }
}
