using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Tab Control model
    /// </summary>
    public class TabControlDetail
    {
        /// <summary>
        /// Gets or Sets ClickAction 
        /// </summary>
        public ICommand ClickAction { get; set; }

        /// <summary>
        /// Gets or Sets ButtonName 
        /// </summary>
        public string ButtonName { get; set; }

        /// <summary>
        /// Gets or Sets LabelName 
        /// </summary>
        public string LabelName { get; set; }

        /// <summary>
        /// Gets or Sets LabelValues 
        /// </summary>
        public string LabelValues { get; set; }

        /// <summary>
        /// Gets or Sets Transactions 
        /// </summary>
        public string Transactions { get; set; }

        /// <summary>
        /// Gets or Sets LabelWidth 
        /// </summary>
        public long LabelWidth { get; set; }


        /// <summary>
        /// Gets or Sets Style 
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or Sets Showtransactions 
        /// </summary>
        public Visibility Showtransactions { get; set; }

        /// <summary>
        /// Gets or Sets ShowActiveList 
        /// </summary>
        public Visibility ShowActiveList { get; set; }

        /// <summary>
        /// Gets or Sets ShowClosedList 
        /// </summary>
        public Visibility ShowClosedList { get; set; }


        /// <summary>
        /// Gets or Sets Visibility 
        /// </summary>
        public Visibility Visibility { get; set; }

        /// <summary>
        /// Gets or Sets FillColor 
        /// </summary>
        public SolidColorBrush FillColor { get; set; }

        /// <summary>
        /// Gets or Sets Foreground 
        /// </summary>
        public SolidColorBrush Foreground { get; set; }

        /// <summary>
        /// Gets or SetsLabelMargin 
        /// </summary>
        public Thickness LabelMargin { get; set; }
    }
}
