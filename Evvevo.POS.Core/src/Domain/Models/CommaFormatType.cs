/*
 * Comma format choices NONE, INDIANFORMAT and INTLFORMAT, valued 0 to 2. Each has Description text
 * for display, which does not change its value.
 */
using System.ComponentModel;

namespace Evvevo.POS.Core.Domain.Models
{
    public enum CommaFormatType
    {
        [Description("NONE")]
        NONE,
        [Description("INDIAN FORMAT")]
        INDIANFORMAT,
        [Description("INTL FORMAT")]
        INTLFORMAT
    }
}
