using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// The "Generate Invoice" entry that the export options of a sales order show first. It
    /// exports nothing itself: ExportOptionViewModel.Export recognises its UniqueName and loads the
    /// order into a new sale instead.
    /// </summary>
    public class GenerateInvoiceWPFExtension : ExportExtensionBase, IExportWPFExtension
    {
        private static readonly Guid GenerateInvoiceUID = new Guid("5b0f8c1e-6f3a-4c52-9d7e-2a6b1c9e4f10");

        public override string CategoryName => "Exports";

        public override Guid UID => GenerateInvoiceUID;

        public override string Name => "Generate Invoice";

        public override string Author => "Evvevo";

        public override string UniqueName => "Generate Invoice";

        public override string Description => "Generate Invoice";

        public override object DataProvider => null;

        public override ExportBase BuildNew(ExportWrapper pos)
        {
            return null;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield break;
        }

        public Key GetKey()
        {
            return Key.None;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield break;
        }

        ViewModelBase<T> IExportWPFExtension.GetEditViewModel<T>(T model)
        {
            return null;
        }
    }
}
