/*
 * Builds a WPF canvas that holds only the shape fields of a print layout, turning each into a line
 * or a box and skipping every field whose column type is not Shape. The field position picks the
 * control. For the header, detail, sub-header and None positions, the box size decides between a
 * horizontal line, a vertical line or a box. Above_Column always gives a horizontal line, which
 * may be shifted by the caller's adjusted height. Left always gives a vertical line. Any other
 * position adds nothing.
 */
using Evvevo.POS.ExportRuntime.ControlBase;
using System.Collections.Generic;
using System.Windows.Controls;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.ExportRuntime.Helpers;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.ExportRuntime.PaneBase
{
    public class AdditionalFieldsPane
    {
        /// <summary>
        /// adjustedHeight is only read here and handed to the height check; pixel is passed
        /// unchanged to every line and box control.
        /// </summary>
        public Canvas GetAdditionalFields(List<PrintFieldDetail> fieldDetails, PrintProfileDetail printProfileDetail, double pixel, ref double adjustedHeight)
        {
            var detailCanvas = new Canvas
            {
                Margin = new System.Windows.Thickness(0)
            };

            foreach (var fieldDetail in fieldDetails)
            {
                if (EnumHelper.ParseEnum<Core.Domain.Models.ColumnType>(fieldDetail.ColType)
                    == Core.Domain.Models.ColumnType.Shape)
                {
                    switch (EnumHelper.ParseEnum<Core.Domain.Models.FieldPositionType>(fieldDetail.FieldPosition))
                    {
                        case Core.Domain.Models.FieldPositionType.PreHeader:
                        case Core.Domain.Models.FieldPositionType.PostHeader:
                        case Core.Domain.Models.FieldPositionType.PreDetails:
                        case Core.Domain.Models.FieldPositionType.PostDetails:
                        case Core.Domain.Models.FieldPositionType.SubHeader:
                        case Core.Domain.Models.FieldPositionType.None:
                            // BoxHeight is tested before BoxWidth, so a field with both at zero
                            // becomes a horizontal line, not a vertical one.
                            if (fieldDetail.BoxHeight == 0)
                            {
                                detailCanvas.Children.Add(LineControl.GethorizontalLine(fieldDetail, pixel));
                            }
                            else if (fieldDetail.BoxWidth == 0)
                            {
                                detailCanvas.Children.Add(LineControl.GetVerticalLine(fieldDetail, pixel));
                            }
                            else
                            {
                                detailCanvas.Children.Add(BoxControl.GetBox(fieldDetail, pixel));
                            }
                            break;
                        case Core.Domain.Models.FieldPositionType.Above_Column:
                            // Stays 0 unless the height-adjust setting is on; even then only the
                            // four column names in CalcuateHorizontalLineHeight get a non-zero
                            // shift.
                            double specialLineHeight = 0;
                            if (AppSettings.WebReporter.AppType.IsAdjustPrintProfileHeight)
                            {
                                specialLineHeight = CalcuateHorizontalLineHeight(fieldDetail, adjustedHeight);
                            }
                            detailCanvas.Children.Add(LineControl.GethorizontalLine(fieldDetail, pixel, specialLineHeight));
                            break;
                        case Core.Domain.Models.FieldPositionType.Left:
                            detailCanvas.Children.Add(LineControl.GetVerticalLine(fieldDetail, pixel));
                            break;
                    }
                }
            }

            return detailCanvas;
        }

        /// <summary>
        /// Returns adjustedHeight when ColName matches one of four fixed names, ignoring case, and
        /// 0 for every other name; ColName must not be null, since Equals is called on it.
        /// </summary>
        public double CalcuateHorizontalLineHeight(PrintFieldDetail fieldDetail, double adjustedHeight)
        {
            double specialLineHeight = 0;
            if (fieldDetail.ColName.Equals("PBHL-254.81", System.StringComparison.OrdinalIgnoreCase) ||
                            fieldDetail.ColName.Equals("PBHL-264.35", System.StringComparison.OrdinalIgnoreCase) ||
                            fieldDetail.ColName.Equals("PBHL-183.37", System.StringComparison.OrdinalIgnoreCase) ||
                            fieldDetail.ColName.Equals("PBHL-191.44", System.StringComparison.OrdinalIgnoreCase))
            {
                specialLineHeight = adjustedHeight;
            }
            return specialLineHeight;
        }
    }
}
