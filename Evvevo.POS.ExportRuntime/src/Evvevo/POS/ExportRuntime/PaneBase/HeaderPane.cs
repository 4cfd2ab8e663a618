/*
 * Builds one header or page-header block of a print layout as a WPF Canvas. GetHeaders walks the
 * configured fields in list order and, by each field's column type, adds labels, looked-up values,
 * barcodes, lines, images or copy titles. When a Graphics object is passed, text is drawn through
 * it instead of being added to the canvas. CalculateAdjustedHeight grows the shared adjustedHeight
 * for empty customer and shop values, which shifts later fields upward. The finished block is then
 * placed by the profile's top offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.ExportRuntime.ControlBase;
using Evvevo.POS.ExportRuntime.Helpers;

namespace Evvevo.POS.ExportRuntime.PaneBase;

/// <summary>
/// Holds no state of its own; all layout values come from the arguments and the print profile.
/// </summary>
public class HeaderPane
{
    /// <summary>
    /// adjustedHeight is shared with the caller and only ever grows here; every later
    /// field is drawn that much higher (YPosition minus adjustedHeight), so empty fields pull the
    /// rest up.
    /// </summary>
    public Canvas GetHeaders(List<PrintFieldDetail> headers, PrintProfileDetail printProfileDetail,
        PrintModel printModel, double pixel, bool isPageHeader, bool callFromDetailPane, PaperType paperType,
        ref double adjustedHeight, System.Drawing.Graphics graphics, long copyNo = 0, double pageHeight = 0,
        double pageWidth = 0)
    {
        // The canvas size is the profile height and width multiplied by pixel; page headers use
        // PageHeaderHeight and ordinary headers use HeaderHeight.
        Canvas canvasPrintLayout = new Canvas
        {
            Margin = new Thickness(0),
            Height = isPageHeader
                ? (printProfileDetail.PageHeaderHeight * pixel)
                : (printProfileDetail.HeaderHeight * pixel),
            Width = printProfileDetail.HeaderWidth * pixel
        };

        // A due bill, recognised by its profile type, halves the shift that an empty customer name
        // causes.
        bool isDue = printProfileDetail.ProfileType.Contains("Sales_DueBill");

        foreach (var header in headers)
        {
            // Column types outside the five cases below fall through and draw nothing.
            switch (EnumHelper.ParseEnum<ColumnType>(header.ColType))
            {
                case ColumnType.Label:
                    if (Utils.ShouldHideProperty(header, headers, printModel)) continue;
                    if (header.IsBarcodePrint)
                    {
                        // A barcode needs all six barcode settings; a single missing setting
                        // throws and stops the whole header from being built.
                        if (string.IsNullOrEmpty(header.BarcodeType) ||
                            string.IsNullOrEmpty(header.BarcodeTextAlignment) ||
                            string.IsNullOrEmpty(header.BarcodeBorder) || string.IsNullOrEmpty(header.BarcodeOrientation) ||
                            string.IsNullOrEmpty(header.BarcodeBackGroundStyle) ||
                            string.IsNullOrEmpty(header.BarcodeQuietZone))
                        {
                            throw new Exception("Barcode details are not configured correctly. Please configure the barcode details in server print design.");
                        }

                        // A label barcode encodes the ColName text itself and is placed at the
                        // field's Y position minus the shift built up so far.
                        Image image = BarcodeControl.GenerateCode128(header.ColName, header.XPosition,
                            header.YPosition - adjustedHeight,
                            pixel, header, printProfileDetail.PaperWidth);
                        canvasPrintLayout.Children.Add(image);
                    } 
                    else if (printProfileDetail.IsLocalLanguageEnabled 
                             && !string.IsNullOrEmpty(header.UnicodeColName))
                    {
                        // Without a Graphics object the text becomes a canvas child; with one it
                        // is written straight through Graphics, and the canvas gets nothing for
                        // this field.
                        if (graphics == null)
                        {
                            // With the local language enabled, the UnicodeColName text replaces
                            // ColName.
                            var label = TextControl.GetLabel(header,
                                adjustedHeight, header.FontSize, header.UnicodeColName, pixel, true);
                            canvasPrintLayout.Children.Add(label);
                        }
                        else
                        {
                            double nextLine = TextControl.WriteString(header,
                                adjustedHeight, header.FontSize, header.UnicodeColName, pixel, 0, graphics);

                        }
                    }
                    else
                    {
                        if (graphics == null)
                        {
                            var label = TextControl.GetLabel(header,
                                adjustedHeight, header.FontSize, header.ColName, pixel, true);
                            canvasPrintLayout.Children.Add(label);
                        }
                        else
                        {
                            double nextLine = TextControl.WriteString(header,
                                adjustedHeight, header.FontSize, header.ColName, pixel, 0, graphics);
                        }
                    }
                    break;
                case ColumnType.Value:
                    string colValue = string.Empty;
                    // The value is looked up and the shift applied before the hide check, so a
                    // hidden field with an empty value still pulls the following fields up.
                    // Preprint forms get no shift at all.
                    if (AppSettings.WebReporter.AppType.IsAdjustPrintProfileHeight
                        && printProfileDetail.FormName != "Preprint")
                    {
                        colValue = PropValueFinder.GetPropValueFinder(header, printModel)?.ToString() ?? string.Empty;
                        CalculateAdjustedHeight(colValue, header, ref adjustedHeight, isDue);
                    }

                    if (Utils.ShouldHideProperty(header, headers, printModel)) continue;
                    // Fills in the value when the shift step was skipped; an empty first result is
                    // simply looked up again.
                    if (string.IsNullOrEmpty(colValue))
                    {
                        colValue = PropValueFinder.GetPropValueFinder(header, printModel)?.ToString() ?? string.Empty;
                    }

                    if (header.IsBarcodePrint)
                    {
                        // An empty value draws no barcode and skips the settings check, so a
                        // barcode field that is not configured only fails when it has data.
                        if (!string.IsNullOrEmpty(colValue))
                        {
                            if (string.IsNullOrEmpty(header.BarcodeType)
                                || string.IsNullOrEmpty(header.BarcodeTextAlignment)
                                || string.IsNullOrEmpty(header.BarcodeBorder)
                                || string.IsNullOrEmpty(header.BarcodeOrientation)
                                || string.IsNullOrEmpty(header.BarcodeBackGroundStyle)
                                || string.IsNullOrEmpty(header.BarcodeQuietZone))
                            {
                                throw new Exception("Barcode details are not configured correctly. Please configure the barcode details in server print design.");
                            }

                            Image image = BarcodeControl.GenerateCode128(colValue, header.XPosition,
                                header.YPosition - adjustedHeight, pixel, header, printProfileDetail.PaperWidth);
                            canvasPrintLayout.Children.Add(image);
                        }
                    }
                    else
                    {
                        if (graphics == null)
                        {
                            var textBlock = TextControl.GetLabel(header, adjustedHeight,
                                header.FontSize, colValue, pixel, true);
                            canvasPrintLayout.Children.Add(textBlock);
                        }
                        else
                        {
                            double nextLine = TextControl.WriteString(header,
                                adjustedHeight, header.FontSize, colValue, pixel, 0, graphics);
                        }
                    }

                    break;
                case ColumnType.Line:
                    // The line and image controls also receive the Graphics object and may return
                    // null, in which case nothing is added to the canvas.
                    var line = LineControl.GetLine(header, (header.FontSize + 3), header.LineFormat,
                        adjustedHeight, pixel, 0, graphics, pageWidth);
                    if (line != null)
                    {
                        canvasPrintLayout.Children.Add(line);
                    }

                    break;
                case ColumnType.Image:
                    var img = ImageControl.GetImage(header, (header.FontSize + 3), adjustedHeight, pixel,
                        true, graphics);
                    if (img != null)
                    {
                        canvasPrintLayout.Children.Add(img);
                    }

                    break;
                case ColumnType.PageNumber:

                    // Prints ColName by default; for a numbered copy the title comes from
                    // PrintPageTitle instead.
                    var pageNo = header.ColName;

                    if (copyNo > 0)
                    {
                        var pageTitles = printProfileDetail.PrintPageTitle;
                        // If any title entry has the type "Cloud" in any letter case, only those
                        // entries are searched. For example, entries (Cloud, 1, "Original") and
                        // (Local, 1, "Copy") with copyNo 1 give "Original".
                        if (pageTitles != null && pageTitles
                                .Any(i => i.type.ToLower().Equals("Cloud".ToLower())))
                        {
                            pageTitles = pageTitles
                                .Where(i => i.type.ToLower().Equals("Cloud".ToLower())).ToList();
                        }

                        // A copy number with no matching title prints an empty string, not
                        // ColName.
                        pageNo = pageTitles?
                                 .FirstOrDefault(i => i.PageNo == copyNo)?.PageTitle ??
                             string.Empty;
                    }

                    if (graphics == null)
                    {
                        var copyType = TextControl.GetLabel(header, adjustedHeight,
                            header.FontSize, pageNo, pixel, true);
                        // The page-number label is the only one given a Name, which is set to
                        // "PageNumber".
                        copyType.Name = ColumnType.PageNumber.ToString();
                        canvasPrintLayout.Children.Add(copyType);
                    }
                    else
                    {
                        var nextLine = TextControl.WriteString(header,
                            adjustedHeight, header.FontSize, pageNo, pixel, 0, graphics);
                    }

                    break;
            }
        }

        // A page header built from the detail pane is offset only on 80 mm roll paper and
        // otherwise sits at 0; every other block uses its profile top offset multiplied by pixel.
        if (isPageHeader && callFromDetailPane)
        {
            Canvas.SetTop(canvasPrintLayout,
                paperType == PaperType.Roll80Mm ? (printProfileDetail.PageHeaderHeightTop * pixel) : 0);
        }
        else
        {
            Canvas.SetTop(canvasPrintLayout,
                isPageHeader ? (printProfileDetail.PageHeaderHeightTop * pixel) : (printProfileDetail.HeaderHeightTop * pixel));
        }

        return canvasPrintLayout;
    }

    /// <summary>
    /// Adds vertical shift for known customer and shop fields whose value is empty, and for
    /// most of them also a value of "0".
    /// </summary>
    public void CalculateAdjustedHeight(string value, PrintFieldDetail header, ref double adjustedHeight, bool isDue = false)
    {
        // Matching ignores case and applies only to an empty value, not to "0". For example, a
        // ControlHeight of 15 adds 15 on a due bill and 30 otherwise.
        if (header.ColName != null && string.IsNullOrEmpty(value) &&
            header.ColName.Equals("PrintModel.CustomerName", StringComparison.OrdinalIgnoreCase))
        {
            // This adds to any shift already built up by earlier fields.
            adjustedHeight += isDue ? header.ControlHeight : header.ControlHeight * 2;
        }
        else if (header.ColName != null && (string.IsNullOrEmpty(value) || value.Equals("0", StringComparison.Ordinal)) &&
                 (header.ColName.Equals("PrintModel.BranchName", StringComparison.OrdinalIgnoreCase) ||
                 header.ColName.Equals("PrintModel.CustomerAddress1", StringComparison.OrdinalIgnoreCase) ||
                 header.ColName.Equals("PrintModel.CustomerAddress2", StringComparison.OrdinalIgnoreCase) ||
                 header.ColName.Equals("PrintModel.CustomerMobile", StringComparison.OrdinalIgnoreCase) ||
                 header.ColName.Equals("printModel.CustomerGstNumber", StringComparison.OrdinalIgnoreCase) ||
                 header.ColName.Equals("PrintModel.ShopMobile", StringComparison.OrdinalIgnoreCase) ||
                 header.ColName.Equals("PrintModel.ShopGstNo", StringComparison.OrdinalIgnoreCase)))
        {
            // The other listed fields add one ControlHeight when their value is empty or exactly
            // "0"; a ShopMobile of "0" with a ControlHeight of 12 moves a running shift of 30 to
            // 42. Any other column leaves the shift unchanged.
            adjustedHeight += header.ControlHeight;
        }
    }
}
