/*
 * Lens sources Lab (0) and Direct (1). Only Lab carries Description text.
 */
using System.ComponentModel;

namespace Evvevo.POS.Core.Domain.Models
{
    public enum LensSource
    {
        [Description("LAB")]
        Lab = 0,
        Direct = 1
    }
}
