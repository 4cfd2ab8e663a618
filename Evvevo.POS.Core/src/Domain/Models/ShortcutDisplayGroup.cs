/*
 * Shortcut display groups, valued 0 to 2, each with Description text.
 */
using System.ComponentModel;

namespace Evvevo.POS.Core.Domain.Models
{
    public enum ShortcutDisplayGroup
    {
        [Description("Add Products to Cart")]
        AddProductsToCart = 0,
        [Description("Cart Options")]
        CartOptions = 1,
        [Description("General")]
        General = 2
    }
}
