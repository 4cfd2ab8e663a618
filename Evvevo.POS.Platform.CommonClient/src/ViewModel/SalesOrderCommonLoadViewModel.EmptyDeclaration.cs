/*
 * Declares the sales-order load view model as an OK/Cancel view model over a SalesViewModel,
 * adding no members in this declaration.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using System.Windows;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SalesOrderCommonLoadViewModel : OkCancelViewModel<SalesViewModel>
    {
    }
}
