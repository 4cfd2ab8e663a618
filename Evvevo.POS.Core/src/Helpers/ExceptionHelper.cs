/*
 * Builds Exception objects that carry localized user messages for stock, connection, invoice and
 * margin errors. Each method returns the exception for the caller to throw or report rather than
 * throwing it. The message text comes from Resources strings, so it follows the current UI
 * language, with the given values appended or filled in.
 */
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using System;

namespace Evvevo.POS.Core.Helpers
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// passing string to make it as exception
        /// </summary>
        /// <param name="exception">error message</param>
        /// <returns>exception</returns>
        public static Exception CustomException(string exception)
        {
            return new Exception(exception);
        }

        /// <summary>
        /// Customize stock expection message acc to the language
        /// </summary>
        /// <param name="actualstock"></param>
        /// <returns></returns>
        public static Exception StockQtyAvilableException(double actualstock)
        {
            // The available quantity goes through DoubleHelper.RoundedDouble and is appended
            // directly after the resource text; no separator is added here.
            return new Exception(Resources.Quantity_Avail_Info + DoubleHelper.RoundedDouble(actualstock));
        }

        public static Exception StockFreeQtyAvailableException(double freeStock)
        {
            return new Exception(StringHelper.PopulateVariables(Resources.Free_Quantity_Exceeds, freeStock));
        }

        public static Exception StockFreeQtyWithoutOfferAvailableException(double wantedQuantity, double freeStock)
        {
            return new Exception(StringHelper.PopulateVariables(Resources.Free_Quantity_Exceeds_No_Offer, wantedQuantity, freeStock));
        }

        /// <summary>
        /// Connection error messge with link
        /// </summary>
        /// <param name="stringLink"></param>
        /// <returns></returns>
        public static Exception ConnectionException(string stringLink)
        {
            return new Exception(Resources.Server_Connection_Info + stringLink);
        }

        public static Exception BatchStockCheckingException()
        {
            return new Exception(Resources.Qty_Batch_Info);
        }

        public static Exception BatchStockCheckingException(string stock)
        {
            // Uses the same message prefix as StockQtyAvilableException, but the stock text is
            // appended exactly as the caller formatted it.
            return new Exception(Resources.Quantity_Avail_Info + stock);
        }

        public static Exception StockCheckingInternertException()
        {
            // Shares its resource string with InternertCheckingException, so both produce the same
            // message.
            return new Exception(Resources.Unable_Check_Stock_Info);
        }

        public static Exception StockInteranetBlockException()
        {
            return new Exception(Resources.Unable_Stock_LAN_Info);
        }

        public static Exception InternertCheckingException()
        {
            return new Exception(Resources.Unable_Check_Stock_Info);
        }

        public static Exception InvoiceNumerException(string message)
        {
            // The server response follows a fixed " Response : " label, so the raw reply appears
            // in the message.
            return new Exception(Resources.Invoice_Number_Error + " Response : " + message);
        }

        /// <summary>
        /// Profit Margin Exception
        /// </summary>
        /// <returns></returns>
        public static Exception ProfitMarginException(double itemMargin, double profitMargin)
        {
            // string.Format fills the resource's positional placeholders, item margin first and
            // profit margin second, using the current culture's number format.
            return new Exception(string.Format(Resources.Item_Profit_Margin_Control, itemMargin, profitMargin));
        }

        public static Exception CustomExceptionBasedOnCode(Exception exception)
        {
            // Only one HResult value is translated into the internet-checking message. Every other
            // exception is returned unchanged, as the same instance.
            switch (exception.HResult)
            {
                case -2146233079:
                    return InternertCheckingException();
                default:
                    return exception;
            }
        }
    }
}
