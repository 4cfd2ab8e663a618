/*
 * Supplies fixed metadata for an XPS export extension and builds a new XpsExport, with its own
 * generated identifier, each time BuildNew is called.
 */
using System;
using System.Globalization;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Export.Xps.Model;

namespace Evvevo.POS.Export.Xps
{
  public class XpsExtension : ExportExtensionBase
  {
    public override string CategoryName
    {
      get { return "Exports"; }
    }

    public override Guid UID
    {
      get { return XpsExport.XpsExtensionUID; }
    }

    public override string Name
    {
      get { return Resources.ExportExtension_Xps; }
    }

    public override string Author
    {
      get { return "Evvevo"; }
    }

    public override string UniqueName
    {
      get { return "Xps"; }
    }

    public override string Description
    {
      get { return Resources.ExportExtension_XPS_Desc; }
    }

    public override object DataProvider
    {
      get { return null; }
    }

    public override ExportBase BuildNew(ExportWrapper exportWrapper)
    {
      // Guid format "N" gives 32 hex digits with no hyphens, so each export gets a new compact
      // identifier. The extension's localized display name is passed in as the export's name.
      return new XpsExport(exportWrapper, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
    }
  }
}
