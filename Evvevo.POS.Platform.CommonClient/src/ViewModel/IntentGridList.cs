/*
 * Plain data row with settable properties and no logic: a product's code and name, several stock
 * and quantity figures, last sale and purchase dates held as strings, an average sold quantity, a
 * row number and a priority with a colour string.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class IntentGridList
    {
        public long ProductCode { get; set; }
        public string ProductName { get; set; }
        public double IndentStock { get; set; }
        public double AlreadyIndentstock { get; set; }
        public double OrderedQty { get; set; }
        public double MinStock { get; set; }
        public double MaxStock { get; set; }
        /// <summary>
        /// Stock, RowNo and ReqQty are whole numbers, while the other quantity figures are double.
        /// </summary>
        public int Stock { get; set; }
        public bool IsAddedThroughSearch { get; set; }
        public int RowNo { get;  set; }
        public int ReqQty { get; set; }
        public string LastSaleDate { get; set; }
        public string LastPurschaseDate { get; set; }
        public double AvgSoldQty { get; set; }

        public int Priority { get; set; }

        public string PriorityColor { get; set; }
    }
}
