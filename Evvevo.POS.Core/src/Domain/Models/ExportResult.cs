/*
 * Carries the result of an export: the documents, how many copies, and whether to print them.
 */
using System.Collections;
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Models
{
    public class ExportResult
    {
        public int NumberOfCopies { get; set; }

        /// <summary>
        /// A non-generic IEnumerable, so readers must cast each item to its document type.
        /// </summary>
        public IEnumerable FlowDocuments { get; set; }

        public bool ShouldPrint { get; set; }

    }
}
