/*
 * Lays out one product's row of detail fields, either as WPF labels on a canvas or as text drawn
 * straight onto a System.Drawing Graphics. Only Text, Integer and Decimal fields are handled. For
 * each one it builds the display string, then checks the hide rule against a model whose product
 * list holds only this product. The row's height is the tallest field rendered, and the out
 * rowHeight tells the caller how far that overshoots the nominal row height.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.ExportRuntime.ControlBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.ExportRuntime.Helpers;
using Evvevo.POS.Core.Settings;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Evvevo.POS.ExportRuntime.PaneBase
{
    public class DetailsPane
    {
        public Canvas GetDetails(List<PrintFieldDetail> details, PrintProfileDetail printProfileDetail, PrintProduct product, PrintModel printModel, double pixel, double detailCurrentRowTop, double eachRowDetailHeight, out double rowHeight, ref double adjustedHeight, PrintModel selectedProductModel, System.Drawing.Graphics graphics = null)
        {
            // Nominal row height in canvas units, used only to work out the overshoot at the end.
            double detailHeight = eachRowDetailHeight * pixel;
            double adjustedDetailHeight = 0;
      
            var detailCanvas = new Canvas
            {
                Margin = new System.Windows.Thickness(0),
                Width = printProfileDetail.PaperWidth * pixel,
            };
            foreach (var detail in details)
            {
                ColumnType colType = EnumHelper.ParseEnum<ColumnType>(detail.ColType);
                if (colType == ColumnType.Text || colType == ColumnType.Integer || colType == ColumnType.Decimal)
                {
                    string value = string.Empty;
                    // A field named PrintModel.Products.Meters takes this branch for Text as well
                    // as Decimal columns. It shows the rounded meters only when AllowUnit is "Y",
                    // and prints nothing otherwise.
                    if (colType != ColumnType.Integer && detail.ColName == "PrintModel.Products.Meters")
                    {
                        value =  product.AllowUnit =="Y" ? DoubleHelper.RoundedString(product.Meters) : string.Empty;
                    }
                    else if (colType == ColumnType.Text)
                    {
                        // For an ordinary Text field, the column name itself is the literal text
                        // printed.
                        value = detail.ColName;
                    }
                    else
                    {
                        // Integer fields always print the product's RowNo in invariant culture;
                        // Decimal fields resolve their value through PropValueFinder, and a null
                        // result becomes an empty string.
                        value = colType != ColumnType.Integer ? PropValueFinder.GetPropValueFinder(detail, printModel, product)?.ToString() ?? string.Empty : product.RowNo.ToString(CultureInfo.InvariantCulture);
                    }
                    var clonedModel = printModel.ToModel();
                    // Products is swapped for a one-item list so ShouldHideProperty judges the
                    // field against this row alone.
                    clonedModel.Products = new List<PrintProduct>();
                    clonedModel.Products.Add(product);
                    if (!Utils.ShouldHideProperty(detail, details, clonedModel))
                    {
                        if (graphics == null)
                        {
                            var txt = TextControl.GetLabel(detail, adjustedHeight, detail.FontSize, value, pixel, false);
                            txt.Padding = new System.Windows.Thickness(0, 3, 0, 0);
                            // Measure and Arrange run a layout pass so ActualHeight is set before
                            // it is read below.
                            txt.Measure(new System.Windows.Size());
                            txt.Arrange(new System.Windows.Rect());
                            detailCanvas.Children.Add(txt);
                            // Keeps the tallest label seen so far; fields that are hidden do not
                            // count.
                            adjustedDetailHeight = adjustedDetailHeight <= txt.ActualHeight ? txt.ActualHeight : adjustedDetailHeight;
                        }
                        else
                        {
                            // In the Graphics path the text is drawn at detailCurrentRowTop and
                            // nothing is added to the canvas, so only the returned height matters.
                            double colHeight = TextControl.WriteString(detail, adjustedHeight, detail.FontSize, value, pixel, detailCurrentRowTop, graphics, 0);
                            adjustedDetailHeight = adjustedDetailHeight <= colHeight ? colHeight : adjustedDetailHeight;
                        }
                    }

                
               
                }
           
            }
            detailCanvas.Height = adjustedDetailHeight;
            // Example: eachRowDetailHeight 5 at pixel 4 gives 20; if the tallest field is 26,
            // rowHeight is 6. If no field is rendered, rowHeight is -20.
            rowHeight = adjustedDetailHeight - detailHeight;
            return detailCanvas;
        }

        
    }
}
