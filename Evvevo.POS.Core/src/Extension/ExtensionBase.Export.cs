/*
 * Defines an export item that wraps one ExportWrapper, together with the extension type that
 * builds such an item from a wrapper. OnPerformExportCustomization receives a printer name and an
 * export file name and returns an ExportWrapper result.
 */
using System;

using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.Core.Extension
{
    public abstract class ExportBase : IExtensionItem
    {
        /// <summary>
        /// A null export is rejected here. ExportWrapper is get-only and set only in this
        /// constructor, so it can never be null afterwards.
        /// </summary>
        protected ExportBase(ExportWrapper export, Guid typeUID, string id, string name)
        {
            ExtensionUID = typeUID;
            Id = id;
            Name = name;
            ExportWrapper = export ?? throw new ArgumentNullException(nameof(export));
        }

        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Id of the exporter type.
        /// </summary>
        public Guid ExtensionUID { get; }

        /// <summary>
        /// Both flags default to false. They are virtual, so a subclass can enable target printers
        /// or mail sending.
        /// </summary>
        public virtual bool IsAvailableTargetPrinters { get; set; }

        public virtual bool SendMail { get; set; }

        public ExportWrapper ExportWrapper { get; }

        public abstract IItem Clone(bool newId = false);

        public abstract bool AreParametersOk();
        public abstract OperationResult<ExportWrapper> OnPerformExportCustomization(string printerName, string exportFileName);

        public abstract OperationResult<string> OnSuccessResultMessage();
    }

    public abstract class ExportExtensionBase : ExtensionBase, IExportExtension
    {
        public abstract ExportBase BuildNew(ExportWrapper pos);
    }
}
