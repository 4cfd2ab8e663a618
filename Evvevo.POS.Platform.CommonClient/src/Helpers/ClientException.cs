/*
 * Records an internal exception for reporting and then shows it to the user. ShowError starts
 * SaveException, then hands the same exception to the shared WPF error display. SaveException
 * builds an ExceptionAnalytics record and passes it, with the sync engine held in ClientHelper, to
 * the web reporter. Only exceptions flagged IsPOSTToCRM are posted.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.CommonClient.Helpers
{
    public static class ClientException
    {
        private static ExceptionRepositryAccess exceptionRepositryAccess= new ExceptionRepositryAccess();

        public static void ShowError(Evvevo.POS.Core.Exceptions.InternalException internalException, string titleMessage = null)
        {
            // The returned task is not awaited, so the error dialog appears without waiting for
            // the save.
            SaveException(internalException, CancellationToken.None);
            Evvevo.POS.WPF.Shared.Helpers.ShowException.ShowError(internalException, titleMessage);
        }

      
        public static async Task<bool> SaveException(Evvevo.POS.Core.Exceptions.InternalException internalException, CancellationToken token)
        {
            try
            {
                if (internalException.IsPOSTToCRM)
                {
                    // Description falls back to the inner exception's message when it is empty.
                    // The timestamp is local time in fixed yyyy-MM-dd HH:mm:ss form regardless of
                    // culture. The record starts as not yet synced.
                    var exceptionAnalytics = new ExceptionAnalytics()
                    {
                        Description = string.IsNullOrEmpty(internalException.Description) ? internalException.InnerException?.Message : internalException.Description,
                        ExceptionType = internalException.ExceptionType,
                        ExceptionDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                        ExceptionErrorCode = internalException.ExceptionErrorCode,
                        ExceptionHandlerType = internalException.ExceptionHandlerType,
                        Message = internalException.Message,
                        StackTrace = internalException.InnerException?.StackTrace,
                        IsSyncComplted = false,
                    };
                    // This is null when ClientHelper.SyncHelper has not been set, and the null is
                    // passed on as is.
                    Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine synceEngine = ClientHelper.SyncHelper?.SyncEngine;
                    AppSettings.WebReporter.AppType.PostIssuesToOrgServer(exceptionAnalytics, synceEngine, token);
                }
                return true;
            }
            catch 
            {
                // Any exception thrown while building or starting the post yields false instead of
                // propagating.
                return false;
            }
            
        }
    }
}
