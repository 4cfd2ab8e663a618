/*
 * Builds the footer canvas for a print model, used either as the page footer or as the report
 * footer, by placing each footer field according to its column type and then adding an optional
 * tax-summary block with one row per SaleTaxSummary entry. Without a Graphics object, text goes
 * onto the canvas as WPF labels; with one, text is drawn directly at a computed top, and barcodes,
 * lines, images and the tax-summary panel still go through their controls. The ref adjustedHeight
 * is shared with the caller. Decimal fields can grow it through CalculateAdjustedHeight, and
 * fields handled later are shifted by the larger value, so the order of the footers list affects
 * the layout. On continuous paper the footer is placed after the detail rows; on other paper it
 * takes the fixed tops from the print profile.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.ExportRuntime.ControlBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.ExportRuntime.Helpers;
using Evvevo.POS.Core.Settings;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace Evvevo.POS.ExportRuntime.PaneBase
{
    public class FooterPane
    {
        /// <summary>
        /// Profile measures, YPosition and adjustedHeight are in profile units and get multiplied
        /// by pixel. detailHeight is added as it is, so it must already be scaled. copyNo above 0
        /// switches page titles to a per-copy lookup.
        /// </summary>
        public Canvas GetFooters(List<PrintFieldDetail> footers, List<PrintFieldDetail> rftFields,
            PrintProfileDetail printProfileDetail, PrintModel printModel, double detailHeight, double pixel,
            bool isPageFooter, bool isPagination, bool isPageContainsReportFooter, PaperType paperType, ref double adjustedHeight, long copyNo, Graphics graphics = null, double pageHeight = 0,
           double pageWidth = 0)
        {
            // Set by each Decimal field that runs the height-adjust path, so the last such field's
            // value is used later for the tax-summary top; it stays 0 when that path never runs.
            double taxSummaryAdjustedHeight = 0.0;
            var footerContainer = new BlockUIContainer
            {
                Margin = new System.Windows.Thickness(0)
            };
            // isPageFooter picks PageFooterHeight or FooterHeight for the canvas height.
            var footerCanvas = new Canvas
            {
                Margin = new System.Windows.Thickness(0),
                Height = isPageFooter ? printProfileDetail.PageFooterHeight * pixel : printProfileDetail.FooterHeight * pixel,
                Width = printProfileDetail.PaperWidth * pixel
            };
            foreach (var footer in footers)
            {
                double footerTop = 0;
                // footerTop is used only by the Graphics path. Example for a continuous report
                // footer at pixel 2, with DetailHeightTop 40, PageFooterHeight 20, detailHeight
                // 300, YPosition 5 and adjustedHeight 3: 80 + 40 + 300 + 10 - 6 = 424.
                if (paperType == PaperType.Continuous)
                {
                    if (isPageFooter)
                    {
                        footerTop = printProfileDetail.DetailHeightTop * pixel + detailHeight + footer.YPosition * pixel - adjustedHeight * pixel;
                    }
                    else
                    {
                        footerTop = printProfileDetail.DetailHeightTop * pixel + printProfileDetail.PageFooterHeight * pixel + detailHeight + footer.YPosition * pixel - adjustedHeight * pixel;
                    }
                }
                else
                {
                    // On non-continuous paper the top comes from the fixed profile offsets, and
                    // adjustedHeight is not subtracted here.
                    if (isPageFooter)
                    {
                        footerTop = printProfileDetail.PageFooterHeightTop * pixel + footer.YPosition * pixel;
                    }
                    else
                    {
                        footerTop = printProfileDetail.FooterHeightTop * pixel + footer.YPosition * pixel;
                    }
                }
                ColumnType colType = EnumHelper.ParseEnum<ColumnType>(footer.ColType);
                switch (colType)
                {
                    case ColumnType.Text:
                        // Text fields check the hide rule against the whole print model, not
                        // against a single product.
                        if (!Utils.ShouldHideProperty(footer, footers, printModel))
                        {
                            double specialFooterFieldAdjustedHeight = 0;
                            // Only this setting lets Text fields shift. When it is on, the two
                            // signature columns still get 0 from CalculateFieldHeight and every
                            // other Text field gets the full adjustedHeight.
                            if (AppSettings.WebReporter.AppType.IsAdjustPrintProfileHeight)
                            {
                                specialFooterFieldAdjustedHeight = CalculateFieldHeight(footer, adjustedHeight);
                            }

                            if (footer.IsBarcodePrint)
                            {
                                // All six barcode settings must be non-empty, or rendering stops
                                // with an exception. The barcode then encodes the column name as
                                // literal text at its unshifted YPosition.
                                if (string.IsNullOrEmpty(footer.BarcodeType) || string.IsNullOrEmpty(footer.BarcodeTextAlignment) || string.IsNullOrEmpty(footer.BarcodeBorder) ||
                                    string.IsNullOrEmpty(footer.BarcodeOrientation) || string.IsNullOrEmpty(footer.BarcodeBackGroundStyle) || string.IsNullOrEmpty(footer.BarcodeQuietZone))
                                {
                                    throw new Exception("Barcode details are not configured correctly. Please configure the barcode details in server print design.");
                                }
                                var footerBarcode = BarcodeControl.GenerateCode128(footer.ColName, footer.XPosition, footer.YPosition, pixel, footer, printProfileDetail.PaperWidth);
                                footerCanvas.Children.Add(footerBarcode);
                            }
                            else if (printProfileDetail.IsLocalLanguageEnabled && !string.IsNullOrEmpty(footer.UnicodeColName))
                            {
                                if (graphics == null)
                                {
                                    var footerLabel = TextControl.GetLabel(footer, specialFooterFieldAdjustedHeight, footer.FontSize, footer.UnicodeColName, pixel, true);
                                    footerCanvas.Children.Add(footerLabel);
                                }
                                else
                                {
                                    double colHeight = TextControl.WriteString(footer, specialFooterFieldAdjustedHeight, footer.FontSize, footer.UnicodeColName, pixel, footerTop, graphics, 0);
                                }
                            }
                            else
                            {
                                // For union territories show UTGST instead of SGST
                                string colName = AppSettings.WebReporter.ConfigurationFactory.Location.IsUTGST && footer.ColName.ToUpper().Contains("SGST") ? footer.ColName.ToUpper().Replace("SGST", "UTGST") : footer.ColName;
                                if (graphics == null)
                                {
                                    var footerLabel = TextControl.GetLabel(footer, specialFooterFieldAdjustedHeight, footer.FontSize, colName, pixel, true);
                                    footerCanvas.Children.Add(footerLabel);
                                }
                                else
                                {
                                    double colHeight = TextControl.WriteString(footer, specialFooterFieldAdjustedHeight, footer.FontSize, colName, pixel, footerTop, graphics, 0);
                                }
                            }
                        }
                        break;
                    case ColumnType.Decimal:
                        string value = string.Empty;
                        // The early value lookup and the height adjustment run only with the
                        // setting on and a form other than "Preprint". Example: TaxSummaryHeight
                        // 20 with 3 summary rows of 4.233 gives 20 - 12.699 = 7.301; a null
                        // SaleTaxSummary counts as one row.
                        if (AppSettings.WebReporter.AppType.IsAdjustPrintProfileHeight && printProfileDetail.FormName != "Preprint")
                        {
                            value = PropValueFinder.GetPropValueFinder(footer, printModel)?.ToString() ?? string.Empty;
                            double taxSummaryFontHeight = 4.233;
                            double taxsummaryCount = printModel.SaleTaxSummary == null ? 1 : printModel.SaleTaxSummary.Count();
                            double printProfileTaxSummaryHeight = printProfileDetail.TaxSummaryHeight;
                            taxSummaryAdjustedHeight = printProfileTaxSummaryHeight - (taxsummaryCount * taxSummaryFontHeight);
                            // This runs before the hide check, so a hidden zero-value total still
                            // raises adjustedHeight.
                            CalculateAdjustedHeight(value, footer, ref adjustedHeight, taxSummaryAdjustedHeight);
                        }
                        if (!Utils.ShouldHideProperty(footer, footers, printModel))
                        {
                            // Fills the value when the early lookup did not run or returned empty.
                            if (string.IsNullOrEmpty(value))
                            {
                                value = PropValueFinder.GetPropValueFinder(footer, printModel)?.ToString() ?? string.Empty;
                            }
                            if (footer.IsBarcodePrint)
                            {
                                // An empty value produces no barcode at all, and the configuration
                                // check is skipped. The barcode is moved up by adjustedHeight,
                                // unlike the Text-field barcode.
                                if (!string.IsNullOrEmpty(value))
                                {
                                    if (string.IsNullOrEmpty(footer.BarcodeType) || string.IsNullOrEmpty(footer.BarcodeTextAlignment) || string.IsNullOrEmpty(footer.BarcodeBorder) ||
                                    string.IsNullOrEmpty(footer.BarcodeOrientation) || string.IsNullOrEmpty(footer.BarcodeBackGroundStyle) || string.IsNullOrEmpty(footer.BarcodeQuietZone))
                                    {
                                        throw new Exception("Barcode details are not configured correctly. Please configure the barcode details in server print design.");
                                    }
                                    var footerBarcode = BarcodeControl.GenerateCode128(value, footer.XPosition, footer.YPosition - adjustedHeight, pixel, footer, printProfileDetail.PaperWidth);
                                    if (footerBarcode != null)
                                    {
                                        footerCanvas.Children.Add(footerBarcode);
                                    }
                                }
                            }
                            else
                            {
                                if (graphics == null)
                                {
                                    // Decimal labels take the full adjustedHeight; the signature
                                    // exemption applies only to Text fields.
                                    var footerLabel = TextControl.GetLabel(footer, adjustedHeight, footer.FontSize, value, pixel, true);
                                    footerCanvas.Children.Add(footerLabel);
                                }
                                else
                                {
                                    double colHeight = TextControl.WriteString(footer, adjustedHeight, footer.FontSize, value, pixel, footerTop, graphics, 0);
                                }
                            }
                        }
                        break;
                    case ColumnType.Line:
                        // The line height is the font size plus 3, and the control also gets
                        // footerTop, the Graphics object and the scaled paper width; it is added
                        // only when the control returns one.
                        var line = LineControl.GetLine(footer, footer.FontSize + 3, footer.LineFormat, adjustedHeight, pixel, footerTop, graphics, printProfileDetail.PaperWidth * pixel);
                        if (line != null)
                        {
                            footerCanvas.Children.Add(line);
                        }

                        break;
                    case ColumnType.Image:
                        // Images use the same font-size-plus-3 height and are added only when not
                        // null.
                        var image = ImageControl.GetImage(footer, footer.FontSize + 3, adjustedHeight, pixel, true, null);
                        if (image != null)
                        {
                            footerCanvas.Children.Add(image);
                        }
                        break;

                    case ColumnType.PageTitle:
                        // With copyNo 0 or below, ColName is the title. Otherwise PrintPageTitle
                        // entries of type "Cloud" (matched ignoring case) are preferred when any
                        // exist, and the entry whose PageNo equals copyNo supplies the title; no
                        // match gives an empty title.
                        string pageTitle = footer.ColName;
                        if (copyNo > 0)
                        {
                            var pagetitleData = printProfileDetail.PrintPageTitle;
                            // Example: entries {Cloud, 1}, {Cloud, 2} and {Local, 2} with copyNo 2
                            // narrow to the Cloud entries, so {Cloud, 2} supplies the title.
                            if (pagetitleData != null && pagetitleData.Any(i => i.type.ToLower().Equals("Cloud".ToLower())))
                                pagetitleData = pagetitleData.Where(i => i.type.ToLower().Equals("Cloud".ToLower())).ToList();
                            pageTitle = pagetitleData?.FirstOrDefault(i => i.PageNo == copyNo)?.PageTitle ?? string.Empty;
                        }
                        if (graphics == null)
                        {
                            var footerLabel = TextControl.GetLabel(footer, adjustedHeight, footer.FontSize, pageTitle, pixel, true);
                            // Among footer labels, only the page title gets a Name.
                            footerLabel.Name = ColumnType.PageTitle.ToString();
                            footerCanvas.Children.Add(footerLabel);
                        }
                        else
                        {
                            // The title is drawn at footerTop like the other fields.
                            double footerHeight = TextControl.WriteString(footer, adjustedHeight, footer.FontSize, pageTitle, pixel, footerTop, graphics, 0);
                        }
                        break;
                }

            }

            // The tax-summary block is built only when there are summary fields, even if
            // SaleTaxSummary is null; in that case the panel is empty.
            if (rftFields != null && rftFields.Any())
            {
                // This is the scaled row height; the unscaled 4.233 above is used in profile
                // units.
                double taxSummaryFontHeight = 4.233 * pixel;
                double taxsummaryCount = printModel.SaleTaxSummary == null ? 1 : printModel.SaleTaxSummary.Count();
                double rowHeight = taxsummaryCount * taxSummaryFontHeight;
                double height = printProfileDetail.TaxSummaryHeight * pixel;
                if (isPagination)
                {
                    if (rowHeight > printProfileDetail.TaxSummaryHeight * pixel)
                    {
                   
                        height = printProfileDetail.TaxSummaryHeight*pixel;
                    }
                }
                
                // The panel stacks one row canvas per summary entry and has a fixed
                // TaxSummaryHeight, so extra rows may not fit within it.
                var rftCanvas = new StackPanel
                {
                    Orientation = Orientation.Vertical,
                    Height = height,
                    Width = printProfileDetail.TaxSummaryWidth * pixel,
                };

                // j counts rows so that, in the Graphics path, each row is drawn one row height
                // below the last.
                int j = 0;
                // Rows are drawn only when SaleTaxSummary is present.
                foreach (var saleTaxSummary in printModel.SaleTaxSummary ?? new List<SaleTaxSummary>())
                {
                    var rftCanvasRow = new Canvas
                    {
                        Margin = new System.Windows.Thickness(0),
                        Height = taxSummaryFontHeight,
                    };
                    rftCanvasRow.Margin = new System.Windows.Thickness(0);
                    foreach (var rftField in rftFields)
                    {
                        // Only Decimal summary fields are rendered; other column types in
                        // rftFields are ignored.
                        if (EnumHelper.ParseEnum<ColumnType>(rftField.ColType) == ColumnType.Decimal)
                        {
                            // Example for a non-continuous report footer at pixel 2, with
                            // FooterHeightTop 100 and TaxSummaryTop 10: base (100 + 10) × 2 = 220,
                            // and row j = 2 adds 8.466 × 2, giving 236.932.
                            double specialLineHeight = CalculateTaxSummaryRowHeight(paperType, isPageFooter, printProfileDetail.DetailHeightTop, detailHeight, rftField.YPosition, printProfileDetail.PageFooterHeight, printProfileDetail.PageFooterHeightTop, printProfileDetail.FooterHeightTop, printProfileDetail.TaxSummaryTop, pixel) + taxSummaryFontHeight * j;
                            string value = PropValueFinder.GetPropValueFinder(rftField, printModel, saleTaxSummary)?.ToString() ?? string.Empty;
                            // For union territories show UTGST instead of SGST
                            value = AppSettings.WebReporter.ConfigurationFactory.Location.IsUTGST && value.ToUpper().Contains("SGST") ? value.ToUpper().Replace("SGST", "UTGST") : value;
                            if (graphics == null)
                            {
                                var rftLabel = TextControl.GetLabel(rftField, adjustedHeight, rftField.FontSize, value, pixel, false);
                                rftCanvasRow.Children.Add(rftLabel);
                            }
                            else
                            {
                                // TaxSummaryLeft is passed unscaled as the left offset for
                                // directly drawn summary text.
                                double colHeight = TextControl.WriteString(rftField, adjustedHeight, rftField.FontSize, value, pixel, specialLineHeight, graphics, printProfileDetail.TaxSummaryLeft);
                            }
                        }
                    }
                    ++j;
                    rftCanvas.Children.Add(rftCanvasRow);
                }
                Canvas.SetLeft(rftCanvas, printProfileDetail.TaxSummaryLeft * pixel);
                // Example: TaxSummaryTop 50, adjustedHeight 6, taxSummaryAdjustedHeight 7.301 and
                // pixel 2 give (50 - 6 + 7.301) × 2 = 102.602.
                Canvas.SetTop(rftCanvas, (printProfileDetail.TaxSummaryTop - adjustedHeight + taxSummaryAdjustedHeight) * pixel);
                footerCanvas.Children.Add(rftCanvas);
            }
            // Matches the footerTop rules without YPosition and without subtracting
            // adjustedHeight, so the canvas itself never moves with the adjustments.
            double footerCanvasTop = 0;
            if (paperType == PaperType.Continuous)
            {
                if (isPageFooter)
                {
                    footerCanvasTop = printProfileDetail.DetailHeightTop * pixel + detailHeight;
                }
                else
                {
                    footerCanvasTop = printProfileDetail.DetailHeightTop * pixel + printProfileDetail.PageFooterHeight * pixel + detailHeight;
                }
            }
            else
            {
                if (isPageFooter)
                {
                    footerCanvasTop = printProfileDetail.PageFooterHeightTop * pixel;
                }
                else
                {
                    footerCanvasTop = printProfileDetail.FooterHeightTop * pixel;
                }
            }
            Canvas.SetTop(footerCanvas, footerCanvasTop);
     
            return footerCanvas;

        }

        /// <summary>
        /// Grows adjustedHeight in profile units. Any listed total whose value is empty, or exactly
        /// "0" or "0.00" (ordinal, so "0.000" does not count), adds its ControlHeight. For example,
        /// a TotalCessAmount of "0.00" with ControlHeight 4 takes 3 to 7.
        /// TotalQuantityandProductsWithLabel always adds taxSummaryAdjustedHeight, whatever its
        /// value, and that amount can be negative.
        /// </summary>
        public void CalculateAdjustedHeight(string value, PrintFieldDetail footer, ref double adjustedHeight, double taxSummaryAdjustedHeight)
        {
            if (footer.ColName != null && (string.IsNullOrEmpty(value) || value.Equals("0", StringComparison.Ordinal) || value.Equals("0.00", StringComparison.Ordinal))
                && (footer.ColName.Equals("PrintModel.TotalItemDiscountAmountWithLabel", StringComparison.OrdinalIgnoreCase) ||
                footer.ColName.Equals("PrintModel.TotalCGSTAmount", StringComparison.OrdinalIgnoreCase) ||
                footer.ColName.Equals("PrintModel.TotalCessAmount", StringComparison.OrdinalIgnoreCase) ||
                footer.ColName.Equals("PrintModel.TotalDiscountAmount", StringComparison.OrdinalIgnoreCase) ||
                footer.ColName.Equals("PrintModel.RoundOffAmount", StringComparison.OrdinalIgnoreCase) ||
                footer.ColName.Equals("PrintModel.RoundOffAmountWithCurrencySymbol", StringComparison.OrdinalIgnoreCase) ||
                footer.ColName.Equals("PrintModel.TotalIGSTAmount", StringComparison.OrdinalIgnoreCase) ||
                footer.ColName.Equals("PrintModel.TotalSGSTAmount", StringComparison.OrdinalIgnoreCase) ||
                footer.ColName.Equals("PrintModel.TotalBillDiscountPercentageWithLabel", StringComparison.OrdinalIgnoreCase) ||
                footer.ColName.Equals("PrintModel.TotalBillDiscountPercentageAboveTaxWithLabel", StringComparison.OrdinalIgnoreCase)))
            {
                adjustedHeight = adjustedHeight + footer.ControlHeight;
            }

            if (footer.ColName != null && footer.ColName.Equals("PrintModel.TotalQuantityandProductsWithLabel", StringComparison.OrdinalIgnoreCase))
            {
                adjustedHeight = adjustedHeight + taxSummaryAdjustedHeight;
            }
        }

        /// <summary>
        /// Gives the tax summary's top on the printer surface. It never uses yPosision.
        /// </summary>
        public double CalculateTaxSummaryRowHeight(PaperType paperType, bool isPageFooter, double detailHeightTop, double detailHeight, double yPosision, double pageFooterHeight, double pageFooterHeightTop, double FooterHeightTop, double taxSummaryTop, double pixcelValue)
        {
            // The same layout rules as the footer canvas top, with TaxSummaryTop added;
            // detailHeight is already scaled, and every other input is multiplied by pixcelValue.
            double specialLineHeight = 0.0;
            if (paperType == PaperType.Continuous)
            {
                if (isPageFooter)
                {
                    specialLineHeight = detailHeightTop * pixcelValue + detailHeight + taxSummaryTop * pixcelValue;
                }
                else
                {
                    specialLineHeight = detailHeightTop * pixcelValue + detailHeight + pageFooterHeight * pixcelValue + taxSummaryTop * pixcelValue;
                }
            }
            else
            {
                if (isPageFooter)
                {
                    specialLineHeight = pageFooterHeightTop * pixcelValue + taxSummaryTop * pixcelValue;
                }
                else
                {
                    specialLineHeight = FooterHeightTop * pixcelValue + taxSummaryTop * pixcelValue;
                }
            }
            return specialLineHeight;
        }

        /// <summary>
        /// Customer Signature and Authorized Signature, matched ignoring case, get 0 so they keep
        /// their designed position; every other name gets adjustedHeight. ColName must not be null.
        /// </summary>
        public double CalculateFieldHeight(PrintFieldDetail footer, double adjustedHeight)
        {
            double specialFooterFieldAdjustedHeight;
            if (footer.ColName.Equals("Customer Signature", StringComparison.OrdinalIgnoreCase) || footer.ColName.Equals("Authorized Signature", StringComparison.OrdinalIgnoreCase))
            {
                specialFooterFieldAdjustedHeight = 0;
            }
            else
            {
                specialFooterFieldAdjustedHeight = adjustedHeight;
            }
            return specialFooterFieldAdjustedHeight;
        }
    }
}
