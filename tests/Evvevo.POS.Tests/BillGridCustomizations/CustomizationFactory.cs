using System.Runtime.CompilerServices;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Builds customizations for the tests. Most customization constructors evaluate
    /// typeof(&lt;WPF control&gt;) for FocusElementType, which cannot load on Linux, so those are
    /// made without running the constructor. The product stays unset: Product (CoreHelper) has
    /// WPF-typed properties, so no test here may load it.
    /// </summary>
    internal static class CustomizationFactory
    {
        public static T Create<T>(CartType cartType = CartType.Invoice) where T : BillGridCustomizationBase
        {
            var customization = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            customization.CartType = cartType;
            return customization;
        }
    }
}
