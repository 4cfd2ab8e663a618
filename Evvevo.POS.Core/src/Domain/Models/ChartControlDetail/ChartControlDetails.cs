using System.Windows.Media;

namespace Evvevo.POS.Core.Domain.Models.ChartControlDetail
{
    /// <summary>
    /// Chart control detail model
    /// </summary>
    public class ChartControlDetails
    {
        /// <summary>
        /// Gets or Sets FillColor 
        /// </summary>
        public SolidColorBrush FillColor { get; set; }

        /// <summary>
        /// Gets or Sets Name 
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets FillColorBrush 
        /// </summary>
        public SolidColorBrush FillColorBrush { get; set; }

        /// <summary>
        /// Gets or Sets Width 
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Gets or Sets Value 
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Gets or Sets AmountWithCurrency 
        /// </summary>
        public string AmountWithCurrency { get; set; }
    }
}
